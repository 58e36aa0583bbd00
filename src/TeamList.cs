using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team cards of the chosen league in the team pick panel, one TeamContainerPrefab each, side by
/// side in the centring scroll view. The centred card's team is the one shown: its name, country and
/// riders on the pick panel, and its details in the team and challenges panels (TeamDetailsClicked).
/// </summary>
public class TeamList : MonoBehaviour
{
    public const float CARD_WIDTH = 600f;

    public GameObject TeamContainerPrefab;
    public TeamSelectionPanel TeamSelectionPanel;
    public TeamPanel TeamPanel;
    public ChallengesPanel ChallengesPanel;

    public List<GameObject> TeamsList = new List<GameObject>();

    private List<TeamData> teams = new List<TeamData>();

    void Awake()
    {
        TeamSelectionPanel.CenterOnChild.onTarget += ShowCentredTeam;
    }

    /// <summary>
    /// Builds a card per team; the cards already there stay when they are for the same teams.
    /// </summary>
    public void LoadTeams(List<TeamData> teams)
    {
        if (TeamsList.Count == teams.Count && teams.TrueForAll(t => this.teams.Contains(t)))
            return;
        Unload();
        this.teams = teams;
        for (int i = 0; i < teams.Count; i++)
        {
            GameObject card = NGUITools.AddChild(gameObject, TeamContainerPrefab);
            card.name = "Team" + teams[i].TeamId;
            card.transform.localPosition = new Vector3(i * CARD_WIDTH, 0f, 0f);
            card.GetComponent<TeamContainer>().ContainerIndex = i;
            card.GetComponentInChildren<UILabel>().text = teams[i].FullName;
            TeamsList.Add(card);
        }
    }

    public void Unload()
    {
        foreach (GameObject card in TeamsList)
            Destroy(card);
        TeamsList.Clear();
    }

    private void ShowCentredTeam()
    {
        TeamData team = teams[TeamSelectionPanel.CenterOnChild.centeredObject.GetComponent<TeamContainer>().ContainerIndex];
        TeamSelectionPanel.CurrentTeamName.text = team.FullName;
        TeamSelectionPanel.CurrentTeamCountry.text = Localization.Localize(team.Nationality.ToString().ToUpper());
        TeamSelectionPanel.CyclistList.UpdateList(team.TeamId);
        TeamPanel.SetDetailsMode();
        TeamPanel.InitWithTeam(team);
        ChallengesPanel.SetDetailsMode();
        ChallengesPanel.InitWithTeam(team);
    }
}
