using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team cards of the chosen league in the team pick panel, each carrying a TeamContainer.
/// </summary>
public class TeamList : MonoBehaviour
{
    private const string ISSUE = "Main menu (OutTour scene): the start, league and team choice, options, credits, partners, help, first menu tutorial";

    public List<GameObject> TeamsList = new List<GameObject>();

    public void LoadTeams(List<TeamData> teams) { throw new NotImplementedException(ISSUE); }
    public void Unload() { throw new NotImplementedException(ISSUE); }
}
