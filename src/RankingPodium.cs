using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The podium view of the final rankings: the first three riders of a jersey's ranking (name and team)
/// under that jersey, or the first three teams.
/// </summary>
public class RankingPodium : MonoBehaviour
{
    public List<UILabel> Names = new List<UILabel>();
    public List<UILabel> Teams = new List<UILabel>();
    public UISprite JerseySprite;

    public void SetCyclistRanking(List<CyclistData> ranking, JerseyType jersey)
    {
        JerseySprite.spriteName = "jersey_" + jersey.ToString().ToLower();
        for (int i = 0; i < Names.Count; i++)
        {
            Names[i].text = i < ranking.Count ? ranking[i].FullName : string.Empty;
            Teams[i].text = i < ranking.Count ? ranking[i].TeamData.FullName : string.Empty;
        }
    }

    public void SetTeamRanking(List<TeamData> ranking)
    {
        JerseySprite.spriteName = "jersey_" + JerseyType.TEAM.ToString().ToLower();
        for (int i = 0; i < Names.Count; i++)
        {
            Names[i].text = i < ranking.Count ? ranking[i].FullName : string.Empty;
            Teams[i].text = string.Empty;
        }
    }
}
