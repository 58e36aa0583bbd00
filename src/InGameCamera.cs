using System;
using UnityEngine;

/// <summary>
/// The race camera: follows a rider along the road and moves the main camera with it.
/// </summary>
public class InGameCamera
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public Cyclist CameraFollowedCyclist;
    public Vector2 Position;

    public void SetCameraFollowedCyclist(Cyclist cyclist, bool jump) { throw new NotImplementedException(ISSUE); }
    public void ResetOffsets() { throw new NotImplementedException(ISSUE); }
    public void Update() { throw new NotImplementedException(ISSUE); }
}
