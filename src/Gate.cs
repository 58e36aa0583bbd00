using System;
using UnityEngine;

/// <summary>
/// A gate on the road (start, finish, sprint, mountain or restock), built by MapBuilder; a point of
/// interest for the computer riders.
/// </summary>
public class Gate : MonoBehaviour, AIPointOfInterest
{
    public EtapeGateData Data;

    public Vector2 Position
    {
        get { return new Vector2(transform.localPosition.x, transform.localPosition.y); }
    }

    public Vector2 GetPosition()
    {
        return Position;
    }

    public bool IsFinishingLine()
    {
        return Data.IsFinishLine || Data.Type == EtapeGateType.GATE_TYPE_FINISH_LINE;
    }
}
