/// <summary>
/// Steps of the stage loading scene.
/// </summary>
public enum TourMapSceneState
{
    LOADING,
    LOADED,
    WAITING_FOR_FRAMES,
    WAITING_FOR_PLAYER,
    STARTING
}
