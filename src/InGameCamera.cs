using UnityEngine;

/// <summary>
/// The race camera: follows a rider along the road and moves the main camera with it. Following a
/// new rider without a jump glides there; ResetOffsets puts it on the rider at once.
/// </summary>
[System.Serializable]
public class InGameCamera
{
    /// <summary>Share of the distance to the rider the camera covers in a second while gliding.</summary>
    private const float GLIDE_SPEED = 3f;

    public Cyclist CameraFollowedCyclist;
    public Vector2 Position;

    public void SetCameraFollowedCyclist(Cyclist cyclist, bool jump)
    {
        CameraFollowedCyclist = cyclist;
        if (jump)
            ResetOffsets();
    }

    public void ResetOffsets()
    {
        if (CameraFollowedCyclist != null)
            Position = CameraFollowedCyclist.Position;
    }

    public void Update()
    {
        if (CameraFollowedCyclist == null)
            return;
        Vector2 target = CameraFollowedCyclist.Position;
        Position = Position + (target - Position) * Mathf.Min(1f, GLIDE_SPEED * Time.deltaTime);
        Camera camera = GameplayController.Instance.MainCamera;
        if (camera != null)
            camera.transform.localPosition = new Vector3(Position.x, Position.y, camera.transform.localPosition.z);
    }
}
