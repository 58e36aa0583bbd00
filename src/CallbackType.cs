/// <summary>
/// What a rider's state reports to its owner.
/// </summary>
public enum CallbackType
{
    ACTION_FINISHED
}
