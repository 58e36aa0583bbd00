/*
 * Drives one stage card in the horizontal list built by EtapesList, which fills its labels and
 * EtapeId. Start wires the details, start and replay buttons and sets fixed label colours. The
 * details button hands off to EtapeDetailPanel. Starting goes through a tutorial-skip prompt and
 * an energy check before a one-second delayed load of the TourMap scene. The card is its own
 * ConfirmationPopupDelegate, so the popup's answer comes back through
 * popupDismissedWithConfirmation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EtapePanel : MonoBehaviour, ConfirmationPopupDelegate
{
	
	public UILabel Name;
	public UILabel StageNumber;
	public UILabel Distance;
	public UILabel StartCity;
	public UILabel EndCity;
	public UILabel Day;
	public UILabel Month;
	public GameObject LockedSprite;
	public GameObject DetailsButton;
	public GameObject StartButton;
	public GameObject ReplayButton;
	/// <summary>
	/// 1-based stage id; every data lookup here uses EtapeDataList[EtapeId - 1].
	/// </summary>
	public int EtapeId;
	public GameObject CompletedContainer;
	public GameObject CompletedTutorialContainer;
	public GameObject EtapePoints;
	public UILabel TutorialTheme;
	public UIButton GameCenterButton;
	public UISprite GameCenterButtonSprite;
	private float GameCenterUpdateTimer = 0f;

	public UISprite BlackFade;
	public UILabel StartButtonLabel;
	public UISprite[] Icons;
	public UISprite EtapeTypeIcon;

	public GlowAnimation StageButtonAnim;

	// Use this for initialization
	public void Start() {
		
		UIEventListener.Get(DetailsButton).onClick += OpenDetailPanel;
		UIEventListener.Get(StartButton).onClick += StartEtape;
		// Replay and start share one handler, so replaying a completed stage goes through the same
		// checks.
		UIEventListener.Get(ReplayButton).onClick += StartEtape;
		GameCenterButtonSprite = GameCenterButton.GetComponent<UISprite>();


		Name.color = Color.black;
		Name.alpha = 1;
		
		StageNumber.color = Color.white;
		StageNumber.alpha = 1;
		
		Distance.color = Color.black;
		Distance.alpha = 1;
		
		StartCity.color = Color.black;
		StartCity.alpha = 1;
		
		EndCity.color = Color.black;
		EndCity.alpha = 1;
		
		Day.color = Color.black;
		Day.alpha = 1;
		
		Month.color = Color.black;
		Month.alpha = 1;
		
		TutorialTheme.color = Color.black;
		TutorialTheme.alpha = 1;
		
		BlackFade.color = new Color(0, 0, 0, 0.5f);
		
		StartButtonLabel.color = Color.white;
		StartButtonLabel.alpha = 1;
		
		foreach (UISprite icon in Icons)
		{
			icon.color = Color.white;
			icon.alpha = 1;
		}
	}
	
	void Update ()
	{
		// Runs each frame. The button is shown only for non-tutorial stages, and the timer value
		// returned is stored for the next call.
		GameCenterUpdateTimer = SocialManager.UpdateGameCenterButton(Singleton<GameDataManager>.Instance.EtapeDataList[EtapeId-1].Type != EtapeType.ETAPE_TUTORIAL, GameCenterButtonSprite, GameCenterButton.gameObject, GameCenterUpdateTimer, false);
	} 
	
	public void OpenDetailPanel(GameObject sender)
	{
		TeamOverviewPanel.Instance.EtapeDetailsClicked();
		EtapeDetailPanel.Instance.LoadEtapeDetails(EtapeId);
	}
	
	public void StartEtape(GameObject sender)
	{
		// While fewer than four tutorials are done and none were skipped, tapping any stage past
		// id 4 asks to skip the tutorial instead. The selection is stored only if the player
		// confirms.
		if (Singleton<GameDataManager>.Instance.Player.CurrentTutorialId < 4 && !Singleton<GameDataManager>.Instance.Player.TutorialSkipped && EtapeId > 4) 
		{
			Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
			ConfirmationPopup.Instance.Show(Localization.Localize("ID_SKIP_TUTORIAL_TITLE"), Localization.Localize("ID_SKIP_TUTORIAL_MSG"), this);
			return;
		}
		
		int tappedEtapeId = EtapeId;
		Singleton<GameDataManager>.Instance.Player.SelectedEtapeId = tappedEtapeId;


				// Starts true and stays true only if every cyclist has at least 10000 energy,
				// which also holds for an empty team. It is then forced true when no energy points
				// remain or the stage is a tutorial. Example: energies 10000 and 8000, with 3
				// points available on a normal stage, leave it false, so the energy path below
				// runs.
				bool noneMaxEnergy = true;
				foreach (CyclistData cyclist in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList) {
						noneMaxEnergy = noneMaxEnergy && cyclist.Energy >= 10000;
				}

				noneMaxEnergy = noneMaxEnergy || Singleton<GameDataManager>.Instance.Player.EnergyPointsAvailable <= 0 || (Singleton<GameDataManager>.Instance.EtapeDataList [tappedEtapeId - 1].Type) == EtapeType.ETAPE_TUTORIAL;

				if (!noneMaxEnergy) {
						// Without the "TutorialOutTour7" saved entry, the player is sent to the
						// team panel. With it, the parent EtapesList shows its energy popup, so
						// this card must sit under an object that carries EtapesList.
						bool toContinue = DataLoader.HasSavedData ("TutorialOutTour7");
						if (!toContinue) {
								TeamOverviewPanel.Instance.JumpToTeamPanel ();
								return;
						}
		
						(gameObject.transform.parent.gameObject.GetComponent<EtapesList> ()).EnergyPopup.SetActive (true);
		
						Dictionary<string, string> info = new Dictionary<string, string> ();
						info.Add ("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString () [0] + "stage" + (EtapeId - 4).ToString ());
						FlurryHelper.LogEvent ("energy_not_added_popup", info);

				} else {
						Singleton<SoundManager>.Instance.PlaySound("VALID");
						
						Singleton<SoundManager>.Instance.StopMusic("MENU_MUSIC", 1.0f);
	
						// The one-second delay matches the music fade-out above.
						Invoke( "GotoTourMapScene", 1.0f );
				}
	}
	
	public void popupDismissedWithConfirmation(bool confirmed)
	{
		// A confirmed skip stores the selection, marks the tutorial skipped and starts at once,
		// bypassing the energy check; a refusal does nothing.
		if (confirmed)
		{
		
			int tappedEtapeId = EtapeId;
			Singleton<GameDataManager>.Instance.Player.SelectedEtapeId = tappedEtapeId;
			
			//Change tutorial Bool
			Singleton<GameDataManager>.Instance.Player.TutorialSkipped = true;
		
			Singleton<SoundManager>.Instance.PlaySound("VALID");
		
			Singleton<SoundManager>.Instance.StopMusic("MENU_MUSIC", 1.0f);
		
			Invoke( "GotoTourMapScene", 1.0f );
		}
	}
	
	public void GotoTourMapScene()
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add("possible_upgrades_nr", Singleton<GameDataManager>.Instance.Bike.PossibleBikeUpgrades().ToString());
		FlurryHelper.LogEvent("stage_start", info);
		
		Singleton<FlurryStatistics>.Instance.FoodUsed = 0;
		Singleton<FlurryStatistics>.Instance.WaterBottlesUsed = 0;
		Singleton<FlurryStatistics>.Instance.StageChallengesAcquired = 0;
		Singleton<FlurryStatistics>.Instance.StageObjectivesAcquired = 0;
		Singleton<NotificationManager>.Instance.ClearNotificationQueue();

		SceneRedirector.LoadScene("TourMap");
	}

	public void OnGameCenterButtonClick()
	{
		Singleton<SocialManager>.Instance.OnGameCenterButtonClick(JerseyType.UNKNOWN, Singleton<GameDataManager>.Instance.EtapeDataList[EtapeId -1].EtapeTourId);
	}
}
