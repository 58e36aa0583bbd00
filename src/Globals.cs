/// <summary>
/// Values shared across scenes: which scene and menu screen the Loading scene opens next, the interstitial
/// ad flags, and layout constants.
/// </summary>
public static class Globals
{
    /// <summary>Scene the Loading scene loads; null when nothing was asked.</summary>
    public static string SCENE_TO_LOAD = null;

    /// <summary>Screen of the Tour menu to open ("BikeScreen", "StageScreen", "ChallengesScreen"), or "".</summary>
    public static string SUBSCREEN_TO_LOAD = "";

    public static bool FIRST_LOADING_DONE = false;

    public static bool DISPLAY_INTERSTICIAL = false;

    /// <summary>Scene y of the top of the screen; the view is 20 units tall around 0.</summary>
    public static float SCREEN_TOP_POS = 10f;

    /// <summary>Road gap (scene units) below which riders ride together.</summary>
    public static float GROUPS_MERGING_GAP = 2f;

    /// <summary>Replaces the spaces of a name so a label never breaks the line inside it.</summary>
    public static char GENERIC_TEXT_HARD_SPACE = '\u00A0';
}
