/// <summary>
/// Shows one cyclist's status box in the race HUD and keeps it in step with the Cyclist that
/// GameplayController returns for its CyclistId. Setup waits until CyclistData has been assigned:
/// Start and then each Update call SetCyclistData, whose body runs once, registers the box on the
/// cyclist, fills the fixed labels and places the box. Every frame UpdateBoxData moves the energy
/// bar toward the cyclist's energy, and once per UPDATE_TIME it refreshes speed, rank, action icon
/// and heart. Select opens or closes the box, has GameplayUI move the other boxes, and points the
/// camera at the cyclist.
/// </summary>
public class CyclistBox : UnityEngine.MonoBehaviour {
	public const float UPDATE_TIME = 1f;
	/// <summary>
	/// Vertical local positions indexed by BoxSlot. DOWN values are used for boxes below the
	/// selected slot and for the selected box itself. Slot 0 is 663 in both arrays, so it never
	/// moves, while slot 2 goes from 243 to 150.
	/// </summary>
	public static float[] UP_BOX_POSITIONS = new float[] { 663f, 453f, 243f, 33f, -177f };
	public static float[] DOWN_BOX_POSITIONS = new float[] { 663f, 360f, 150f, -60f, -270f };

	/// <summary>
	/// Energy-bar units per second on a 0 to 10000 scale. The faster rate applies while EndTime
	/// minus StartTime is under 2.5.
	/// </summary>
	private const float ENERGY_FILL_SPEED_AT_ETAPE_START = 5000f;
	private const float ENERGY_FILL_SPEED = 800f;

	/// <summary>
	/// Collider shapes for the opened and closed box. Select and SetCyclistData swap them so the
	/// clickable area follows the box state.
	/// </summary>
	public static UnityEngine.Vector3 CyclistBoxColliderOpenedCenter = new UnityEngine.Vector3(43.4f, -22.6f, 0f);
	public static UnityEngine.Vector3 CyclistBoxColliderOpenedSize = new UnityEngine.Vector3(218.8f, 128.62f, 1f);
	public static UnityEngine.Vector3 CyclistBoxColliderClosedCenter = new UnityEngine.Vector3(4.5f, -0.9f, 0f);
	public static UnityEngine.Vector3 CyclistBoxColliderClosedSize = new UnityEngine.Vector3(145.84f, 94.5f, 1f);

	public CyclistData CyclistData;
	/// <summary>
	/// Set once by SetCyclistData. While it is false, Update keeps retrying setup.
	/// </summary>
	private bool Loaded;

	/// <summary>
	/// Counts down by deltaTime. When it reaches 0, the text, icon and heart are refreshed and the
	/// timer resets to UPDATE_TIME.
	/// </summary>
	public float UpdateTimer;
	public bool Selected;
	public int BoxSlot;

	public UISprite Icon;
	public UISprite LeaderStarOpenBoxPosition;
	public UISprite LeaderStarCloseBoxPosition;

	public UISprite EnergyBarSprite;
	public UISprite EnergyBarLimitLockSprite;
	public UISprite EnergyBarLimitLockBlinkSprite;
	public UnityEngine.Animator EnergyBarFillingAnimator;
	/// <summary>
	/// Energy shown on the bar. It trails cyclist.VirtualEnergy upward at the fill speed.
	/// </summary>
	private float Energy;
	/// <summary>
	/// Seconds left for the limit-lock blink sprite, which is shown while this is 0 or more.
	/// </summary>
	private float EnergyBarLimitLockBlinkSpriteEnabledTimer;

	public UISprite CurrentActionSprite;
	public UISprite HeartSprite;
	public UnityEngine.Animation HeartSpriteAnimation;
	public UnityEngine.AnimationClip HeartSpriteAnimationClipNormal;
	public UnityEngine.AnimationClip HeartSpriteAnimationClipRecovery;

	public UnityEngine.GameObject AdditinalInfoParent;
	public UILabel SpeedLabel;
	public UILabel SpeedSuffixLabel;
	public UILabel RankLabel;
	public UILabel SpecialisationLabel;
	public UILabel NameLabel;
	public UISprite GlowOpened;
	public UISprite GlowClosed;
	public UnityEngine.BoxCollider CyclistBoxCollider;

