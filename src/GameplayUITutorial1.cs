/*
 * Tutorial 1 HUD: reads the current step from the controller's adaptee, lets only taps that match
 * that step through, and advances the tutorial on each one. Start hides rankings, the map and
 * groups buttons, pause and fast-forward, and shows one box for the controlled cyclist with a full
 * energy bar. Box reordering is switched off.
 */
using System;
using System.Linq;
using UnityEngine;

// Handles the UI for Tutorial mode.
// Creates layers of UI between the Cyclist box and the cycling game panel
// to handle the text directions on each tutorial step.
[Serializable]
public class GameplayUITutorial1 : GameplayUIGeneric {
	/// <summary>
	/// Resolved on every access. The as cast yields null if the controller's adaptee is not a
	/// tutorial-1 handler.
	/// </summary>
	private GameplayControllerHandlerTutorial1 Tutorial {
		get { return GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial1; }
	}

	#region Init
	public GameplayUITutorial1(GameplayUI proxy) : base(proxy) {

	}
	#endregion

	#region Override methods
	public override void Start() {
		base.Start();
		Proxy.RankingButton.gameObject.SetActive(false);
		Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(false);
		Proxy.InGameHUD.ButtonMap.gameObject.SetActive(false);
		Proxy.PauseButton.SetActive(false);
		Proxy.FastForwardingButton.SetActive(false);

		// This calls the override below, so the map shows gates, the leader icon and the camera
		// marker, without start and end labels.
		MinimapViewShouldChange(Proxy.InGameHUD.Minimap, Proxy.InGameHUD.ButtonGroups);
	}

	public override void InfoBoxButtonClick() {
		Tutorial.JumpToNextTutorialStep();
	}

	public override void SomeActionWheelButtonClicked() {
		if (Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_TO_CHOSE_ACTION_WHEEL_ACTION ||
			Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_TO_CHOSE_SLOW_PACE_ACTION ||
			Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_TO_CHOSE_RIDE_ALONG_ACTION) {
			Tutorial.JumpToNextTutorialStep();
		}
	}

	protected override void CreateCyclistBoxes() {
		CyclistBoxes.Add(CreateCyclistBox(Tutorial.ControlledCyclist.data));
		CyclistBoxes[0].Select();
		CyclistBoxes[0].SetEnergyBarFull();
	}

	/// <summary>
	/// Box taps select the box and advance only in the three steps waiting for the action wheel to
	/// open. At any other step the tap is ignored, sound included.
	/// </summary>
	public override void CyclistBoxClicked(CyclistBox cyclistBox) {
		if (Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_FOR_USER_TAP_TO_OPEN_ACTION_WHEEL ||
			Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_DOWN ||
			Tutorial.Step == GameplayControllerHandlerTutorial1.Tutorial1Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_RIDE_ALONG) {
			base.CyclistBoxClicked(cyclistBox);
			Tutorial.JumpToNextTutorialStep();
		}
	}

	/// <summary>
	/// Empty, so boxes keep the slot and selection set in CreateCyclistBoxes, and neither QTE
	/// hiding nor overtake reordering runs.
	/// </summary>
	protected override void UpdateCyclistBoxes() {
		// No behavior here
	}

	// Removed Rankings.
	public override void ShowIntermediateRanking() { }

	public override void InfoBoxTapped() {
		// The info box does not respond to touches in the tutorial.
	}

	public override void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups) {
		// Show map with special attributes.
		minimap.ShowMap();
		minimap.LabelStart.gameObject.SetActive(false);
		minimap.LabelEnd.gameObject.SetActive(false);
		minimap.ParentGates.gameObject.SetActive(true);
		minimap.LeaderIcon.gameObject.SetActive(true);
		minimap.CameraMarker.gameObject.SetActive(true);
	}
	#endregion
}
