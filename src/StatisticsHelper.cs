using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The stage's rankings (yellow by time, green and polka by points, white for the young riders), the
/// jersey holders, the points a gate gives by rank, and the predicates the computer riders ask.
/// </summary>
public class StatisticsHelper : Singleton<StatisticsHelper>
{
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

    /// <summary>Time (in stage seconds) a rider can still make up over a whole stage.</summary>
    private const float TIME_GAIN_PER_STAGE = 300f;

    private static Map Map { get { return GameplayController.Instance.Map; } }

    public void ClearRanking()
    {
        YellowRanking = new Cyclist[0];
        GreenRanking = new Cyclist[0];
        PolkaRanking = new Cyclist[0];
        WhiteRanking = new Cyclist[0];
    }

    /// <summary>
    /// The rankings at the start of a stage, from the tour so far; white is for riders of 25 or under.
    /// </summary>
    public void StartRanking(List<Cyclist> cyclists)
    {
        foreach (Cyclist c in cyclists)
        {
            c.VirtualTotalTime = c.data.TotalTime;
            c.VirtualGreenPoints = c.data.GreenPoints;
            c.VirtualPolkaPoints = c.data.PolkaPoints;
        }
        YellowRanking = cyclists.ToArray();
        GreenRanking = cyclists.ToArray();
        PolkaRanking = cyclists.ToArray();
        WhiteRanking = cyclists.Where(c => c.data.Age <= 25).ToArray();
        SortYellow();
        ReorderGreenRanking(null);
        ReorderPolkaRanking(null);
    }

    private void SortYellow()
    {
        YellowRanking = YellowRanking.OrderBy(c => c.VirtualTotalTime).ToArray();
        WhiteRanking = WhiteRanking.OrderBy(c => c.VirtualTotalTime).ToArray();
        for (int i = 0; i < YellowRanking.Length; i++) YellowRanking[i].VirtualYellowPosition = i;
        for (int i = 0; i < WhiteRanking.Length; i++) WhiteRanking[i].VirtualWhitePosition = i;
    }

    /// <summary>
    /// Estimates the tour time of the riders still racing: their time so far plus the stage time, plus
    /// the time their gap to the front rider takes at the front rider's average speed. Finished riders
    /// keep the time they finished with.
    /// </summary>
    public void UpdateVirtualYellowRanking()
    {
        List<Cyclist> cyclists = GameplayController.Instance.Cyclists;
        float raceTime = GameplayController.Instance.GetCurrentRaceTime();
        float front = cyclists.Max(c => c.Position.x);
        float secondsPerUnit = front > 0f ? raceTime / front : 0f;
        foreach (Cyclist c in cyclists)
            if (!c.Finished)
                c.VirtualTotalTime = c.data.TotalTime + raceTime + (front - c.Position.x) * secondsPerUnit;
        SortYellow();
    }

    /// <summary>
    /// The jerseys after the stage: each goes to the head of its ranking of the tour so far.
    /// </summary>
    public void UpdateCyclistJerseys()
    {
        List<CyclistData> riders = Singleton<GameDataManager>.Instance.CyclistDataList;
        foreach (CyclistData rider in riders)
        {
            rider.JerseyType = JerseyType.TEAM;
            rider.IsYellowJersey = rider.IsGreenJersey = rider.IsPolkaJersey = rider.IsWhiteJersey = false;
        }
        CyclistData white = riders.Where(c => c.Age <= 25).OrderBy(c => c.TotalTime).First();
        white.IsWhiteJersey = true;
        white.JerseyType = JerseyType.WHITE;
        CyclistData green = riders.OrderByDescending(c => c.GreenPoints).First();
        green.IsGreenJersey = true;
        green.JerseyType = JerseyType.GREEN;
        CyclistData polka = riders.OrderByDescending(c => c.PolkaPoints).First();
        polka.IsPolkaJersey = true;
        polka.JerseyType = JerseyType.POLKA;
        CyclistData yellow = riders.OrderBy(c => c.TotalTime).First();
        yellow.IsYellowJersey = true;
        yellow.JerseyType = JerseyType.YELLOW;
    }

