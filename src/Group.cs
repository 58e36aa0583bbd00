using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Riders riding together on the road (the peloton, a breakaway or its followers), from GroupBegining
/// (rear x) to GroupEnding (front x). Riding along, its riders keep the group's pace; each frame it
/// tells its riders which lanes the others take (BlockedRoadLanes ahead, NotMovableOntoRoadLanes
/// alongside).
/// </summary>
public class Group
{
    /// <summary>Scene distance ahead in which a rider on a lane blocks it, and beside which one keeps it.</summary>
    private const float BLOCKING_DISTANCE = 1.5f;
    private const float ALONGSIDE_DISTANCE = 0.5f;

    public GroupType Type;
    public List<Cyclist> Cyclists = new List<Cyclist>();
    public float GroupBegining;
    public float GroupEnding;

    private Vector2 pace;
    private int paceFrame = -1;

    public Group(GroupType type)
    {
        Type = type;
    }

    public int CyclistsCount
    {
        get { return Cyclists.Count; }
    }

    /// <summary>
    /// Where c rides against this group: behind or ahead of it, or in its rear, middle or front
    /// third; the riders of a breakaway are ahead.
    /// </summary>
    public GroupPositioning PositioningForCyclist(Cyclist c)
    {
        float x = c.Position.x;
        if (x < GroupBegining) return GroupPositioning.BEHIND;
        if (x > GroupEnding || (Type == GroupType.ECHAPE && Cyclists.Contains(c))) return GroupPositioning.AHEAD;
        float share = GroupEnding > GroupBegining ? (x - GroupBegining) / (GroupEnding - GroupBegining) : 0.5f;
        if (share < 1f / 3f) return GroupPositioning.BEHIND;
        return share < 2f / 3f ? GroupPositioning.MIDDLE : GroupPositioning.FRONT;
    }

    /// <summary>
    /// The group's pace: the mean of its riders' own accelerations (computed once a frame).
    /// </summary>
    public Vector2 GetGroupAcceleration(Vector2 ownAcceleration)
    {
        if (Cyclists.Count == 0)
            return ownAcceleration;
        if (paceFrame != Time.frameCount)
        {
            paceFrame = Time.frameCount;
            pace = Vector2.zero;
            foreach (Cyclist c in Cyclists)
                pace += c.CalculateAcceleration(true);
            pace /= Cyclists.Count;
        }
        return pace;
    }

    /// <summary>Moves c's mark from one lane to the other for the riders around it.</summary>
    public void UpdateLanesForCyclist(Cyclist c, int oldLane, int newLane)
    {
        foreach (Cyclist other in Cyclists)
        {
            if (other == c)
                continue;
            float dx = c.Position.x - other.Position.x;
            if (dx > 0f && dx < BLOCKING_DISTANCE)
            {
                other.BlockedRoadLanes[oldLane] = Mathf.Max(0, other.BlockedRoadLanes[oldLane] - 1);
                other.BlockedRoadLanes[newLane]++;
            }
            if (Mathf.Abs(dx) < ALONGSIDE_DISTANCE)
            {
                other.NotMovableOntoRoadLanes[oldLane] = Mathf.Max(0, other.NotMovableOntoRoadLanes[oldLane] - 1);
                other.NotMovableOntoRoadLanes[newLane]++;
            }
        }
    }

    /// <summary>
    /// Recounts, for each rider, the riders on each lane just ahead of it and beside it, and where the
    /// group now begins and ends.
    /// </summary>
    public void UpdateLaneInfo()
    {
        if (Cyclists.Count > 0)
        {
            GroupBegining = float.MaxValue;
            GroupEnding = float.MinValue;
        }
        foreach (Cyclist c in Cyclists)
        {
            GroupBegining = Mathf.Min(GroupBegining, c.Position.x);
            GroupEnding = Mathf.Max(GroupEnding, c.Position.x);
        }
        foreach (Cyclist c in Cyclists)
        {
            System.Array.Clear(c.BlockedRoadLanes, 0, c.BlockedRoadLanes.Length);
            System.Array.Clear(c.NotMovableOntoRoadLanes, 0, c.NotMovableOntoRoadLanes.Length);
            foreach (Cyclist other in Cyclists)
            {
                if (other == c)
                    continue;
                float dx = other.Position.x - c.Position.x;
                if (dx > 0f && dx < BLOCKING_DISTANCE)
                    c.BlockedRoadLanes[other.RoadLane]++;
                if (Mathf.Abs(dx) < ALONGSIDE_DISTANCE)
                    c.NotMovableOntoRoadLanes[other.RoadLane]++;
            }
        }
    }
}