	private void Start() {
		this.HeartSpriteAnimationClipNormal = this.HeartSpriteAnimation.GetClip("HeartPumping");
		this.HeartSpriteAnimationClipRecovery = this.HeartSpriteAnimation.GetClip("HeartRecovery");
		this.SetCyclistData();
	}

	private void Update() {
		if (!this.Loaded) {
			this.SetCyclistData();
		}

		if (this.CyclistData != null) {
			this.UpdateBoxData();
		}
	}

	private void UpdateBoxData() {
		Cyclist cyclist = GameplayController.Instance.GetCyclistById(this.CyclistData.CyclistId);

		// The bar fills at 5000 per second while EndTime minus StartTime is below 2.5, and at 800
		// otherwise.
		float energyFillSpeed = GameplayController.Instance.EndTime - GameplayController.Instance.StartTime < 2.5f ? ENERGY_FILL_SPEED_AT_ETAPE_START : ENERGY_FILL_SPEED;
		// Rises are capped per frame but drops are not. With speed 800 and deltaTime 0.02 the cap
		// is 16, so a gap of 100 adds 16, while a negative gap is applied whole and the bar drops
		// at once.
		float energyToAdd = UnityEngine.Mathf.Min(energyFillSpeed * UnityEngine.Time.deltaTime, cyclist.VirtualEnergy - this.Energy);
		// Filling means the cap was reached, so the bar is still catching up, or the gel-eating
		// timer is at 4.5 or more.
		bool energyFilling = energyToAdd >= energyFillSpeed * UnityEngine.Time.deltaTime ||
				cyclist.ConsumableGelEatingTimer >= 4.5f;
		this.Energy += energyToAdd;

		this.EnergyBarSprite.fillAmount = this.Energy / 10000f;
		// If a fill has just stopped (animator still on, filling now off) and the bar is within
		// 500 of the stage limit lock or above it, the lock blinks for 5 seconds.
		if (this.EnergyBarFillingAnimator.enabled &&
				!energyFilling &&
				this.Energy + 500f > cyclist.CurrentStageEnergyLimitLock) {
			this.EnergyBarLimitLockBlinkSpriteEnabledTimer = 5f;
		}
		this.EnergyBarLimitLockBlinkSpriteEnabledTimer -= UnityEngine.Time.deltaTime;
		this.EnergyBarLimitLockBlinkSprite.gameObject.SetActive(this.EnergyBarLimitLockBlinkSpriteEnabledTimer >= 0f);

		// A finished cyclist's bar never animates. Otherwise the animator is switched on here as
		// soon as filling starts, and turning it off is left to the once-per-second block and
		// SetEnergyBarFull.
		if (cyclist.Finished) {
			this.EnergyBarFillingAnimator.enabled = false;
		} else if (energyFilling && !this.EnergyBarFillingAnimator.enabled) {
			this.EnergyBarFillingAnimator.enabled = true;
		}

		this.UpdateTimer -= UnityEngine.Time.deltaTime;
		if (this.UpdateTimer <= 0f) {
			this.UpdateTimer = UPDATE_TIME;

			if (!cyclist.Finished) {
				// The "00." format gives a whole number with at least two digits, so 7.6 shows as
				// 08.
				this.SpeedLabel.text = GameplayController.Instance.Map.SceneVelocityInKmOrMiles(cyclist.Velocity.magnitude).ToString("00.");
				// Rank is the cyclist's index in GameplayController.Cyclists plus one, so a
				// cyclist missing from the list shows 0.
				this.RankLabel.text = (GameplayController.Instance.Cyclists.FindIndex(
                        c => c.data.CyclistId == this.CyclistData.CyclistId) + 1).ToString();

				if (cyclist.State != null) {
					// Actions not listed here keep the previous icon.
					switch (cyclist.State.Action) {
						case CyclistActionType.SPRINT:
							this.CurrentActionSprite.spriteName = "sprint";
							break;
  					case CyclistActionType.TEAM_ATTACK:
  					case CyclistActionType.TEAM_ATTACK_SUPPORT:
   						this.CurrentActionSprite.spriteName = "team_attack";
						   break;
						case CyclistActionType.ATTACK:
							this.CurrentActionSprite.spriteName = "attack";
							break;
						case CyclistActionType.SLOW_PACE:
							this.CurrentActionSprite.spriteName = "slow_pace";
							break;
						case CyclistActionType.RIDE_ALONG:
							this.CurrentActionSprite.spriteName = "ride_along";
							break;
						case CyclistActionType.FAST_PACE:
							this.CurrentActionSprite.spriteName = "fast_pace";
							break;
					}

				}

				float heartRate = cyclist.Heartbeat;
				float animationSpeed = 1f;

				// Heart colour and pulse speed rise in bands. For example, a heartbeat of 130
				// falls in the under-160 band, giving red at speed 2.
				if (heartRate < 80f) {
					this.HeartSprite.spriteName = "heart_green";
					animationSpeed = 0.5f;
				} else if (heartRate < 100f) {
					this.HeartSprite.spriteName = "heart_yellow";
					animationSpeed = 1f;
				} else if (heartRate < 120f) {
					this.HeartSprite.spriteName = "heart_orange";
					animationSpeed = 1.5f;
				} else if (heartRate < 160f) {
					this.HeartSprite.spriteName = "heart_red";
					animationSpeed = 2f;
				} else if (heartRate < 180f) {
					this.HeartSprite.spriteName = "heart_pink";
					animationSpeed = 2.5f;
				} else {
					this.HeartSprite.spriteName = "heart_purple";
					animationSpeed = 3f;
				}

				// Each animation state gets the band speed plus a random offset in -0.1 to 0.1,
				// drawn again on every refresh.
				foreach (UnityEngine.AnimationState state in this.HeartSprite.GetComponent<UnityEngine.Animation>()) {
					state.speed = animationSpeed + UnityEngine.Random.Range(-0.1f, 0.1f);
				}

				// The fill animator is switched off and the bar reset to white only here, once a
				// second, so a finished fill keeps animating until the next refresh.
				if (!energyFilling && this.EnergyBarFillingAnimator.enabled) {
					this.EnergyBarFillingAnimator.enabled = false;
					this.EnergyBarSprite.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
				}

				// While the water-bottle timer runs, the recovery clip plays; otherwise the
				// pumping clip plays. Both checks compare the clip names with the Animation
				// component's name.
				if (GameplayController.Instance.GetCyclistById(this.CyclistData.CyclistId).WaterBottleDrinkingTimer > 0f &&
						!this.HeartSpriteAnimation.name.Equals(this.HeartSpriteAnimationClipRecovery.name)) {
					this.HeartSpriteAnimation.Play(this.HeartSpriteAnimationClipRecovery.name);

				} else if (!this.HeartSpriteAnimation.name.Equals(this.HeartSpriteAnimationClipNormal.name)) {
					this.HeartSpriteAnimation.Play(this.HeartSpriteAnimationClipNormal.name);
				}
				// The heart colour is forced to white unless that name matches the recovery clip.
				this.HeartSprite.color = this.HeartSpriteAnimation.name.Equals(this.HeartSpriteAnimationClipRecovery.name) ? this.HeartSprite.color : new UnityEngine.Color(1f, 1f, 1f, 1f);


				// In tutorials, the returns below decide whether the heart keeps pulsing. It keeps
				// pulsing for slot 0 in Tutorial2 steps SHOW_COOLDOWN_METTER to SHOW_CROWD_BOOST,
				// for slot 1 from ANIMATIONS_AND_HARDER_ACTIONS on, for any box in Tutorial3 from
				// METER_QTE_ANIMATION on, and in Tutorial4 at 120 or more. In every other tutorial
				// case it is stopped.
				if (GameplayController.Instance.IsTutorial) {
					if (GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2 != null &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2).Step >= GameplayControllerHandlerTutorial2.Tutorial2Steps.SHOW_COOLDOWN_METTER &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2).Step <= GameplayControllerHandlerTutorial2.Tutorial2Steps.SHOW_CROWD_BOOST &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2).Step != GameplayControllerHandlerTutorial2.Tutorial2Steps.NONE &&
							this.BoxSlot == 0) {

						return;
					}

					if (GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2 != null &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2).Step >= GameplayControllerHandlerTutorial2.Tutorial2Steps.ANIMATIONS_AND_HARDER_ACTIONS &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial2).Step != GameplayControllerHandlerTutorial2.Tutorial2Steps.NONE &&
							this.BoxSlot == 1) {

						return;
					}

					if (GameplayController.Instance.IsTutorial &&
							GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial3 != null &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial3).Step >= GameplayControllerHandlerTutorial3.Tutorial3Steps.METER_QTE_ANIMATION &&
							(GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial3).Step != GameplayControllerHandlerTutorial3.Tutorial3Steps.NONE) {

						return;
					}

					if (GameplayController.Instance.IsTutorial &&
							GameplayController.Instance.GetAdaptee() as GameplayControllerHandlerTutorial4 != null) {
						if (heartRate < 120f) {
							this.HeartSpriteAnimation.Stop();
							this.HeartSprite.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
							return;
						} else {
							return;
						}
					}

					this.HeartSpriteAnimation.Stop();
					this.HeartSprite.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					return;
				}

				// Outside tutorials the heart only pulses at 120 or more. Below that, the
				// animation stops and the scale is set back to 1.
				if (heartRate < 120f) {
					this.HeartSpriteAnimation.Stop();
					this.HeartSprite.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					return;
				}

				return;
			}

			// Reached only for a finished cyclist, since every unfinished path returns above. The
			// heart is hidden and the bar colour reset.
			this.HeartSprite.gameObject.SetActive(false);
			this.EnergyBarSprite.color = new UnityEngine.Color(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// The body runs once, and only after CyclistData has been assigned. The box registers itself
	/// on the Cyclist as CyclistBoxUI.
	/// </summary>
	private void SetCyclistData() {
		if (!this.Loaded && this.CyclistData != null) {
			this.Loaded = true;
			this.gameObject.transform.localScale = new UnityEngine.Vector3(2.2f, 2.2f, 1f);

			Cyclist cyclist = GameplayController.Instance.GetCyclistById(this.CyclistData.CyclistId);

			cyclist.CyclistBoxUI = this;
			this.NameLabel.text = this.CyclistData.FullName;
			this.SpeedSuffixLabel.text = Localization.Localize("ID_SPEED_SUFFIX").ToUpper();
			this.SpeedLabel.text = string.Empty;
			this.RankLabel.text = string.Empty;

			switch (this.CyclistData.Type) {
				case CyclistType.SPRINTER:
					this.Icon.spriteName = "icon_sprinter";
					this.SpecialisationLabel.text = Localization.Localize("ID_SPRINTER");
					break;
			case CyclistType.CLIMBER:
				this.Icon.spriteName = "icon_climber";
				this.SpecialisationLabel.text = Localization.Localize("ID_CLIMBER");
				break;
			case CyclistType.ROULEUR:
				this.Icon.spriteName = "icon_wheeler";
				this.SpecialisationLabel.text = Localization.Localize("ID_ROULEUR");
				break;
			case CyclistType.BAROUDEUR:
				this.Icon.spriteName = "icon_adventurer";
				this.SpecialisationLabel.text = Localization.Localize("ID_BAROUDEUR");
				break;
			}

			// The slot is 0 in time trials and otherwise the cyclist's position in the player's
			// team list. It indexes the five-entry position arrays, so it must stay within 0 to 4.
			this.BoxSlot = GameplayController.Instance.IsTimeTrial ? 0 : Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList.IndexOf(this.CyclistData);
			this.CyclistBoxCollider.center = this.CyclistData.IsLeader ? CyclistBoxColliderOpenedCenter : CyclistBoxColliderClosedCenter;
			this.CyclistBoxCollider.size = this.CyclistData.IsLeader ? CyclistBoxColliderOpenedSize : CyclistBoxColliderClosedSize;
			this.AdditinalInfoParent.SetActive(this.CyclistData.IsLeader);
			// The leader's box starts opened and selected.
			this.Selected = this.CyclistData.IsLeader;

			this.LeaderStarOpenBoxPosition.gameObject.SetActive(this.CyclistData.IsLeader);
			this.LeaderStarCloseBoxPosition.gameObject.SetActive(false);

			// Places the box as if slot 0 were selected, so every other slot starts at its DOWN
			// position.
			this.PositionBox(0);

			// The lock sprites cover the part above the stage limit, so a limit of 7000 gives a
			// fill of 0.3.
			this.EnergyBarLimitLockBlinkSprite.fillAmount =
					this.EnergyBarLimitLockSprite.fillAmount =
  				1f - cyclist.CurrentStageEnergyLimitLock / 10000f;

			this.HeartSprite.GetComponent<UnityEngine.Animation>().wrapMode = UnityEngine.WrapMode.Loop;
		}
	}

	/// <summary>
	/// Boxes with a higher slot than the selected one take the DOWN position.
	/// </summary>
	public void PositionBox(int selectedBoxSlot) {
		this.PositionBox(this.BoxSlot > selectedBoxSlot);
	}

	/// <summary>
	/// True picks DOWN_BOX_POSITIONS and false picks UP_BOX_POSITIONS for this box's slot. The move
	/// is tweened over 0.3 seconds.
	/// </summary>
	public void PositionBox(bool isSelected) {
		UnityEngine.Vector3 position = new UnityEngine.Vector3(0f, isSelected ? DOWN_BOX_POSITIONS[this.BoxSlot] : UP_BOX_POSITIONS[this.BoxSlot], 0f);
		TweenPosition.Begin(this.gameObject, 0.3f, position);
	}

	/// <summary>
	/// Selecting first moves this box, then has GameplayUI close the other boxes and reposition
	/// them around this slot.
	/// </summary>
	public void Select(bool toBeSelected = true) {
		if (toBeSelected) {
			this.PositionBox(true);

			GameplayUI.Instance.DeselectCyclistsBoxes(this.BoxSlot);
			GameplayUI.Instance.UpdateCyclistBoxesPositions(this.BoxSlot);
		}

		// Selected is read before it is updated below, so the action wheel opens only when an
		// already selected box is selected again. It stays closed for a finished cyclist or while
		// the game is paused.
		if (GameplayUI.Instance.ActionWheelUI != null) {
			if (toBeSelected &&
					this.Selected &&
					!GameplayController.Instance.GetCyclistById(this.CyclistData.CyclistId).Finished &&
					!GameplayController.Instance.IsPaused()) {

				GameplayUI.Instance.ActionWheelUI.Show(true);
			}
		}

		this.Selected = toBeSelected;
		this.AdditinalInfoParent.SetActive(toBeSelected);

		this.CyclistBoxCollider.center = toBeSelected ? CyclistBoxColliderOpenedCenter : CyclistBoxColliderClosedCenter;
		this.CyclistBoxCollider.size = toBeSelected ? CyclistBoxColliderOpenedSize : CyclistBoxColliderClosedSize;

		if (toBeSelected) {
			// Selecting also makes the camera follow this cyclist, with its offsets reset.
			GameplayController.Instance.GameCamera.SetCameraFollowedCyclist(GameplayController.Instance.GetCyclistById(this.CyclistData.CyclistId), true);
			GameplayController.Instance.GameCamera.ResetOffsets();
		}

		// Refreshes the box immediately instead of waiting for the next Update.
		this.UpdateBoxData();

		// Only the leader shows a star, on the open or closed spot to match the box state.
		this.LeaderStarOpenBoxPosition.gameObject.SetActive(this.CyclistData.IsLeader && toBeSelected);
		this.LeaderStarCloseBoxPosition.gameObject.SetActive(this.CyclistData.IsLeader && !toBeSelected);
	}

	public void Clicked() {
		GameplayUI.Instance.CyclistBoxClicked(this);
	}

	/// <summary>
	/// Shows the bar full and stops the fill animation. Because UpdateBoxData applies drops without
	/// a cap, the next frame shows VirtualEnergy at once if it is below 10000.
	/// </summary>
	public void SetEnergyBarFull() {
		this.Energy = 10000f;
		this.EnergyBarFillingAnimator.enabled = false;
	}
}
