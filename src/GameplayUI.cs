/// <summary>
/// Holds the gameplay HUD widgets and hands almost every call to a mode-specific GameplayUIGeneric
/// proxy chosen in Start. The static Instance is set in Start and cleared in OnDestroy, so other
/// scripts such as CyclistBox reach the HUD through it only while it exists. Because Proxy is
/// assigned only in Start, the forwarding methods need Start to have run first. Quitting goes
/// through a confirmation popup that reports back to this object.
/// </summary>
public class GameplayUI : UnityEngine.MonoBehaviour, ConfirmationPopupDelegate {
	public static GameplayUI Instance;
	/// <summary>
	/// Mode-specific handler that does the work behind the public methods below.
	/// </summary>
	private GameplayUIGeneric Proxy;

	public UnityEngine.GameObject CyclistBoxPrefab;
	public UnityEngine.GameObject CyclistBoxesParent;

	public Actionwheel ActionWheelUI;
	public QTEUI QTEUI;

	public IngameHUD InGameHUD;
	public UnityEngine.GameObject FastForwardingButton;
	public UISprite FastForwardingButtonSprite;
	public UILabel FastForwardingButtonLabel;
	public UnityEngine.GameObject PauseButton;
	public UISprite PauseButtonSprite;
	public UnityEngine.GameObject EndRankingPanel;
	public UIButton RankingButton;
	public UnityEngine.Transform HelpPanelsContainer;

	public UnityEngine.GameObject ConinsLabelParent;
	public UISprite CoinSprite;
	public UILabel ConinsLabel;
	public UnityEngine.GameObject InstantRewardParent;
	public UnityEngine.GameObject InstantRewardPrefab;

	public InfoBox InfoBox;

	public UIPanel BlackFade;

	public UnityEngine.GameObject SettingsButton;
	public UIPanel SettingsPanel;

	public ConfirmationPopup ConfirmationPopup;

	public UnityEngine.GameObject AIDebugWindow;

	/// <summary>
	/// Toggles the AI debug window and, when opening it, shows data for cyclist 0.
	/// </summary>
	public void ShowHideAIWindow() {
		this.AIDebugWindow.SetActive(!this.AIDebugWindow.activeSelf);

		if (this.AIDebugWindow.activeSelf) {
			this.AIDebugWindow.GetComponent<AIDebugWindow>().UpdateForCyclist(0);
		}
	}

	public void OnFastForwardClick() {
		this.Proxy.OnFastForwardClick();
	}

	public void OnPauseClick() {
		this.Proxy.OnPauseClick();
	}

	public void ShowSettings() {
		this.Proxy.ShowSettings();
	}

	public void HideSettings() {
		this.Proxy.HideSettings();
	}

	private void Start() {
		GameplayUI.Instance = this;
		this.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, -400f);

		// Time trial takes priority over tutorial. A tutorial is picked by SelectedEtapeId 1 to 4,
		// and any other id, tutorial or not, gets the normal HUD.
		if (GameplayController.Instance.IsTimeTrial) {
			this.Proxy = new GameplayUITimetrial(this);

		} else if (GameplayController.Instance.IsTutorial &&
		           Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 1) {
			this.Proxy = new GameplayUITutorial1(this);

		} else if (GameplayController.Instance.IsTutorial &&
		           Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 2) {
			this.Proxy = new GameplayUITutorial2(this);

		} else if (GameplayController.Instance.IsTutorial &&
		           Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 3) {
			this.Proxy = new GameplayUITutorial3(this);

		} else if (GameplayController.Instance.IsTutorial &&
		           Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 4) {
			this.Proxy = new GameplayUITutorial4(this);

		} else {
			this.Proxy = new GameplayUINormal(this);
		}

		this.Proxy.Start();
	}

	private void Update() {
		// Every frame is forwarded to the same proxy chosen in Start.
		this.Proxy.Update();
	}

	private void OnDestroy() {
		// Other scripts then see null instead of a destroyed HUD.
		GameplayUI.Instance = null;
	}

	public void ShowHelp() {
		this.Proxy.ShowHelp();
	}

	public void HideHelp() {
		this.Proxy.HideHelp();
	}

	public bool IsHelpVisible() {
		return this.Proxy.IsHelpVisible();
	}

	public void ActivateButtons(int index) {
		this.Proxy.ActivateButtons(index);
	}

	public void ShowEndRanking() {
		this.Proxy.ShowEndRanking();
	}

	public void ShowIntermediateRanking() {
		this.Proxy.ShowIntermediateRanking();
	}

	public void BackFromRanking() {
		this.Proxy.BackFromRanking();
	}

	public void ShowInstantReward(Cyclist cyclistGainingCoins, int gainedCoins) {
		this.Proxy.ShowInstantReward(cyclistGainingCoins, gainedCoins);
	}

	public void OnHideCoinsLabelFinished() {
		this.Proxy.OnHideCoinsLabelFinished();
	}

	public void InstantRewardAnimationFinished(int coinsNumber) {
		this.Proxy.InstantRewardAnimationFinished(coinsNumber);
	}

	public void AddInfoBoxText(InfoSpeechesPriority priority, string title, string message, string buttonLabelLocId=null) {
		this.Proxy.AddInfoBoxText(priority, title, message, buttonLabelLocId);
	}

	public void InfoBoxButtonClick() {
		this.Proxy.InfoBoxButtonClick();
	}

	public void InfoBoxTapped() {
		this.Proxy.InfoBoxTapped();
	}

	public void SetFastForwardingLabel(float value) {
		this.Proxy.SetFastForwardingLabel(value);
	}

	/// <summary>
	/// Called by CyclistBox.Select with the newly selected slot.
	/// </summary>
	public void UpdateCyclistBoxesPositions(int selectedCyclistBoxSlot) {
		this.Proxy.UpdateCyclistBoxesPositions(selectedCyclistBoxSlot);
	}

	/// <summary>
	/// leftOut is the slot of the box that stays selected. CyclistBox passes its own BoxSlot.
	/// </summary>
	public void DeselectCyclistsBoxes(int leftOut) {
		this.Proxy.DeselectCyclistsBoxes(leftOut);
	}

	/// <summary>
	/// CyclistBox.Clicked routes here, so the mode's proxy decides what a click does.
	/// </summary>
	public void CyclistBoxClicked(CyclistBox cyclistBox) {
		this.Proxy.CyclistBoxClicked(cyclistBox);
	}

	public void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups) {
		this.Proxy.MinimapViewShouldChange(minimap, buttonGroups);
	}

	public void GroupsButtonClicked() {
		this.Proxy.GroupsButtonClicked();
	}

	public void MinimapButtonClicked() {
		this.Proxy.MinimapButtonClicked();
	}

	public void SomeActionWheelButtonClicked() {
		this.Proxy.SomeActionWheelButtonClicked();
	}

	public void QTEButtonClicked() {
		this.Proxy.QTEButtonClicked();
	}

	public void QTEReachedSide() {
		this.Proxy.QTEReachedSide();
	}

	/// <summary>
	/// Passes this object as the popup delegate, so the answer comes back through
	/// popupDismissedWithConfirmation.
	/// </summary>
	public void OnQuitClick() {
		this.ConfirmationPopup.Show(Localization.Localize("ID_CONFIRMATION"), Localization.Localize("ID_QUIT_STAGE_CONFIRMATION"), this);
	}

	/// <summary>
	/// Only a confirmation quits the stage; a cancel does nothing.
	/// </summary>
	public void popupDismissedWithConfirmation(bool confirmed) {
		if (confirmed) {
			this.Proxy.OnQuitClick();
		}
	}

}
