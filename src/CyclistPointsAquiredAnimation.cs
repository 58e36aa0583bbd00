/// <summary>
/// Shows a short "+N PTS" popup with a jersey icon when a cyclist earns points at a gate. Show sets
/// the text and sprite, restarts MoveAnimation, makes all three parts transparent and starts a
/// 1.9-second timer. Update then fades the parts in and out from that timer and hides them when it
/// runs out.
/// </summary>
public class CyclistPointsAquiredAnimation : UnityEngine.MonoBehaviour {
	public UnityEngine.TextMesh PointsLabel;
	public UnityEngine.TextMesh PointsLabelShadow;
	public tk2dSprite JerseySprite;

	private float animationTimer;

	public UnityEngine.Animation MoveAnimation;

	private void Start() {
		this.PointsLabel.gameObject.SetActive(false);
		this.PointsLabelShadow.gameObject.SetActive(false);
		this.JerseySprite.gameObject.SetActive(false);
	}

	private void Update() {
		if (this.animationTimer > 0f) {
			this.animationTimer -= UnityEngine.Time.deltaTime;

			// The popup fades in while more than 1 second is left and fades out after that. At 1.9
			// the alpha is 0 and at 1.5 it is 1. Below 1 second the alpha is the timer times 3, so
			// it is 1 at 0.33 and 0 at the end, with values above 1 in between.
			float alpha = this.animationTimer > 1f ? (1.9f - this.animationTimer) * 2.5f : (this.animationTimer) * 3f;

			this.PointsLabel.color = new UnityEngine.Color(this.PointsLabel.color.r, this.PointsLabel.color.g, this.PointsLabel.color.b, alpha);
			this.PointsLabelShadow.color = new UnityEngine.Color(this.PointsLabelShadow.color.r, this.PointsLabelShadow.color.g, this.PointsLabelShadow.color.b, alpha);
			this.JerseySprite.color = new UnityEngine.Color(this.JerseySprite.color.r, this.JerseySprite.color.g, this.JerseySprite.color.b, alpha);

			if (this.animationTimer <= 0f) {
				this.PointsLabel.gameObject.SetActive(false);
				this.PointsLabelShadow.gameObject.SetActive(false);
				this.JerseySprite.gameObject.SetActive(false);
			}
		}
	}

	public void Show(EtapeGateType gateType, int pointsAquired) {
		// Zero or negative points show nothing.
		if (pointsAquired > 0) {
			this.PointsLabel.gameObject.SetActive(true);
			this.PointsLabelShadow.gameObject.SetActive(true);
			this.JerseySprite.gameObject.SetActive(true);

			// Other gate types keep the jersey sprite from the previous call.
			switch (gateType) {
  			case EtapeGateType.GATE_TYPE_FINISH_LINE:
				case EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT:
					this.JerseySprite.SetSprite("jersey_green");
   					break;
				case EtapeGateType.GATE_TYPE_POLKA_HC:
				case EtapeGateType.GATE_TYPE_POLKA_1:
				case EtapeGateType.GATE_TYPE_POLKA_2:
				case EtapeGateType.GATE_TYPE_POLKA_3:
				case EtapeGateType.GATE_TYPE_POLKA_4:
					this.JerseySprite.SetSprite("jersey_polka");
					break;
			}

			this.PointsLabelShadow.text =
			this.PointsLabel.text = "+" + pointsAquired.ToString() + " PTS";
			this.MoveAnimation.Rewind();
			this.MoveAnimation.Play();

			this.PointsLabel.color = new UnityEngine.Color(this.PointsLabel.color.r, this.PointsLabel.color.g, this.PointsLabel.color.b, 0f);
			this.PointsLabelShadow.color = new UnityEngine.Color(this.PointsLabelShadow.color.r, this.PointsLabelShadow.color.g, this.PointsLabelShadow.color.b, 0f);
			this.JerseySprite.color = new UnityEngine.Color(this.JerseySprite.color.r, this.JerseySprite.color.g, this.JerseySprite.color.b, 0f);

			this.animationTimer = 1.9f;
		}
	}
}
