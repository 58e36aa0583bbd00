using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Riders riding together on the road (the peloton, a breakaway or its followers), from GroupBegining
/// (rear) to GroupEnding (front), with the lanes its riders occupy.
/// </summary>
public class Group
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public GroupType Type;
    public List<Cyclist> Cyclists = new List<Cyclist>();
    public float GroupBegining;
    public float GroupEnding;

    public Group(GroupType type)
    {
        Type = type;
    }

    public int CyclistsCount
    {
        get { return Cyclists.Count; }
    }

    public GroupPositioning PositioningForCyclist(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public Vector2 GetGroupAcceleration(Vector2 ownAcceleration) { throw new NotImplementedException(ISSUE); }
    public void UpdateLanesForCyclist(Cyclist c, int oldLane, int newLane) { throw new NotImplementedException(ISSUE); }
    public void UpdateLaneInfo() { throw new NotImplementedException(ISSUE); }
}
