using System;
using System.Linq;
using UnityEngine;

// Handles the UI for Time Trial mode.
[Serializable]
public class GameplayUITimetrial : GameplayUIGeneric {
	#region Init
	public GameplayUITimetrial(GameplayUI proxy) : base(proxy) {

	}
	#endregion

	#region Override methods
	public override void Start() {
		base.Start();
		Proxy.RankingButton.isEnabled = false;
		// Called before the groups button is hidden, so the minimap starts in map view.
		MinimapViewShouldChange(Proxy.InGameHUD.Minimap, Proxy.InGameHUD.ButtonGroups);
		Proxy.InGameHUD.ButtonGroups.gameObject.SetActive(false);
	}

	public override void ShowIntermediateRanking() { }

	protected override void CreateCyclistBoxes() {
		// Only the first rider in the controller's list gets a box.
		CyclistBoxes.Add(CreateCyclistBox(GameplayController.Instance.Cyclists[0].data));
		CyclistBoxes[0].Select();
	}

	public override void CyclistBoxClicked(CyclistBox cyclistBox) {
		// This mode does not respond to Cyclist box touches.
	}

	public override void MinimapViewShouldChange(MiniMap minimap, UIToggle buttonGroups) {
		// Show only Map.
		minimap.ShowMap();
	}
	#endregion
}
