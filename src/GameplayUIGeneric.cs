/*
 * Drives the in-race HUD for a GameplayUI proxy. The proxy calls Start once and then Update every
 * frame. Update reorders the cyclist boxes, counts down the coin label timer, reacts once when the
 * stage finishes, and maps Escape to the settings panel. Rankings, help and settings pause play
 * through GameplayController; intermediate rankings record whether play was already paused so that
 * closing them restores that state. A coin gain raises the coin label, starts a timer that later
 * slides it away, and hands out the next of five pre-built instant-reward objects. The label total
 * grows only when a reward animation reports back. Subclasses override the virtual hooks to remove
 * or gate behaviour per mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameplayUIGeneric {
	/// <summary>
	/// Seconds between checks for overtakes among the cyclist boxes. It is also the timer's
	/// starting value, so the first check runs about 5 s after start.
	/// </summary>
	private const float UPDATE_CYCLIST_BOX_ORDER_PERIOD = 5f;
	/// <summary>
	/// Size of the instant-reward pool. A sixth reward shown while five are still animating reuses
	/// the first object.
	/// </summary>
	private const int MAX_INSTANT_UI = 5;
	/// <summary>
	/// Seconds the coin label stays raised after the most recent gain before HideCoinsLabel runs.
	/// </summary>
	private const float COINS_LABEL_APPEARECE_TIME = 4f;

	protected GameplayUI Proxy;
	protected List<CyclistBox> CyclistBoxes = new List<CyclistBox>();
	/// <summary>
	/// Decremented every frame in UpdateCyclistBoxes. At or below zero a reorder check runs and the
	/// timer resets to the period; an active QTE sets it to zero so the check runs as soon as the
	/// QTE ends.
	/// </summary>
	protected float UpdateCyclistBoxOrderTimer = UPDATE_CYCLIST_BOX_ORDER_PERIOD;
	/// <summary>
	/// Set once every box has been deselected because the camera follows a non-player cyclist, so
	/// that deselection is not repeated every frame.
	/// </summary>
	private bool allCyclistBoxesClosed;
	/// <summary>
	/// CyclistId of the box last selected to match the camera, or -1 when none. It lets the
	/// selection happen only when the followed cyclist changes.
	/// </summary>
	private int selectedBoxOpenedCyclistId = -1;
	/// <summary>
	/// Seconds left before the coin label hides. Zero or less means no hide is pending.
	/// </summary>
	protected float HideCoinsLabelTimer = 0;
	/// <summary>
	/// Makes HandleStageFinish run at most once per instance.
	/// </summary>
	protected bool StageFinishHandled = false;
	protected bool HelpVisible = false;
	protected bool SettingsVisible = false;

	/// <summary>
	/// Filled in Start and reused in turn by CreateInstantRewardUI.
	/// </summary>
	GameObject[] instantRewardGO = new GameObject[MAX_INSTANT_UI];
	/// <summary>
	/// Next pool slot to hand out, kept within 0..MAX_INSTANT_UI-1.
	/// </summary>
	int instantRewardPoolIndex = 0;
	/// <summary>
	/// Player cyclists in on-screen box order, front rider first after a reorder. It is filled
	/// lazily by UpdateCyclistBoxes.
	/// </summary>
	List<Cyclist> OrderOfCyclistBoxes = new List<Cyclist>();

	/// <summary>
	/// Pause state captured by ShowIntermediateRanking, so BackFromRanking resumes play only if it
	/// was running before.
	/// </summary>
	private bool WasPausedWhenShowingRankings = false;

	#region Init
	public GameplayUIGeneric(GameplayUI proxy) {
		this.Proxy = proxy;
	}
	#endregion

	#region MonoBehaviour virtual methods
	/// <summary>
	/// Must run before Update. It builds the boxes, seeds the coin label from the player's money
	/// (the value InstantRewardAnimationFinished later parses and adds to), hides fast-forward, and
	/// builds the reward pool.
	/// </summary>
	public virtual void Start() {
		CreateCyclistBoxes();

		Proxy.ConinsLabel.text = GameDataManager.Instance.Player.Money.ToString();
		Proxy.FastForwardingButton.SetActive(false);

		Proxy.InfoBox.InfoBoxParent.SetActive(true);
		Proxy.InfoBox.InfoBoxButton.SetActive(false);

		// Expects the team to contain a leader. Otherwise Find returns null and reading CyclistId
		// throws.
		selectedBoxOpenedCyclistId =
			GameDataManager.Instance.Player.Team.CyclistsDataList.Find(c => c.IsLeader).CyclistId;
		for (int i = 0; i < MAX_INSTANT_UI; i++) {
			instantRewardGO[i] = NGUITools.AddChild(Proxy.InstantRewardParent, Proxy.InstantRewardPrefab);
			instantRewardGO[i].transform.position = new Vector3(0, 0, 0);
			// Each pooled object is parked far off-screen at local (20000, 20000) until
			// InstantReward.Setup places it.
			instantRewardGO[i].transform.localPosition = new Vector3(20000, 20000, 0);
		}

		// Note: Don't understand why the x value isn't reset to 0 in-editor but through code it must be done.
		GameplayUI.Instance.QTEUI.MainPanel.transform.localPosition = new Vector3(0, GameplayUI.Instance.QTEUI.MainPanel.transform.localPosition.y, GameplayUI.Instance.QTEUI.MainPanel.transform.localPosition.z);
	}

	public virtual void Update() {
		UpdateCyclistBoxes();
		UpdateCoinsLabel();

		// The finish handler fires on the first frame the controller reports the stage finished,
		// then never again.
		if (!StageFinishHandled && GameplayController.Instance.EtapeFinished) {
			StageFinishHandled = true;
			HandleStageFinish();
		}

		// Escape opens settings when they are closed. While settings are open, a visible
		// confirmation popup is answered "no" first, and a later press closes settings.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape popup actions here.
			if (!SettingsVisible) {
				ShowSettings();
			}
			else if (ConfirmationPopup.Instance.gameObject.activeInHierarchy) {
				ConfirmationPopup.Instance.NoBtnPressed(null);
			}
			else {
				HideSettings();
			}
		}
	}

	public void HandleStageFinish() {
		Proxy.InfoBox.Open(false);
	}

	public virtual void ShowEndRanking() {
		// Unlike ShowIntermediateRanking, this leaves the pause state alone.
		Proxy.EndRankingPanel.SetActive(true);
		RankingPanel rankingScript = Proxy.EndRankingPanel.GetComponent<RankingPanel>();
		rankingScript.ShowEndRanking();
	}
	public virtual void ShowIntermediateRanking() {
		Singleton<SoundManager>.Instance.PlaySound("BUTTON");

		// Read before pausing. Read afterwards it would always be true, and BackFromRanking would
		// never resume play.
		WasPausedWhenShowingRankings = GameplayController.Instance.IsPaused();
		GameplayController.Instance.Pause(true);

		Proxy.EndRankingPanel.SetActive(true);
		RankingPanel rankingScript = Proxy.EndRankingPanel.GetComponent<RankingPanel>();
		rankingScript.ShowIntermediateRanking();
	}

	public virtual void BackFromRanking() {
		Singleton<SoundManager>.Instance.PlaySound("BUTTON");

		if (!WasPausedWhenShowingRankings) {
			GameplayController.Instance.Pause(false);
		}

		Proxy.EndRankingPanel.SetActive(false);
	}

	public virtual void ShowHelp() {
		HelpVisible = true;
		GameplayController.Instance.Pause(true);
		HelpController.Instance.ShowPanel(HelpIndices.GLOSSARY, true);
	}
	public virtual void HideHelp() {
		HelpVisible = false;
		GameplayController.Instance.Pause(false);
	}
	public virtual bool IsHelpVisible() {
		return HelpVisible;
	}
	/// <summary>
	/// Disables the five action buttons and hides their cooldown timers, then enables one group: 0
	/// for the pace buttons at full alpha, 1 for sprint, team attack and attack with their icons, 2
	/// for gel and water. Any other index leaves all five disabled. The pace buttons are not reset
	/// here, so indices 1 and 2 leave them as they were.
	/// </summary>
	public virtual void ActivateButtons(int index) {
		Proxy.ActionWheelUI.SprintButtonCooldownTimer.gameObject.SetActive(false);
		Proxy.ActionWheelUI.TeamAttackButtonCooldownTimer.gameObject.SetActive(false);
		Proxy.ActionWheelUI.AttackButtonCooldownTimer.gameObject.SetActive(false);
		Proxy.ActionWheelUI.GelButtonCooldownTimer.gameObject.SetActive(false);
		Proxy.ActionWheelUI.WaterButtonCooldownTimer.gameObject.SetActive(false);
		Proxy.ActionWheelUI.SprintButton.isEnabled = false;
		Proxy.ActionWheelUI.TeamAttackButton.isEnabled = false;
		Proxy.ActionWheelUI.AttackButton.isEnabled = false;
		Proxy.ActionWheelUI.GelButton.isEnabled = false;
		Proxy.ActionWheelUI.WaterButton.isEnabled = false;
		switch (index) {
			case 0:
				Proxy.ActionWheelUI.SlowPaceButton.isEnabled = true;
				Proxy.ActionWheelUI.RideAlongButton.isEnabled = true;
				Proxy.ActionWheelUI.FastPaceButton.isEnabled = true;
				Proxy.ActionWheelUI.SlowPaceButtonSprite.alpha = 1f;
				Proxy.ActionWheelUI.RideAlongButtonSprite.alpha = 1f;
				Proxy.ActionWheelUI.FastPaceButtonSprite.alpha = 1f;
				break;
			case 1:
				Proxy.ActionWheelUI.SprintButton.isEnabled = true;
				Proxy.ActionWheelUI.TeamAttackButton.isEnabled = true;
				Proxy.ActionWheelUI.AttackButton.isEnabled = true;
				Proxy.ActionWheelUI.SprintButtonIcon.SetActive(true);
				Proxy.ActionWheelUI.TeamAttackButtonIcon.SetActive(true);
				Proxy.ActionWheelUI.AttackButtonIcon.SetActive(true);
				Proxy.ActionWheelUI.SprintButtonIconSprite.alpha = 1f;
				Proxy.ActionWheelUI.TeamAttackButtonIconSprite.alpha = 1f;
				Proxy.ActionWheelUI.AttackButtonIconSprite.alpha = 1f;
				break;
			case 2:
				Proxy.ActionWheelUI.GelButton.isEnabled = true;
				Proxy.ActionWheelUI.WaterButton.isEnabled = true;
				Proxy.ActionWheelUI.GelButtonIcon.SetActive(true);
				Proxy.ActionWheelUI.WaterButtonIcon.SetActive(true);
				break;
		}
	}

	public virtual void SetFastForwardingLabel(float value) {
		// The threshold tolerates a float speed slightly below 2. A speed of 2f shows "x2"; 1f or
		// 1.5f shows "x1".
		if (value > 1.9f) {
			Proxy.FastForwardingButtonLabel.text = "x2";
			Proxy.FastForwardingButtonSprite.spriteName = "speedx2";
		}
		else {
			Proxy.FastForwardingButtonLabel.text = "x1";
			Proxy.FastForwardingButtonSprite.spriteName = "speedx1";
		}
	}

	public virtual void OnFastForwardClick() {
		// Toggles between speeds 1 and 2, using the same 1.9 threshold as the label.
		if (GameplayController.Instance.GetFastForwardingSpeed() > 1.9f) {
			GameplayController.Instance.SetFastForwardingSpeed(1f);
		}
		else {
			GameplayController.Instance.SetFastForwardingSpeed(2f);
		}
	}
	public virtual void OnPauseClick() {
		if (GameplayController.Instance.IsPaused()) {
			GameplayController.Instance.Pause(false);
		}
		else {
			GameplayController.Instance.Pause(true);
		}
	}

	public virtual void ShowSettings() {
		// The flag is what Update's Escape handling checks.
		SettingsVisible = true;
		GameplayController.Instance.Pause(true);
		Proxy.SettingsPanel.gameObject.SetActive(true);
	}

	public virtual void HideSettings() {
		SettingsVisible = false;
		GameplayController.Instance.Pause(false);
		Proxy.SettingsPanel.gameObject.SetActive(false);
	}

	public virtual bool AreSettingsVisible() {
		return SettingsVisible;
	}

	public void AddInfoBoxText(InfoSpeechesPriority priority, string title, string message, string buttonLabelLocId = null) {
		Proxy.InfoBox.AddInfoBoxText(priority, title, message, buttonLabelLocId);
	}

	public virtual void InfoBoxTapped() {
		GameplayUI.Instance.InfoBox.InfoBoxTapped();
	}

	/// <summary>
	/// Empty here; the tutorial modes override it to advance a step.
	/// </summary>
	public virtual void InfoBoxButtonClick() { }

	protected virtual void CreateCyclistBoxes() {
		// Order Cyclists with the leader first.
		List<CyclistData> CyclistsDataList =
			GameDataManager.Instance.Player.Team.CyclistsDataList.OrderByDescending(c => c.IsLeader).ToList();
		foreach (CyclistData cyclistData in CyclistsDataList) {
			CyclistBoxes.Add(CreateCyclistBox(cyclistData));
		}

		CyclistBoxes.Find(cb => cb.CyclistData.IsLeader).Select();
	}

	protected CyclistBox CreateCyclistBox(CyclistData cyclistData) {
		// Parented under CyclistBoxesParent. The caller is responsible for adding the box to
		// CyclistBoxes.
		CyclistBox cyclistBoxScript = (UnityEngine.Object.Instantiate(Proxy.CyclistBoxPrefab) as GameObject).GetComponent<CyclistBox>();
		cyclistBoxScript.gameObject.transform.parent = Proxy.CyclistBoxesParent.transform;
		cyclistBoxScript.CyclistData = cyclistData;
		return cyclistBoxScript;
	}

	protected virtual void UpdateCyclistBoxes() {
		UpdateCyclistBoxOrderTimer -= Time.deltaTime;

		// Filled from PlayerCyclists on the first call that finds the list empty. If
		// PlayerCyclists is empty too, the fill is retried every frame.
		if (OrderOfCyclistBoxes.Count == 0) {
			foreach (Cyclist c in GameplayController.Instance.PlayerCyclists) {
				OrderOfCyclistBoxes.Add(c);
			}
		}

		Cyclist selectedCyclist = null;
		// The selected cyclist is looked up only during an active QTE. It is the player cyclist
		// whose box is marked Selected.
		if (Proxy != null && Proxy.QTEUI != null && Proxy.QTEUI.IsActiveQTE) {
			selectedCyclist = GameplayController.Instance.PlayerCyclists.Find(c => c.CyclistBoxUI != null && c.CyclistBoxUI.Selected);
		}

		// Note: Set QTE cyclist to box position 0.
		if (Proxy.QTEUI.IsActiveQTE && selectedCyclist != null) {
			// Shows the QTE cyclist's box alone in slot 0 and hides every other box.
			foreach (Cyclist c in OrderOfCyclistBoxes) {
				if (c.data.CyclistId == selectedCyclist.data.CyclistId) {
					selectedCyclist.CyclistBoxUI.BoxSlot = 0;
					selectedCyclist.CyclistBoxUI.PositionBox(true);
					selectedCyclist.CyclistBoxUI.gameObject.SetActive(true);
				} else {
					c.CyclistBoxUI.gameObject.SetActive(false);
				}
			}

			// Note: Reorder the boxes as soon as the QTE is over.
			UpdateCyclistBoxOrderTimer = 0.0f;

		} else {
			// Reorgonize cyclist boxes if needed.
			if (UpdateCyclistBoxOrderTimer <= 0) {
				UpdateCyclistBoxOrderTimer = UPDATE_CYCLIST_BOX_ORDER_PERIOD;

				// An overtake is a pair where a later-listed unfinished cyclist is ahead of an
				// earlier-listed one by more than one road element width in x. Example: with width
				// 1, i at x=10 and j at x=11.5 gives 11 < 11.5, so a re-sort follows; j at x=10.8
				// does not. Finished cyclists are skipped, and both loops stop at the first hit.
				bool change = false;
				// Cyclists representation order in the GUI changes just when a cyclist overtakes another one.
				for (int i = 0; i < OrderOfCyclistBoxes.Count; i++) {
					for (int j = i + 1; j < OrderOfCyclistBoxes.Count; j++) {
						if (!OrderOfCyclistBoxes[i].Finished && !OrderOfCyclistBoxes[j].Finished) {
							change = OrderOfCyclistBoxes[i].Position.x + MapHelpers.RoadElementWidthInSceneValues
								< OrderOfCyclistBoxes[j].Position.x;
							if (change) {
								break;
							}
						}
					}
					if (change) {
						break;
					}
				}

				if (change) {
					// Re-sorts the whole list by local x, largest (front-most) first.
					OrderOfCyclistBoxes = OrderOfCyclistBoxes.OrderByDescending(c => c.transform.localPosition.x).ToList();
				}

				// Note: This change don't work when the selected cyclist
				//       changes order on the list, so another check is made earlier.
				bool foundSelected = false;
				// Slots follow list order. Boxes after the selected one are positioned with 0; the
				// selected one and those before it get 5. Example: order A, B (selected), C gives
				// A 5, B 5, C 0.
				foreach (Cyclist c in OrderOfCyclistBoxes) {
					c.CyclistBoxUI.BoxSlot = OrderOfCyclistBoxes.IndexOf(c);
					c.CyclistBoxUI.PositionBox(foundSelected ? 0 : 5);
					foundSelected = foundSelected || c.CyclistBoxUI.Selected;
					c.CyclistBoxUI.gameObject.SetActive(true);
				}
			}

			// See if any was opened and handle now
			if (!allCyclistBoxesClosed
				   && !(GameplayController.Instance.GameCamera.CameraFollowedCyclist is CyclistPlayer)) {
				allCyclistBoxesClosed = true;
				selectedBoxOpenedCyclistId = -1;
				foreach (CyclistBox cb in CyclistBoxes) {
					cb.Select(false);
					cb.PositionBox(false);
				}
			} else {
				// The flag clears whenever the camera follows a player cyclist again. A change of
				// followed cyclist, say from id 3 to id 7, stores 7 and selects box 7 if it is not
				// already selected; later frames do nothing until the camera changes again.
				allCyclistBoxesClosed = !(GameplayController.Instance.GameCamera.CameraFollowedCyclist is CyclistPlayer);
				if (GameplayController.Instance.GameCamera.CameraFollowedCyclist is CyclistPlayer &&
					   selectedBoxOpenedCyclistId !=
					   GameplayController.Instance.GameCamera.CameraFollowedCyclist.data.CyclistId) {
					selectedBoxOpenedCyclistId = GameplayController.Instance.GameCamera.CameraFollowedCyclist.data.CyclistId;
					foreach (CyclistBox cb in CyclistBoxes) {
						if (cb.CyclistData.CyclistId ==
							GameplayController.Instance.GameCamera.CameraFollowedCyclist.data.CyclistId
							&& !cb.Selected) {
							cb.Select(true);
						}
					}
				}
			}
		}
	}

	public void UpdateCyclistBoxesPositions(int selectedCyclistBoxSlot) {
		foreach (CyclistBox cyclistBox in CyclistBoxes) {
			cyclistBox.PositionBox(selectedCyclistBoxSlot);
		}
	}

	/// <summary>
	/// Boxes whose slot equals leftOut keep their selection; all others are deselected.
	/// </summary>
	public void DeselectCyclistsBoxes(int leftOut) {
		foreach (CyclistBox cyclistBox in CyclistBoxes) {
			if (cyclistBox.BoxSlot != leftOut) {
				cyclistBox.Select(false);
			}
		}
	}

	public virtual void CyclistBoxClicked(CyclistBox cyclistBox) {
		Singleton<SoundManager>.Instance.PlaySound("BUTTON");
		cyclistBox.Select();
	}

	protected virtual void UpdateCoinsLabel() {
		// Counts down only while positive, so HideCoinsLabel runs once per show. A new gain during
		// the countdown restarts it at 4 s.
		if (HideCoinsLabelTimer > 0) {
			HideCoinsLabelTimer -= Time.deltaTime;
			if (HideCoinsLabelTimer <= 0) {
				HideCoinsLabel();
			}
		}
	}

	public void ShowInstantReward(Cyclist cyclistGainingCoins, int gainedCoins) {
		ShowCoinsLabel(gainedCoins);
		CreateInstantRewardUI(cyclistGainingCoins, gainedCoins);
	}

	/// <summary>
	/// Turns the label yellow and bounces its parent to y=150 over 1.5 s.
	/// InstantRewardAnimationFinished fades the colour back to white.
	/// </summary>
	private void ShowCoinsLabel(int gainedCoins) {
		Proxy.ConinsLabel.color = new Color32(253, 240, 55, 255);
		TweenPosition tween = TweenPosition.Begin(Proxy.ConinsLabelParent, 1.5f, new Vector3(0, 150, 0));
		tween.method = UITweener.Method.BounceIn;

		HideCoinsLabelTimer = COINS_LABEL_APPEARECE_TIME;
	}

	private void HideCoinsLabel() {
		// Slides the label parent to y=300 over 1 s, then resets the label's scale when the tween
		// finishes.
		TweenPosition tween = TweenPosition.Begin(Proxy.ConinsLabelParent, 1f, new Vector3(0, 300, 0));
		tween.method = UITweener.Method.Linear;
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(OnHideCoinsLabelFinished));
	}

	public void OnHideCoinsLabelFinished() {
		Proxy.ConinsLabel.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	private void CreateInstantRewardUI(Cyclist cyclistGainingCoins, int gainedCoins) {
		// Round-robin over the pool: after handing out slot 4 the index wraps to 0.
		GameObject go = instantRewardGO[instantRewardPoolIndex];
		instantRewardPoolIndex++;
		if (instantRewardPoolIndex > MAX_INSTANT_UI - 1) {
			instantRewardPoolIndex = 0;
		}
		InstantReward instantReward = go.GetComponent<InstantReward>();
		instantReward.Setup(cyclistGainingCoins, gainedCoins, Proxy.InstantRewardParent.transform, Proxy.ConinsLabelParent.transform.parent);
	}

	public void InstantRewardAnimationFinished(int coinsNumber) {
		TweenColor.Begin(Proxy.ConinsLabel.gameObject, 0.5f, Color.white);
		// Adds to the number shown, not to the player's stored money. The label must hold integer
		// text, as Start sets it.
		Proxy.ConinsLabel.text = (int.Parse(Proxy.ConinsLabel.text) + coinsNumber).ToString();
	}

	public virtual void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups) {
		Singleton<SoundManager>.Instance.PlaySound("BUTTON");
		// A checked groups toggle shows the groups view; unchecked shows the map.
		if (buttonGroups.value) {
			minimap.ShowGroups();
		}
		else {
			minimap.ShowMap();
		}
	}

	/// <summary>
	/// Empty hooks that the tutorial modes override to advance steps.
	/// </summary>
	public virtual void GroupsButtonClicked() { }
	public virtual void MinimapButtonClicked() { }
	public virtual void SomeActionWheelButtonClicked() { }
	public virtual void QTEButtonClicked() { }
	public virtual void QTEReachedSide() { }
	#endregion

	#region UI methods
	public void OnQuitClick() {
		GameplayController.Instance.Quit();
	}
	#endregion
}
