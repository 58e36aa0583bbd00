/*
 * Normal-mode HUD: base behaviour, with the fast-forward button that base Start hides shown again.
 */
using System;
using UnityEngine;

// Handles the UI for Gameplay mode.
[Serializable]
public class GameplayUINormal : GameplayUIGeneric {
	#region Init
	public GameplayUINormal(GameplayUI proxy) : base(proxy) {
	}
	#endregion

	#region Override methods
	public override void Start() {
		base.Start();
		Proxy.FastForwardingButton.SetActive(true);
	}
	#endregion
}
