/// <summary>
/// Profile of a stage's finish (etapes table column 13).
/// </summary>
public enum EtapeFinishType
{
    ETAPE_FINISH_FLAT,
    ETAPE_FINISH_MEDIUM_MOUNTAIN,
    ETAPE_FINISH_HIGH_MOUNTAIN
}
