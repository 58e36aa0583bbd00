using System.Collections.Generic;

/// <summary>
/// Splits the riders on the road into groups where the gap between two riders is over
/// Globals.GROUPS_MERGING_GAP: the largest group is the peloton, the groups ahead of it breakaways,
/// the ones behind followers.
/// </summary>
public static class GroupManager
{
    /// <summary>
    /// The new groups, front first; each rider's Group is set. cyclists must be ordered front first.
    /// </summary>
    public static List<Group> UpdateGroups(List<Group> groups, List<Cyclist> cyclists)
    {
        List<Group> result = new List<Group>();
        Group current = null;
        float previousX = 0f;
        foreach (Cyclist c in cyclists)
        {
            float x = c.Position.x;
            if (current == null || previousX - x > Globals.GROUPS_MERGING_GAP)
            {
                current = new Group(GroupType.FOLLOWERS);
                current.GroupEnding = x;
                result.Add(current);
            }
            current.Cyclists.Add(c);
            current.GroupBegining = x;
            c.Group = current;
            previousX = x;
        }

        int peloton = 0;
        for (int i = 1; i < result.Count; i++)
            if (result[i].CyclistsCount > result[peloton].CyclistsCount)
                peloton = i;
        for (int i = 0; i < result.Count; i++)
            result[i].Type = i < peloton ? GroupType.ECHAPE : i == peloton ? GroupType.PELOTON : GroupType.FOLLOWERS;
        return result;
    }
}
