/*
 * Stage message entry: a name, a localization tag and a map tile position.
 */
using UnityEngine;


public class EtapeMessageData : ScriptableObject
{
    public string Name;
    public string LocalizationTag;
    public int TilePosition;

    public EtapeMessageData()
    {
    }
}
