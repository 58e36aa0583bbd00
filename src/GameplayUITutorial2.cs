/*
 * Tutorial 2 HUD: like tutorial 1, it gates taps on the current step of the controller's
 * tutorial-2 handler and advances that step. It shows two boxes, the main cyclist in slot 0 and a
 * teammate in slot 1. The teammate box stays hidden until the attack steps begin; Update sets its
 * visibility and slot every frame. QTE taps and a QTE reaching its side also drive steps.
 */
using System;
using System.Linq;
using UnityEngine;

// Handles the UI for Tutorial 2 mode.
// Creates layers of UI between the Cyclist box and the cycling game panel
// to handle the text directions on each tutorial step.
[Serializable]
public class GameplayUITutorial2 : GameplayUIGeneric {
	private GameplayControllerHandlerTutorial2 Tutorial {
		get { return GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2; }
	}

	#region Init
	public GameplayUITutorial2(GameplayUI proxy) : base(proxy) { }
	#endregion

	#region Override methods
	public override void Start() {
		base.Start();
		Proxy.RankingButton.gameObject.SetActive(false);
		Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(false);
		Proxy.InGameHUD.ButtonMap.gameObject.SetActive(false);
		Proxy.PauseButton.SetActive(false);
		Proxy.FastForwardingButton.SetActive(false);

		MinimapViewShouldChange(Proxy.InGameHUD.Minimap, Proxy.InGameHUD.ButtonGroups);
	}

	public override void Update() {
		base.Update();
		// Depends on step order in the enum: the box shows for
		// WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK and every later step, with NONE excluded
		// explicitly. Needs at least two boxes, which CreateCyclistBoxes provides.
		CyclistBoxes[1].gameObject.SetActive(Tutorial.Step >= GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK && Tutorial.Step != GameplayControllerHandlerTutorial2.Tutorial2Steps.NONE);
		// Forced back to slot 1 every frame, so anything that moves the teammate box is undone on
		// the next frame.
		CyclistBoxes[1].BoxSlot = 1;
	}

	public override void InfoBoxButtonClick() {
		Tutorial.JumpToNextTutorialStep();
	}

	public override void SomeActionWheelButtonClicked() {
		if (Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_CHOSE_ATTACK_ACTION ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_CHOSE_TEAM_ATTACK_ACTION ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_CHOSE_SLOW_PACE_ACTION ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_CHOSE_SPRINT_ACTION) {
			Tutorial.JumpToNextTutorialStep();
		}
	}

	protected override void CreateCyclistBoxes() {
		// Create main cyclist box.
		CyclistBoxes.Add(CreateCyclistBox(Tutorial.MainCyclist.data));
		CyclistBoxes[0].BoxSlot = 0;
		CyclistBoxes[0].Select();
		CyclistBoxes[0].SetEnergyBarFull();

		// Create teammate box.
		CyclistBoxes.Add(CreateCyclistBox(Tutorial.TeammateCyclist.data));
		CyclistBoxes[1].BoxSlot = 1;
		CyclistBoxes[1].Select(false);
		CyclistBoxes[1].SetEnergyBarFull();
		// Hidden at creation; Update decides its visibility from then on.
		CyclistBoxes[1].gameObject.SetActive(false);
	}

	public override void CyclistBoxClicked(CyclistBox cyclistBox) {
		if (Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_TEAM_ATTACK ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_PACE ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT) {
			// && binds tighter than ||. In the attack, team attack and slow pace steps only the
			// leader's box responds; in the sprint step only a non-leader's box does. Example: at
			// WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT, tapping the leader box does nothing.
			if (cyclistBox.CyclistData.IsLeader && Tutorial.Step != GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT ||
				!cyclistBox.CyclistData.IsLeader && Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT) {
				base.CyclistBoxClicked(cyclistBox);
				Tutorial.JumpToNextTutorialStep();
			}
		}
	}

	protected override void UpdateCyclistBoxes() {
		// No behavior here
	}

	// Removed Rankings.
	public override void ShowIntermediateRanking() { }

	public override void InfoBoxTapped() {
		// The info box does not respond to touches in the tutorial.
	}

	public override void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups) {
		minimap.ShowMap();
		minimap.LabelStart.gameObject.SetActive(false);
		minimap.LabelEnd.gameObject.SetActive(false);
		minimap.ParentGates.gameObject.SetActive(true);
		minimap.LeaderIcon.gameObject.SetActive(true);
		minimap.CameraMarker.gameObject.SetActive(true);
	}

	public override void QTEButtonClicked() {
		// A tap during QTE_1 to QTE_4 only sets the early-tap flag. A tap during the
		// QTE_WAITING_FOR_n_TAP steps advances the step.
		if (Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_1 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_2 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_3 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_4) {
			Tutorial.QTEButtonTappedEarly = true;
		}
		if (Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_WAITING_FOR_1_TAP ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_WAITING_FOR_2_TAP ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_WAITING_FOR_3_TAP ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_WAITING_FOR_4_TAP) {
			Tutorial.JumpToNextTutorialStep();
		}
	}

	public override void QTEReachedSide() {
		// Advances only from the QTE_1 to QTE_4 steps; at other steps the event is ignored.
		if (Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_1 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_2 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_3 ||
			Tutorial.Step == GameplayControllerHandlerTutorial2.Tutorial2Steps.QTE_4) {
			Tutorial.JumpToNextTutorialStep();
		}
	}
	#endregion
}
