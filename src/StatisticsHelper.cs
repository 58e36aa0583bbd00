using System;
using System.Collections.Generic;

/// <summary>
/// The stage's rankings (yellow by time, green and polka by points, white for the young riders), the
/// jersey holders, the points a gate gives by rank, and the predicates the computer riders ask.
/// </summary>
public class StatisticsHelper : Singleton<StatisticsHelper>
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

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
    public int GreenPointForGate(EtapeData etape, EtapeGateData gate, int rank) { throw new NotImplementedException(ISSUE); }
    public int PolkaPointForGate(EtapeData etape, EtapeGateData gate, int rank) { throw new NotImplementedException(ISSUE); }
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