    /// <summary>Reorders the green ranking after c took points (the points, then the time).</summary>
    public void ReorderGreenRanking(Cyclist c)
    {
        GreenRanking = GreenRanking.OrderByDescending(r => r.VirtualGreenPoints).ThenBy(r => r.VirtualTotalTime).ToArray();
        for (int i = 0; i < GreenRanking.Length; i++) GreenRanking[i].VirtualGreenPosition = i;
    }

    /// <summary>Reorders the polka ranking after c took points (the points, then the time).</summary>
    public void ReorderPolkaRanking(Cyclist c)
    {
        PolkaRanking = PolkaRanking.OrderByDescending(r => r.VirtualPolkaPoints).ThenBy(r => r.VirtualTotalTime).ToArray();
        for (int i = 0; i < PolkaRanking.Length; i++) PolkaRanking[i].VirtualPolkaPosition = i;
    }

    private static Cyclist At(Cyclist[] ranking, int index)
    {
        return index >= 0 && index < ranking.Length ? ranking[index] : null;
    }

    public Cyclist GetYellowJersey(int index) { return At(YellowRanking, index); }
    public Cyclist GetPolkaJersey(int index) { return At(PolkaRanking, index); }
    public Cyclist GetGreenJersey(int index) { return At(GreenRanking, index); }
    public Cyclist GetWhiteJersey(int index) { return At(WhiteRanking, index); }

    /// <summary>0 for the leader of a ranking, -1 for a rider not in it.</summary>
    public int GetYellowIndex(Cyclist c) { return Array.IndexOf(YellowRanking, c); }
    public int GetPolkaIndex(Cyclist c) { return Array.IndexOf(PolkaRanking, c); }
    public int GetGreenIndex(Cyclist c) { return Array.IndexOf(GreenRanking, c); }
    public int GetWhiteIndex(Cyclist c) { return Array.IndexOf(WhiteRanking, c); }

    public bool IsVirtualYellowJersey(Cyclist c) { return GetYellowIndex(c) == 0; }
    public bool IsVirtualPolkaJersey(Cyclist c) { return GetPolkaIndex(c) == 0; }
    public bool IsVirtualGreenJersey(Cyclist c) { return GetGreenIndex(c) == 0; }
    public bool IsVirtualWhiteJersey(Cyclist c) { return GetWhiteIndex(c) == 0; }

    /// <summary>Share of the stage still ahead of c.</summary>
    private static float RemainingShare(Cyclist c)
    {
        return Mathf.Clamp01(1f - c.Position.x / Map.LengthInSceneValue);
    }

    /// <summary>Whether c can still make up its time on the rider at index of ranking in this stage.</summary>
    private static bool CanCatchTime(Cyclist[] ranking, int index, Cyclist c)
    {
        Cyclist target = At(ranking, Mathf.Min(index, ranking.Length - 1));
        return target != null && c.VirtualTotalTime - target.VirtualTotalTime <= TIME_GAIN_PER_STAGE * RemainingShare(c);
    }

    public bool IsPossibleToGetYellow(Cyclist c) { return CanCatchTime(YellowRanking, 0, c); }
    public bool IsPossibleToGetTopFiveYellow(Cyclist c) { return CanCatchTime(YellowRanking, 4, c); }
    public bool IsPossibleToGetTop50Yellow(Cyclist c) { return CanCatchTime(YellowRanking, 49, c); }
    public bool IsPossibleToGetWhite(Cyclist c) { return c.data.Age <= 25 && CanCatchTime(WhiteRanking, 0, c); }

