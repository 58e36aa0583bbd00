/*
 * Fills one row of a challenges list from a Challenge and handles claiming its cash reward. Every
 * achieved and claimed check branches on IsPlayerChallenge: player challenges use the
 * parameterless calls, and team challenges pass the stored team's id. Claiming plays a coin
 * animation, marks the challenge claimed, saves and fades the button. 1.1 seconds later the row
 * asks its subpanel to refresh and the challenges panel to update its badge.
 */
using System;
using UnityEngine;

public class ChallengesItem : MonoBehaviour
{
	public ChallengesSubpanel ChallengesSubpanel;
	public UISprite LeagueIcon;
	public UISprite PrizeIcon;
	public UILabel ChallangeName;
	public UILabel ChallengeTitle;
	public UILabel CashReward;
	public UIButton ClaimButton;
	public UISprite Background;
	
	public Challenge Challange;
	
	private TeamData mTeamData;

	void Start() 
	{	
	}	
		
	public void SetChallangeData( Challenge challange, TeamData teamData, bool isCompleted)
	{		
		mTeamData = teamData;		
		
		Challange = challange;
	   	// e.g. iconVisual 3 gives "badge_03_achieved" when achieved and unclaimed, otherwise
	   	// "badge_03".
	   	LeagueIcon.spriteName = "badge_0"+challange.iconVisual + ((challange.IsPlayerChallenge ? challange.IsAchieved() : challange.IsAchieved(teamData.TeamId)) && !(challange.IsPlayerChallenge ? challange.IsClaimed() : challange.IsClaimed(teamData.TeamId)) ? "_achieved" : string.Empty );
        // The %d, {1} and {2} placeholders are replaced the same way in both title and
        // description.
        ChallengeTitle.text = Localization.Localize(challange.TitleLocalizationId).Replace("%d", challange.DescriptionLocalizationSpecialParameter.ToString()).Replace ("{1}", challange.DescriptionLocalizationAdditionalParameter.ToString()).Replace("{2}", challange.DescriptionLocalizationAdditionalCATParameter.ToString());
        ChallangeName.text = Localization.Localize(challange.DescriptionLocalizationId).Replace("%d", challange.DescriptionLocalizationSpecialParameter.ToString()).Replace ("{1}", challange.DescriptionLocalizationAdditionalParameter.ToString()).Replace ("{2}", challange.DescriptionLocalizationAdditionalCATParameter.ToString());
		// The claim button shows under the same condition as the "_achieved" suffix: achieved but
		// not yet claimed.
		ClaimButton.gameObject.SetActive((challange.IsPlayerChallenge ? challange.IsAchieved() : challange.IsAchieved(teamData.TeamId)) && !(challange.IsPlayerChallenge ? challange.IsClaimed() : challange.IsClaimed(teamData.TeamId)));
		// Completed rows replace the reward with claimed text and always use the achieved badge.
		if(isCompleted)
		{
			CashReward.text = Localization.instance.Get("ID_CLAIMED");//"Claimed"
			PrizeIcon.gameObject.SetActive(false);
			LeagueIcon.spriteName = "badge_0"+challange.iconVisual + ("_achieved");
		}
		else
		{
			CashReward.text = challange.CashReward.ToString();	
			PrizeIcon.gameObject.SetActive(true);
		}
		// Texts are anchored to whichever element is visible; activeInHierarchy is also false when
		// the row itself is inactive.
		if(ClaimButton.gameObject.activeInHierarchy)
		{
			ChallengeTitle.rightAnchor.target = ClaimButton.transform;
			ChallangeName.rightAnchor.target = ClaimButton.transform;
		}
		else
		{
			ChallengeTitle.rightAnchor.target = CashReward.transform;
			ChallangeName.rightAnchor.target = CashReward.transform;
		}
	}
	
	public void SetLeagueIcon (LeagueCategory category)
	{
		// Other categories leave the sprite unchanged.
		switch (category)
		{
		case LeagueCategory.BRONZE:
			LeagueIcon.spriteName = "badge_01";
			break;
		case LeagueCategory.SILVER:
			LeagueIcon.spriteName = "badge_02";
			break;
		case LeagueCategory.GOLD:
			LeagueIcon.spriteName = "badge_03";
			break;
		}
	}
	
	public void OnClaimClick()
	{
		// This guard prevents a second reward; the refresh below is scheduled either way.
		if(Challange.IsPlayerChallenge ? !(Challange.IsClaimed()) : !(Challange.IsClaimed(mTeamData.TeamId)))
		{			
			CoinAnimation.Instance.PlayAnim(PrizeIcon.transform, CashReward, Challange.CashReward);
			Singleton<SoundManager>.Instance.PlaySound("CASH", false);
			if(Challange.IsPlayerChallenge)
			{
				Challange.Claim();
			}
			else
			{
				Challange.Claim(mTeamData.TeamId);
			}
			
			DataSaver.SavePlayer();
			ClaimButton.isEnabled = false;
			// Fades to alpha 0 over 0.2 s, starting after 0.5 s.
			TweenAlpha alpha = TweenAlpha.Begin(ClaimButton.gameObject, 0.2f, 0);
			alpha.delay = 0.5f;
		}
		// Invoke finds the method by name, so the string must match UpdateChallenges.
		Invoke("UpdateChallenges",1.1f);
	}
	
	public void UpdateChallenges()
	{
		DataSaver.SavePlayer();
		ChallengesSubpanel.ForceUpdate = true;
		ChallengesPanel.Instance.UpdateBadge();
	}
}
