/// <summary>
/// Help pages opened by enum; the numbers are HelpIndices'.
/// </summary>
public enum HelpPanel
{
    RANKINGS = HelpIndices.RANKING
}
