/// <summary>
/// Help screens shown once; MAX is their count.
/// </summary>
public enum TutorialHelpScreen
{
    INTRO,
    MAX = 16
}
