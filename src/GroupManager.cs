using System;
using System.Collections.Generic;

/// <summary>
/// Splits the riders on the road into groups by the gaps between them.
/// </summary>
public static class GroupManager
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public static List<Group> UpdateGroups(List<Group> groups, List<Cyclist> cyclists) { throw new NotImplementedException(ISSUE); }
}
