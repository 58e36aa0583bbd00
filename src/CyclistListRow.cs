/*
 * Holds the two labels of one row filled by CyclistList.
 */
using UnityEngine;

public class CyclistListRow : MonoBehaviour
{
    public UILabel Type;
    public UILabel Name;

}
