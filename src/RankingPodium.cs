using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The podium view of the final rankings: the first three riders of a jersey's ranking, or the first
/// three teams.
/// </summary>
public class RankingPodium : MonoBehaviour
{
    private const string ISSUE = "Time-trial stage, and the end of the tour: podium scene and final rankings";

    public void SetCyclistRanking(List<CyclistData> ranking, JerseyType jersey) { throw new NotImplementedException(ISSUE); }
    public void SetTeamRanking(List<TeamData> ranking) { throw new NotImplementedException(ISSUE); }
}
