using System;
using System.Collections.Generic;

/// <summary>
/// The stage's rankings (yellow by time, green and polka by points, white for the young riders), the
/// jersey holders, the points a gate gives by rank, and the predicates the computer riders ask.
/// </summary>
public class StatisticsHelper : Singleton<StatisticsHelper>
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    /// <summary>Points by 1-based rank: an intermediate sprint, and the finish of a flat, a medium
    /// mountain and a high mountain or time-trial stage.</summary>
    private static readonly int[] SPRINT_POINTS = { 20, 17, 15, 13, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 };
    private static readonly int[] FLAT_FINISH_POINTS = { 50, 30, 20, 18, 16, 14, 12, 10, 8, 7, 6, 5, 4, 3, 2 };
    private static readonly int[] MEDIUM_FINISH_POINTS = { 30, 25, 22, 19, 17, 15, 13, 11, 9, 7, 6, 5, 4, 3, 2 };
    /// <summary>Mountain points by 1-based rank for a climb of category HC, 1, 2, 3 and 4; doubled on a
    /// summit finish.</summary>
    private static readonly int[] HC_POINTS = { 20, 15, 12, 10, 8, 6, 4, 2 };
    private static readonly int[] CAT1_POINTS = { 10, 8, 6, 4, 2, 1 };
    private static readonly int[] CAT2_POINTS = { 5, 3, 2, 1 };
    private static readonly int[] CAT3_POINTS = { 2, 1 };
    private static readonly int[] CAT4_POINTS = { 1 };

    public Cyclist[] YellowRanking = new Cyclist[0];
    public Cyclist[] GreenRanking = new Cyclist[0];
    public Cyclist[] PolkaRanking = new Cyclist[0];
    public Cyclist[] WhiteRanking = new Cyclist[0];

    protected StatisticsHelper() { }

    public void ClearRanking() { throw new NotImplementedException(ISSUE); }
    public void StartRanking(List<Cyclist> cyclists) { throw new NotImplementedException(ISSUE); }
    public void UpdateVirtualYellowRanking() { throw new NotImplementedException(ISSUE); }
    public void UpdateCyclistJerseys() { throw new NotImplementedException(ISSUE); }
    public void ReorderGreenRanking(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public void ReorderPolkaRanking(Cyclist c) { throw new NotImplementedException(ISSUE); }
    private static int PointsForRank(int[] points, int rank)
    {
        return rank >= 1 && rank <= points.Length ? points[rank - 1] : 0;
    }

    /// <summary>
    /// Green (points) classification points for the rider crossing gate at the 1-based rank: the
    /// intermediate sprints and the finish, by the stage's finish type.
    /// </summary>
    public int GreenPointForGate(EtapeData etape, EtapeGateData gate, int rank)
    {
        if (gate.Type == EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT)
            return PointsForRank(SPRINT_POINTS, rank);
        if (!gate.IsFinishLine && gate.Type != EtapeGateType.GATE_TYPE_FINISH_LINE)
            return 0;
        if (etape.Type == EtapeType.ETAPE_TIME_TRIAL || etape.FinishType == EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN)
            return PointsForRank(SPRINT_POINTS, rank);
        if (etape.FinishType == EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN)
            return PointsForRank(MEDIUM_FINISH_POINTS, rank);
        return PointsForRank(FLAT_FINISH_POINTS, rank);
    }

    /// <summary>
    /// Polka (mountain) classification points for the rider crossing gate at the 1-based rank, by the
    /// climb's category.
    /// </summary>
    public int PolkaPointForGate(EtapeData etape, EtapeGateData gate, int rank)
    {
        int[] points;
        switch (gate.Type)
        {
            case EtapeGateType.GATE_TYPE_POLKA_HC: points = HC_POINTS; break;
            case EtapeGateType.GATE_TYPE_POLKA_1: points = CAT1_POINTS; break;
            case EtapeGateType.GATE_TYPE_POLKA_2: points = CAT2_POINTS; break;
            case EtapeGateType.GATE_TYPE_POLKA_3: points = CAT3_POINTS; break;
            case EtapeGateType.GATE_TYPE_POLKA_4: points = CAT4_POINTS; break;
            default: return 0;
        }
        return PointsForRank(points, rank) * (gate.IsFinishLine ? 2 : 1);
    }
    public Cyclist GetYellowJersey(int index) { throw new NotImplementedException(ISSUE); }
    public int GetYellowIndex(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public Cyclist GetPolkaJersey(int index) { throw new NotImplementedException(ISSUE); }
    public int GetPolkaIndex(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public Cyclist GetGreenJersey(int index) { throw new NotImplementedException(ISSUE); }
    public int GetGreenIndex(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public Cyclist GetWhiteJersey(int index) { throw new NotImplementedException(ISSUE); }
    public int GetWhiteIndex(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsVirtualYellowJersey(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsVirtualPolkaJersey(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsVirtualGreenJersey(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsVirtualWhiteJersey(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToGetYellow(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToGetWhite(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToGetFirstPlace(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToGetTopFiveYellow(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToGetTop50Yellow(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetPolka(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetGreen(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetTopFivePolka(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetTopFiveGreen(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetTop50Polka(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool HasEnoughRemainingPointsToGetTop50Green(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool CurrentEtapeMatches(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsLastOne(Cyclist c) { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToLostPolka() { throw new NotImplementedException(ISSUE); }
    public bool IsPossibleToLostGreen() { throw new NotImplementedException(ISSUE); }
    public bool CurrentEtapeIsTheLastOne() { throw new NotImplementedException(ISSUE); }
    public bool CurrentEtapeHasWinner() { throw new NotImplementedException(ISSUE); }
    public bool CurrentEtapeIsMythical() { throw new NotImplementedException(ISSUE); }
}
