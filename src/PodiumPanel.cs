using UnityEngine;
using System.Linq;


/*****************************************
 * PodiumPanel.cs
 * 
 * Panel right before we open the rankingPanel
 * Last screen of each tour.
 ******************************************/
public class PodiumPanel : MonoBehaviour {

	#region Properties

	/// <summary>
	/// The EndOfTourStats root panel
	/// </summary>
	public UIPanel ChallengesPanel;

	/// <summary>
	/// Rider name yellow jersey label
	/// </summary>
	public UILabel YellowRiderName;

	/// <summary>
	/// Team name label
	/// </summary>
	public UILabel YellowTeamName;

	/// <summary>
	/// Rider name polka jersey label
	/// </summary>
	public UILabel PolkaRiderName;

	/// <summary>
	/// Team name label
	/// </summary>
	public UILabel PolkaTeamName;

	/// <summary>
	/// Rider name green jersey label
	/// </summary>
	public UILabel GreenRiderName;

	/// <summary>
	/// Team name label
	/// </summary>
	public UILabel GreenTeamName;

	/// <summary>
	/// Rider name white jersey label
	/// </summary>
	public UILabel WhiteRiderName;

	/// <summary>
	/// Team name label
	/// </summary>
	public UILabel WhiteTeamName;

	/// <summary>
	/// Winning team name in the podium
	/// </summary>
	public UILabel WinningTeamName;
	public UILabel CurrencyLabel;
	public GameObject RankingPanel;
	public GameObject PodiumContainer;
	public GameObject TopUI;
	public GameObject BackButton;
	public GameObject LeftChallengeBorder;
	public UILabel PlayerWonLabel1;
	public UILabel PlayerWonLabel2;
	#endregion

	#region Unity lifecycle

	/// <summary>
	/// Sets labels etc.
	/// </summary>
	void Start()
	{		
		// On start always load the game data so we can get the progress between each stage
		Singleton<GameDataManager>.Instance.Load ();
		Singleton<SoundManager>.Instance.LoadSounds("OutTour");
		Singleton<SoundManager>.Instance.PlaySound("PODIUM", false);
		// Hide endoftourstats panel
		ChallengesPanel.gameObject.SetActive(false);
		
		// Get top time overall
		CyclistData topTimeCyclist = Singleton<GameDataManager>.Instance.CyclistDataList.OrderBy(c => c.TotalTime).ToList()[0];
		YellowRiderName.text	= topTimeCyclist.FullName;
		YellowTeamName.text 	= topTimeCyclist.TeamData.FullName;
		
		// Get top greenpoints overall
		CyclistData topGreenPointsCyclist = Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => c.GreenPoints).ToList()[0];
		GreenRiderName.text	= topGreenPointsCyclist.FullName;
		GreenTeamName.text 	= topGreenPointsCyclist.TeamData.FullName;
		

		// Get top polka points overall
		CyclistData topPolkaPointsCyclist = Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => c.PolkaPoints).ToList()[0];
		PolkaRiderName.text	= topPolkaPointsCyclist.FullName;
		PolkaTeamName.text 	= topPolkaPointsCyclist.TeamData.FullName;


		// Get under 26 top time
		CyclistData topTimeUnderCyclist = Singleton<GameDataManager>.Instance.CyclistDataList.Where(cyclist => cyclist.Age < 26).OrderBy(cyclist => cyclist.TotalTime).ToList()[0];
		WhiteRiderName.text	= topTimeUnderCyclist.FullName;
		WhiteTeamName.text 	= topTimeUnderCyclist.TeamData.FullName;

		// Calculate overall winning team
		TeamData topTimeTeam = Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderBy(team => team.TotalTime()).ToList()[0];
		WinningTeamName.text = topTimeTeam.FullName;
		// This checks the yellow jersey winner's team, not the winning team shown above, so the
		// label can disagree with WinningTeamName.
		bool wonWithPlayerTeam = Singleton<GameDataManager>.Instance.CyclistDataList.OrderBy(c => c.TotalTime).ToList()[0].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId;
		PlayerWonLabel1.gameObject.SetActive(wonWithPlayerTeam);
		PlayerWonLabel2.gameObject.SetActive(wonWithPlayerTeam);
	}	

	/// <summary>
	/// Refreshes the money label every frame. The label keeps its last text while Player is null.
	/// </summary>
	void Update() {
		if(Singleton<GameDataManager>.Instance.Player != null) {
			CurrencyLabel.text = "" +  Singleton<GameDataManager>.Instance.Player.Money;
		}
	}

	#endregion

	#region User Interface Events
	public void FinalStatsClicked() {
		// Inside there's a public "SetPodiumBackground" bool
		// If this bool gets set to "true"
		// The background will be setup to change various bits
		// To suit the "podium" background.
		// This lets us keep the same ranking panel 
		// but also have a different style if necessary.
		RankingPanel rankingPanel = RankingPanel.GetComponent<RankingPanel>();
		// Passes the ranking panel's own DisplayPodium flag, so this panel only switches the style
		// if the ranking panel asks for it.
		rankingPanel.SetPodiumBackground( rankingPanel.DisplayPodium );
		
		// Hide "Podium" panel
		PodiumContainer.SetActive(false);
		
		// Show "Ranking" panel
		RankingPanel.SetActive(true);
		TopUI.SetActive(true);
		BackButton.SetActive(true);
	}

	public void BackButtonClicked()	{
		// Inside there's a public bool "SetPodiumBackground"
		// if called with "false" it means it will revert
		// the colors / sprites used, so that the "Ranking"
		// panel style in the normal game mode (when
		// it's not the end of tour)
		RankingPanel rankingPanel = RankingPanel.GetComponent<RankingPanel>();
		rankingPanel.SetPodiumBackground(false);

		// Show "Podium" panel
		PodiumContainer.SetActive(true);
		
		// Hide "Ranking" panel
		RankingPanel.SetActive(false);
		// TopUI and BackButton are shown and hidden in step with the ranking panel, so both
		// handlers must stay mirror images.
		TopUI.SetActive(false);
		BackButton.SetActive(false);
	}

	/// <summary>
	/// Dims the background, hides the podium and shows the end of tour challenges panel
	/// </summary>
	public void EndOfTourClicked()
	{
		// Relies on a sibling named "Background" that holds a UISprite. If the name changes,
		// FindChild returns null and this throws.
		UISprite background = transform.parent.FindChild("Background").GetComponent<UISprite>();
		background.color = new Color(0.2f, 0.2f, 0.2f);
		// Sets alpha before enabling the panel, so it shows fully opaque even if an earlier fade
		// left it transparent.
		ChallengesPanel.alpha = 1.0f;
		ChallengesPanel.gameObject.SetActive(true);
		
		// Put the challenges panel in podium mode
		ChallengesPanel.gameObject.GetComponent<ChallengesPanel>().SetPodiumMode();
		
		PodiumContainer.SetActive(false);
		TopUI.SetActive(true);
		LeftChallengeBorder.SetActive(true);
	}

	/// <summary>
	/// Leaves the finished tour for the main menu, where the next league starts with a team pick
	/// </summary>
	public void MainMenuClicked()
	{
		Singleton<SoundManager>.Instance.PlaySound("VALID", false);
		Singleton<GameDataManager>.Instance.ResetTourData();
		Globals.SCENE_TO_LOAD = "OutTour";
		SceneRedirector.LoadScene("Loading");
	}
	#endregion
}
