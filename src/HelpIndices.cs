/// <summary>
/// Help page numbers, as HelpController.ShowPanel takes them.
/// </summary>
public static class HelpIndices
{
    public const int LEAGUE_LIST = 0;
    public const int STAGE_DETAIL = 1;
    public const int BIKE = 2;
    public const int TEAM_PICK = 3;
    public const int RANKING = 4;
    public const int GLOSSARY = 5;
    public const int CHALLENGES = 8;
    public const int TEAM = 9;
    public const int CYCLIST_DETAIL = 11;
}
