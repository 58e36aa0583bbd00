using System;

using System.Collections.Generic;

using UnityEngine;



/// <summary>
/// A scoring point on a stage map; holds the arrival order and time gaps of riders who crossed it.
/// </summary>
public class EtapeGateData : ScriptableObject

{

    public EtapeGateType Type;

    public EtapeData EtapeData;

    public string Name;

    public float SummitLength;

    public float SummitPercentage;
    public int TilePosition; // posicao no tile do mapa
    public List<int> Ranking = new List<int>(); // seu indice eh a posicao (0 -1 esta o primeiro, 1 - 2, posicao 2) no mapa, e seu valor eh o cyclistID

    public List<float> CyclistsTime = new List<float>(); // signfiica a diferenca de tempo de cada corredor
    public bool IsFinishLine;



    // dynamic data: for savegame and logic purposes

    public bool FlagNoMorePoints;

    public bool PlayerCyclistCrossedGate;



    public bool IsValid()

    {

        int green = Singleton<StatisticsHelper>.Instance.GreenPointForGate(EtapeData, this, Ranking.Count + 1); // +1 to simulate that we opened the gate, so that we can get passing points

        int polka = Singleton<StatisticsHelper>.Instance.PolkaPointForGate(EtapeData, this, Ranking.Count + 1); // +1 to simulate that we opened the gate, so that we can get passing points

        // A gate counts only if the next rider to arrive would still earn green or polka points.
        return green > 0 || polka > 0;

    } // IsValid



    public EtapeGateData()
    {
    }
}
