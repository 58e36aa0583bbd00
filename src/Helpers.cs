using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small shared helpers: distances in the device region's unit, and the rider nearest a road position.
/// </summary>
public static class Helpers
{
    public const float MILES_PER_KILOMETER = 0.621371f;

    /// <summary>
    /// The distance in miles where the device's region does not use the metric system.
    /// </summary>
    public static float KilometersInMilesIfNecessary(float km)
    {
        return RegionInfo.CurrentRegion.IsMetric ? km : km * MILES_PER_KILOMETER;
    }

    public static Cyclist FindClosestCyclist(List<Cyclist> cyclists, float positionX)
    {
        Cyclist closest = null;
        foreach (Cyclist c in cyclists)
        {
            if (closest == null || Mathf.Abs(c.Position.x - positionX) < Mathf.Abs(closest.Position.x - positionX))
                closest = c;
        }
        return closest;
    }
}
