/// <summary>
/// Kind of stage (etapes table column 10).
/// </summary>
public enum EtapeType
{
    ETAPE_TUTORIAL,
    ETAPE_NORMAL,
    ETAPE_TIME_TRIAL
}
