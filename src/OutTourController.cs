/*
 * Runs the league and team selection menu scene. Start initializes the same singletons as the
 * stage menu, fades the main panel in from zero alpha, and then hands control to
 * OuttourView.ReadyToInteract. The class is also the ConfirmationPopupDelegate for the quit prompt
 * and quits the application only on confirmation. The reset and unlock handlers change data
 * through GameDataManager, then refresh the LeagueButtons under the league selection panel.
 */
using System;
using UnityEngine;

public class OutTourController : MonoBehaviour, ConfirmationPopupDelegate
{
	public static OutTourController Instance;

	public UIPanel LeagueSelectionPanel;

	public UIPanel TeamSelectionPanel;

	public UIPanel SettingsPanel;

	public UIPanel MainPanel;

	public OutTourView OuttourView;

	public ConfirmationPopup ConfirmationPopup;

	private void Start()
	{
		OutTourController.Instance = this;
		Singleton<Controller>.Instance.Init();
		Singleton<GameDataManager>.Instance.Load();
		Singleton<AIManager>.Instance.Init();
		Singleton<InAppManager>.Instance.Init();
		Singleton<UpsightManager>.Instance.Init();
		this.ScheduleLocalNotifications();
		Singleton<SoundManager>.Instance.LoadSounds("OutTour");
		Singleton<SoundManager>.Instance.PlayMusic("MENU_MUSIC", true, 1f);
		// Alpha is zeroed first so the fade starts from fully transparent.
		this.MainPanel.alpha = 0f;
		Helper.Instance.FadePanels(null, this.MainPanel, 3f, null, new Action(this.EndFadePanels));
		Singleton<SocialManager>.Instance.Init();
	}

	private void EndFadePanels()
	{
		this.OuttourView.ReadyToInteract();
	}

	private void Update()
	{
	}

	public void ShowClosePopup()
	{
		// Passes itself as the delegate, so the popup's answer arrives in
		// popupDismissedWithConfirmation.
		this.ConfirmationPopup.Show(Localization.Localize("ID_CONFIRMATION"), Localization.Localize("ID_QUIT_GAME_CONFIRMATION"), this);
	}

	private void OnDestroy()
	{
		OutTourController.Instance = null;
	}

	public void SettingsClicked()
	{
	}

	public void SettingsBackClicked()
	{
	}

	public void BackToLeaguesClicked()
	{
		Helper.Instance.FadePanels(this.TeamSelectionPanel, this.LeagueSelectionPanel, 3f, null, null);
	}

	public void ResetTourButtonClicked()
	{
		Singleton<GameDataManager>.Instance.ResetTourData();
		this.ResetLeagueSelectionButtons();
	}

	public void ResetButtonClicked()
	{
		Singleton<GameDataManager>.Instance.ResetAllData();
		this.ResetLeagueSelectionButtons();
	}

	public void UnlockAllButtonClicked()
	{
		Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[LeagueCategory.BRONZE] = true;
		Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[LeagueCategory.SILVER] = true;
		Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[LeagueCategory.GOLD] = true;
		// The three unlocks are saved before the league buttons are refreshed.
		DataSaver.SavePlayer(false);
		this.ResetLeagueSelectionButtons();
	}

	private void ResetLeagueSelectionButtons()
	{
		// The parameterless GetComponentsInChildren finds only active LeagueButton components,
		// including nested ones, so inactive buttons are not reset.
		LeagueButton[] componentsInChildren = this.LeagueSelectionPanel.GetComponentsInChildren<LeagueButton>();
		foreach (LeagueButton leagueButton in componentsInChildren)
		{
			leagueButton.Reset();
		}
	}

	public void popupDismissedWithConfirmation(bool confirmed)
	{
		if (confirmed)
		{
			Application.Quit();
		}
	}

	public void ScheduleLocalNotifications()
	{
	}
}
