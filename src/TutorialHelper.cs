using System;
using UnityEngine;

/// <summary>
/// What the race tutorials share: their info box messages, which action wheel buttons are on, and
/// where to put a rider so that it is almost on screen.
/// </summary>
public static class TutorialHelper
{
    private const string ISSUE = "Tutorial stages 1-4";

    public static void SetInfoBoxMessage(bool show, string messageLocId, string buttonLocId, string additionalData, string additionalData2) { throw new NotImplementedException(ISSUE); }
    public static void EnableActionWheel(int step, bool slowPace, bool rideAlong, bool fastPace, bool attack, bool teamAttack, bool sprint, bool gel, bool water) { throw new NotImplementedException(ISSUE); }
    public static Vector2 GetCloseAlmostOnScreenPosition() { throw new NotImplementedException(ISSUE); }
}
