using UnityEngine;

/// <summary>
/// A place on the road that a computer rider's strategy aims for (Gate implements it).
/// </summary>
public interface AIPointOfInterest
{
    Vector2 GetPosition();

    bool IsFinishingLine();
}