    /// <summary>Whether c can still reach the front rider of the stage before the finish.</summary>
    public bool IsPossibleToGetFirstPlace(Cyclist c)
    {
        float front = GameplayController.Instance.Cyclists.Max(r => r.Position.x);
        return front - c.Position.x <= (Map.LengthInSceneValue - c.Position.x) * 0.1f;
    }

    /// <summary>The points that the next rider across the valid gates ahead of x can still take.</summary>
    private int RemainingPoints(List<Gate> gates, float x, bool polka)
    {
        int points = 0;
        foreach (Gate gate in gates)
        {
            if (gate == null || gate.Position.x <= x || !gate.Data.IsValid())
                continue;
            int rank = gate.Data.Ranking.Count + 1;
            points += polka ? PolkaPointForGate(Map.EtapeData, gate.Data, rank) : GreenPointForGate(Map.EtapeData, gate.Data, rank);
        }
        return points;
    }

    private bool CanCatchPolka(int index, Cyclist c)
    {
        Cyclist target = At(PolkaRanking, Mathf.Min(index, PolkaRanking.Length - 1));
        return target != null && RemainingPoints(Map.PolkaGates, c.Position.x, true) >= target.VirtualPolkaPoints - c.VirtualPolkaPoints;
    }

    private bool CanCatchGreen(int index, Cyclist c)
    {
        Cyclist target = At(GreenRanking, Mathf.Min(index, GreenRanking.Length - 1));
        return target != null && RemainingPoints(Map.GreenGates, c.Position.x, false) >= target.VirtualGreenPoints - c.VirtualGreenPoints;
    }

    public bool HasEnoughRemainingPointsToGetPolka(Cyclist c) { return CanCatchPolka(0, c); }
    public bool HasEnoughRemainingPointsToGetTopFivePolka(Cyclist c) { return CanCatchPolka(4, c); }
    public bool HasEnoughRemainingPointsToGetTop50Polka(Cyclist c) { return CanCatchPolka(49, c); }
    public bool HasEnoughRemainingPointsToGetGreen(Cyclist c) { return CanCatchGreen(0, c); }
    public bool HasEnoughRemainingPointsToGetTopFiveGreen(Cyclist c) { return CanCatchGreen(4, c); }
    public bool HasEnoughRemainingPointsToGetTop50Green(Cyclist c) { return CanCatchGreen(49, c); }

    /// <summary>Whether the second of the polka ranking can still pass its leader in this stage.</summary>
    public bool IsPossibleToLostPolka()
    {
        Cyclist second = GetPolkaJersey(1);
        return second != null && CanCatchPolka(0, second);
    }

    public bool IsPossibleToLostGreen()
    {
        Cyclist second = GetGreenJersey(1);
        return second != null && CanCatchGreen(0, second);
    }

    public bool CurrentEtapeIsTheLastOne()
    {
        return Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes();
    }

    public bool CurrentEtapeHasWinner()
    {
        return Map.EtapeData.LastGate.Ranking.Count > 0;
    }

    public bool CurrentEtapeIsMythical()
    {
        return Map.EtapeData.IsMythical;
    }

    /// <summary>Whether the stage suits c's speciality: flat finishes sprinters, medium mountains
    /// baroudeurs, high mountains climbers, time trials rouleurs.</summary>
    public bool CurrentEtapeMatches(Cyclist c)
    {
        if (Map.EtapeData.Type == EtapeType.ETAPE_TIME_TRIAL)
            return c.data.Type == CyclistType.ROULEUR;
        switch (Map.EtapeData.FinishType)
        {
            case EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN: return c.data.Type == CyclistType.CLIMBER;
            case EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN: return c.data.Type == CyclistType.BAROUDEUR;
            default: return c.data.Type == CyclistType.SPRINTER;
        }
    }

    /// <summary>Whether c is the last rider on the road.</summary>
    public bool IsLastOne(Cyclist c)
    {
        List<Cyclist> cyclists = GameplayController.Instance.Cyclists;
        return cyclists[cyclists.Count - 1] == c;
    }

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
}
