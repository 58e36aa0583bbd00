/*
 * Simulates one rider in a race: physics, lane choice, terrain-driven animation, energy and
 * heartbeat, gate crossings, consumables and trail visuals, all advanced from UpdateCyclist rather
 * than from Unity's Update. Each UpdateCyclist call resolves the current map tile, then moves the
 * rider with cached physics, picks a lane, runs the state, handles gates, ticks consumables, fades
 * the trail, picks an animation and charges energy. Per-tile work uses separate "previous tile"
 * counters, so it runs once for every tile crossed, even after a burst of fast updates. The data
 * property must be set before Start or Reset runs, and LoadPhysicsCache must run before the first
 * physics step. StageFinished writes the stage's virtual energy, time and points back into data.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Cyclist : MonoBehaviour, AIRival {

	/// <summary>
	/// Serves as the trail's full alpha and as the fade threshold: once TrailShowTimer drops to
	/// 0.75 the timer value itself becomes the alpha, reaching 0 when the timer does.
	/// </summary>
	const float TrailAlpha = 0.75f;

	/// <summary>
	/// Drinking and eating timers start from these; the cooldowns start at 90 when an item is used,
	/// and when one runs out the matching count is set back to 1.
	/// </summary>
	const float WATER_TIME = 5f;
	const float GEL_TIME = 5f;
	const float WATER_COOLDOWN = 90f;
	const float GEL_COOLDOWN = 90f;

	//Parametry wygladu i animacji
	public Team       Team;
	/// <summary>
	/// Needed for group acceleration in RIDE_ALONG, lane bookkeeping and the energy group bonus.
	/// </summary>
	public Group      Group; //aktualna grupa, w ktorej sie znajduje

	/// <summary>
	/// Written through the data property, whose setter also seeds the virtual energy, points and
	/// time.
	/// </summary>
	private CyclistData _data;

	/// <summary>
	/// Kept within 60..200 by UpdateEnergyAndHeartbeat; Reset sets it to 60 and DrinkWater lowers
	/// it by 50, never below 60.
	/// </summary>
	public float Heartbeat;

	/// <summary>
	/// While true, PlayGateSounds does nothing; UpdateCyclist counts summitSoundTimer down with
	/// unscaled time and clears the flag after 3 seconds.
	/// </summary>
	private bool isSummitSoundPlaying = false;
	private float summitSoundTimer = 3f;

	//wirtualne parametry uzywane podczas wyscigu
	public float VirtualEnergy {
		get { return _virtualEnergy; }
		set {
			// Caps only from above, at CurrentStageEnergyLimitLock, which reads data outside the
			// tutorial, so data must be set first. Example: data.Energy 3000 gives a lock of 5000,
			// and assigning 7000 stores 5000. The lower bound of 0 is applied in
			// UpdateEnergyAndHeartbeat.
			_virtualEnergy = Mathf.Min(value, CurrentStageEnergyLimitLock);
		}
	}
	private float _virtualEnergy;
	/// <summary>
	/// The Virtual* values hold the running stage results; StageFinished copies energy, total time,
	/// green and polka points back into data.
	/// </summary>
	public float VirtualTotalTime;
	public int   VirtualGreenPoints;
	public int   VirtualPolkaPoints;
	public int   VirtualYellowPosition;
	public int   VirtualPolkaPosition;
	public int   VirtualGreenPosition;
	public int   VirtualWhitePosition = -1;
	public bool  HadYellowJersey;
	public bool  HadGreenJersey;
	public bool  HadPolkaJersey;
	public bool  HadWhiteJersey;
	/// <summary>
	/// Set on the first restock gate so the restock happens once; Reset does not clear it.
	/// </summary>
	public bool  PassedRestockZone;


	//obiekty wizualne
	public CyclistBox         CyclistBoxUI;
	public GameObject         NameLabelsParent;
	public TextMesh           NameLabel;
	public TextMesh           NameLabelShadow;
	public GameObject         SelectionIndicator;
	public GameObject         ImgOutline;
	public tk2dSprite         Shadow;
	public CyclistAnimationMain   AnimationMain;
	public CyclistAnimationJersey AnimationJersey;
	/// <summary>
	/// These two hold the smoothed terrain type used only to choose animations; physics uses
	/// CurrentRoadType instead.
	/// </summary>
	private MapRoadType        PreviousTileType;
	private MapRoadType        CurrentTileType;
	public Shader             shader;
	public tk2dSprite         Trail;
	/// <summary>
	/// Seconds left before the trail fades out; ChangeTrailColor sets float.MaxValue for offensive
	/// actions so that trail never fades.
	/// </summary>
	private float             TrailShowTimer;

	//efekty
	public CyclistPointsAquiredAnimation cyclistPointsAquiredAnimation;

	//aktualny stan kolarza
	private CyclistState _state;

	//parametry aktualnego stanu
	public CyclistState State {
		get { return this._state; }
		set {
			// The old state is exited before the new one is checked, and an impossible requested
			// state is dropped.
			if (this._state != null) {
				this._state.OnExitState();
			}
			if (value != null && !value.IsStatePossible(this)) {
				value = null;
			}
			// Fallback order: the requested state, then a fast pace, then the default state, then
			// the always-possible state.
			CyclistState newState = value ?? CyclistState.GetFastPaceIfPossible(this) ?? CyclistState.GetDefaultState(this) ?? CyclistState.GetAlwaysPossibleState(this);
			// The old state has already had OnExitState called above, so it is entered again when
			// it is the new state too; when this check fails no state is entered.
			if (newState.IsStatePossible(this)) {
				this._state = newState;
				this._state.OnEnterState(this);

				// Runs after _state is assigned because ChangeTrailColor reads State.Action.
				this.ChangeTrailColor();
			}
		}
	}

	//parametry istotne dla fizyki
	private float UpdatePhysicsTimer;
	/// <summary>
	/// Recomputed at most every 0.3 s in UpdatePhysics and kept between recomputations, so fast
	/// updates reuse the last value.
	/// </summary>
	public  Vector2 Acceleration;
	/// <summary>
	/// Only x is used; UpdatePhysics keeps it within 7.5..50 and sets y to 0.
	/// </summary>
	public  Vector2 Velocity;
	/// <summary>
	/// A smoothed, slope-adjusted velocity; this, not Velocity, moves the position.
	/// </summary>
	public  Vector2 VelocitySlopesInfluence;
	public  int RoadLane {
		get { return _roadLane; }
		// Values of 16 or more become 15; negative values pass through unchanged. The public
		// _roadLane field bypasses this clamp.
		set { if (value >= 16) {
				_roadLane = 15;
			} else {
				_roadLane = value;
			}
		}
	}
	public int _roadLane;
	public int PreviousRoadLane;

	/// <summary>
	/// Counts down from 2 after each lane choice. The Position setter divides it by 2 to blend
	/// between the previous and current lane offsets, so 2 means fully in the old lane and 0 fully
	/// in the new one.
	/// </summary>
	private float RoadLaneChangeTimer;
	/// <summary>
	/// While positive, CalculateAcceleration scales acceleration by 0.3.
	/// </summary>
	private float RoadLaneSlowDownTimer;


	//parametry animacji
	private int PreviousTileForAnimation;
	/// <summary>
	/// Compared against the chosen animation so the same clip is not restarted on every tile.
	/// </summary>
	private string CurrentAnimation = "common_biker";
	/// <summary>
	/// Set from velocity in UpdateAnimation; PauseAnimation restores it on resume.
	/// </summary>
	public int AnimationFramerate = 10;

	//parametry istotne dla energii
	private int   PreviousTileForEnergyAndHeartbeat;

	//parametry bramkowe
	private int  PreviousTileForGates;

	//parametry aktualnego kafelka
	private int             CurrentTile;
	/// <summary>
	/// Both road types are refreshed only when CurrentTile changes.
	/// </summary>
	private MapRoadType     CurrentRoadType;
	private MapRoadType     CurrentAverageRoadType;

	//parametry specjalnego stanu kolarza
	public int[]     BlockedRoadLanes = new int[16];
	public int[]     NotMovableOntoRoadLanes = new int[16];
	public bool      Finished;
	/// <summary>
	/// During team attack or support, each count adds 10% to the energy cost of a tile; a count of
	/// 3 gives ×1.3.
	/// </summary>
	public int       TeamAttackCounter = 0;

	//flagi uzywane przy szybkich liczeniach czasow wyscigu
	public float TimeAccumulator;
	/// <summary>
	/// With TimeAccumulator, this lets accumulated time carry over only across consecutive fast
	/// updates.
	/// </summary>
	protected bool FlagLastUpdateWasFast;

	//flaga stanu obiektu, czy zostal on zainicjalizowany czy nie
	protected bool Initialized;

	//zmiana pozycji w szyku, jest uzywane przy zmianie grupy
	public int GroupIndex;



	//ustawienia bota/kolarza slizgajacego sie
	public bool IsFake;
	/// <summary>
	/// When IsFake is set, the Position getter returns (FakePosX, 0) instead of the transform; the
	/// setter writes only the transform.
	/// </summary>
	public float FakePosX;

	/// <summary>
	/// Fractions from 0 to at most 0.15 (heartbeat 0.1), computed once in
	/// CalculateEnergyAndHeartbeatParameters from the bike stats.
	/// </summary>
	private float ParamEnergyBikeInfluence;
	private float ParamHeartbeatBikeInfluence;
	private float ParamSpeedBikeInfluence;

	//zdobyte w aktualnych tylko trasach punkty
	protected int aquiredGreenPoints;
	protected int aquiredPolkaPoints;

    //Buffors
	public int   WaterBottleCount = 1;
    /// <summary>
    /// Counts are 0 or 1 here; a timer value of -1 means inactive.
    /// </summary>
    public int   ConsumableGelCount = 1;
    public float WaterBottleDrinkingTimer = -1;
    public float ConsumableGelEatingTimer = -1;
    public float WaterBottleRequestCooldownTimer = -1;
    public float ConsumableGelRequestCooldownTimer = -1;

    //Lista mozliwych akcji kolarza
    public CyclistAction[] PossibleActions = new CyclistAction[System.Enum.GetValues(typeof(CyclistActionType)).Length + 1];


	/// <summary>
	/// [predkosc + predkosc -> wspolczynnik oporu powietrza]
	/// </summary>
	private static float[] PhysicsAirFrictionCache = null;
	/// <summary>
	/// [predkosc + predkosc][typ drogi]
	/// </summary>
	private static Vector2[][] PhysicsTiltCache;

	//samplowanie dla optymalizacji fizyki (liczenie co kilka update)
	private bool RefreshTiltOnPositionSet = Random.Range(0, 2) == 0;

	/// <summary>
	/// Starts at -1 so the first update always differs from CurrentTile and loads the road types.
	/// </summary>
	private int PreviousTile = -1;


	/// <summary>
	/// Child objects are looked up first because Reset assigns State, and ChangeTrailColor then
	/// reads ImgOutline and Trail. data must already be set, since the labels, camera check,
	/// CreateShader and Reset all read it.
	/// </summary>
	protected virtual void Start() {
		this.NameLabelsParent = this.gameObject.transform.FindChild("NameLabel").gameObject;
		this.NameLabel = this.NameLabelsParent.transform.FindChild("TextMesh").GetComponent<TextMesh>();
		this.NameLabelShadow = this.NameLabelsParent.transform.FindChild("ShadowTextMesh").GetComponent<TextMesh>();
		string shortName = this.data.ShortName;
		this.NameLabel.text = shortName;
		this.NameLabelShadow.text = shortName;
		this.NameLabel.color = this is CyclistPlayer ? new Color(1, 195/255f, 0, 1) : new Color(1, 102/255f, 0, 1);//prosty hack
		this.NameLabelsParent.SetActive(this is CyclistPlayer);
		this.ImgOutline = this.gameObject.transform.FindChild("Animation").FindChild("Outline").gameObject;
		// On performance-optimized devices the outline animates from a random frame 0..3 so riders
		// are not in sync; otherwise it is hidden. While the outline is active, ChangeTrailColor
		// makes no changes.
		if (DeviceHelper.ShouldOptimizePerformance()) {
			this.ImgOutline.GetComponent<tk2dSpriteAnimator>().Play();
			this.ImgOutline.GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(0, 4));
		} else {
			this.ImgOutline.SetActive(false);
		}
		this.SelectionIndicator = this.gameObject.transform.FindChild("SelectionIndicator").gameObject;
		this.SelectionIndicator.transform.FindChild("Sprite").GetComponent<Animation>().wrapMode = WrapMode.Loop;
		this.SelectionIndicator.SetActive(false);
		// Compares by CyclistId, so a new instance with the same id takes over the camera; the
		// followed cyclist must already have data.
		if (GameplayController.Instance.GameCamera.CameraFollowedCyclist.data.CyclistId == this.data.CyclistId) {
			GameplayController.Instance.GameCamera.SetCameraFollowedCyclist(this, true);
		}

		this.AnimationMain  = this.gameObject.transform.FindChild("Animation").FindChild("Main").GetComponent<CyclistAnimationMain>();
		this.AnimationJersey  = this.gameObject.transform.FindChild("Animation").FindChild("Jersey").GetComponent<CyclistAnimationJersey>();
		// Needs AnimationJersey, found on the line above, and reads the jersey flags from data.
		CreateShader();
		this.PlayAnimation(GameplayController.Instance.IsTimeTrial ? "special_biker" : "common_biker");

		this.Trail  = this.gameObject.transform.FindChild("Trail").FindChild("Sprite").GetComponent<tk2dSprite>();
		this.Shadow = this.gameObject.transform.FindChild("Shadow").FindChild("Sprite").GetComponent<tk2dSprite>();

		// Called before the bike parameters are computed, so the first State assignment in Reset
		// happens with those parameters still at zero.
		this.Reset();
		//po inicjalizacji parametrow gracza
		this.CalculateEnergyAndHeartbeatParameters();

		this.cyclistPointsAquiredAnimation = this.gameObject.transform.FindChild("PointsAquiredAnimation").GetComponent<CyclistPointsAquiredAnimation>();

		this.Initialized = true;
	}

	/// <summary>
	/// Assigning null leaves the virtual fields as they were; otherwise energy goes through the
	/// VirtualEnergy cap.
	/// </summary>
	public CyclistData data {
			get {
				return this._data;
			}
			set {
				this._data = value;
                if (this._data != null)
                {
					VirtualEnergy = value.Energy;
                    VirtualGreenPoints = value.GreenPoints;
                    VirtualPolkaPoints = value.PolkaPoints;
					VirtualTotalTime = value.TotalTime;
                }
			}
		}

	public float CurrentStageEnergyLimitLock {
		get {
			if (GameplayController.Instance.IsTutorial) {
				return 10000;
			} else {
				// Example: data.Energy 3200 gives 5000, and 8000 gives 8000.
				return Mathf.Max(this.data.Energy, 5000);
			}
		}
	}

	/// <summary>
	/// Only moves finished riders, at 5 units per second times the fast-forward speed; movement
	/// during the race happens in UpdateCyclist.
	/// </summary>
	public virtual void Update() {
		if (this.Finished) {
			this.Position = new Vector2(this.Position.x + 5f * Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed(), this.Position.y);
		}
	}

	public virtual void LateUpdate() {
		
	}

	public virtual void UpdateCyclist(bool fastUpdating) {
		if (!this.Initialized) {
			return;
		}

		// The accumulator is cleared when a fast run starts and on every normal update, so it only
		// grows across consecutive fast updates.
		if (fastUpdating && !this.FlagLastUpdateWasFast) {
			this.TimeAccumulator = 0f;
		} else if (!fastUpdating) {
			this.TimeAccumulator = 0f; //if we're not updating to fastly, simply reset accumulator (without this, when we would stop moving to fast, cyclists would make a few really fast steps)
		}
		this.FlagLastUpdateWasFast = fastUpdating;
		this.TimeAccumulator += Time.deltaTime;

		if (!GameplayController.Instance.IsPaused() && !this.Finished) {
			// Animations advance only while the main sprite is visible; the jersey layer follows
			// the main renderer's visibility.
			if (this.AnimationMain != null && this.AnimationMain.renderer != null && this.AnimationJersey != null && this.AnimationJersey.renderer != null) {
				this.AnimationMain.shouldUpdate = this.AnimationMain.renderer.isVisible;
				this.AnimationJersey.shouldUpdate = this.AnimationMain.renderer.isVisible;
			}

			// The tile is taken from the position before this frame's physics step, so tiles
			// crossed now are counted by the tile loops on the next call.
			this.CurrentTile = GameplayController.Instance.Map.GetRoadTile(this.Position.x); //zapamietany aktualny kafelek
			if (this.PreviousTile != this.CurrentTile) {
				this.PreviousTile = this.CurrentTile;
				this.CurrentRoadType = GameplayController.Instance.Map.GetRoadType(this.CurrentTile);
				this.CurrentAverageRoadType = GameplayController.Instance.Map.GetAverageRoadType(this.CurrentTile);
			}

			// Physics runs before lanes and state so the later steps see the new position; gates
			// are skipped in fast mode and handled on the next normal update through
			// PreviousTileForGates.
			this.UpdatePhysics(fastUpdating);
			this.UpdateLanePosition(fastUpdating);
			this.UpdateState(fastUpdating);
			if (!fastUpdating) {
				this.UpdateGates();
			}

            this.UpdateConsumableGelAndWater(fastUpdating);

			this.UpdateTrail(fastUpdating);
			this.UpdateAnimation(fastUpdating);
			this.UpdateEnergyAndHeartbeat(fastUpdating);

			//play summit sounds
			if (isSummitSoundPlaying) {
				// Uses unscaled Time.deltaTime, so fast-forwarding does not shorten the 3-second
				// sound lock.
				summitSoundTimer -= Time.deltaTime;
				if (summitSoundTimer <= 0) {
					summitSoundTimer = 3f;
					isSummitSoundPlaying = false;
				}
			}

		}
	}

	private void UpdatePhysics(bool fastUpdating) {
        // The fast-forward-scaled delta drives the acceleration timer and the position change; the
        // velocity changes below use raw Time.deltaTime.
        float deltaTime = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

		this.UpdatePhysicsTimer -= deltaTime;
		// In fast mode the acceleration is not recomputed, and the last value keeps being applied.
		if (this.UpdatePhysicsTimer <= 0f && !fastUpdating) {
			Acceleration = CalculateAcceleration();
			this.UpdatePhysicsTimer = 0.3f;
		}
		//calculating velocity
		Velocity += Acceleration * Time.deltaTime;

		Velocity = new Vector2((Velocity.x < 7.5f ? 7.5f : (Velocity.x > 50f ? 50f : Velocity.x)), 0);
		//air friction
		float airFriction = PhysicsAirFrictionCache[(int)(Velocity.x + Velocity.x)];
		//time trial skill influence
		if (GameplayController.Instance.IsTimeTrial) {
			// The friction is multiplied by 1 − 1.4 × (ratio − 0.5): a skill ratio of 1 gives
			// ×0.3, 0.5 leaves it unchanged and 0 gives ×1.7.
			airFriction -= airFriction * 0.7f * (this.data.TimeTrialSkill() / CyclistData.TimeTrialMaxSkill() - 0.5f) * 2;
		}
		// Drag is proportional to speed times friction: at 20 with friction 0.24, about 4.8 per
		// second is lost before the re-clamp.
		Velocity -= new Vector2(Velocity.x * airFriction * Time.deltaTime, 0);
		Velocity = new Vector2((Velocity.x < 7.5f ? 7.5f : (Velocity.x > 50f ? 50f : Velocity.x)), 0);

		//tilt impact
		Vector2 impactVector = PhysicsTiltCache[(int)(Velocity.x + Velocity.x)][(int)this.CurrentRoadType];
		float tiltRotation = this.gameObject.transform.localEulerAngles.z;

		// For a z rotation above 180 the target is 2v minus the cached x, which is faster than v;
		// otherwise it is the cached x itself. Example: v 20 on a 10° slope has a cached x of
		// about 18.8, giving about 21.2 or 18.8.
		Vector2 slopeVelocity = (tiltRotation < 0f || tiltRotation > 180f ? Velocity + Velocity - impactVector : impactVector);
		VelocitySlopesInfluence = VelocitySlopesInfluence +
			(slopeVelocity - VelocitySlopesInfluence) * (slopeVelocity.x - VelocitySlopesInfluence.x < 0f? 0.8f : 0.4f); //smooth acceleration up and down

		//update position
		this.Position += new Vector2(this.VelocitySlopesInfluence.x / 2f * deltaTime, 0);
    }

	private void UpdateLanePosition(bool fastUpdating) {
        // Offensive riders keep their lane unless they are in a team attack or support state.
        if ((!this.IsOffensive()) || this.State is CyclistTeamAttackState || this.State is CyclistTeamAttackSupporterState) {
            // Offensive riders here, the team attackers, drain the timer 5 times faster, so their
            // lane blend also finishes faster.
            this.RoadLaneChangeTimer -= (this.IsOffensive() ? 5f : 1f) * Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
            this.RoadLaneSlowDownTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

			// Floored at 0 so the Position setter's blend never goes past the new lane.
			if (this.RoadLaneChangeTimer <= 0f) {
				this.RoadLaneChangeTimer = 0;
			}

			// In fast mode the timers still run, but no new lane is chosen.
			if (fastUpdating) { //faster simpler less precise update
				return;
			}

			if (this.RoadLaneChangeTimer <= 0f) {
				// The 2-second wait matches the Position setter's division by 2, so a lane change
				// is fully blended just as the next one is allowed.
				this.RoadLaneChangeTimer = 2f;

				Vector2 pos = MapHelpers.GetFreeTrackLane(this);

				this.PreviousRoadLane = this.RoadLane;
				// A negative x from GetFreeTrackLane means no lane was returned, so the rider
				// stays in the current one.
				this.RoadLane = pos.x < 0? PreviousRoadLane : (int)pos.x;

				if (this.RoadLane != this.PreviousRoadLane) {
					// The group is told only about real lane changes, with the old and new lane.
					this.Group.UpdateLanesForCyclist(this, PreviousRoadLane, RoadLane);
				}

				// A nonzero y slows a non-offensive rider for 0.3 s; offensive riders never get
				// this slowdown.
				RoadLaneSlowDownTimer = ((int)pos.y == 0 || this.IsOffensive()? 0f : 0.3f);
			}
		}
	}

	/// <summary>
	/// Aktualizacja stanu kolarza.
	/// </summary>
	protected virtual void UpdateState(bool fastUpdating) {
		if (this.State != null) {
			this.State.UpdateState();
		}
	}

	/// <summary>
	/// update animacji
	/// </summary>
	private void UpdateAnimation(bool fastUpdating) {
		// Skipped in fast mode; because PreviousTileForAnimation is not advanced, the next normal
		// update handles the tile change.
		if (fastUpdating) {
			return;
		}

		if (this.CurrentTile != this.PreviousTileForAnimation) {
			// Saved before deciding, so the final else branch keeps the old smoothed type.
			this.PreviousTileType = this.CurrentTileType;
			// Reads the tile behind and three tiles ahead to avoid flicker on short terrain
			// changes.
			MapRoadType previousTileType = GameplayController.Instance.Map.GetRoadType(CurrentTile - 1);
			MapRoadType currentTileType = GameplayController.Instance.Map.GetRoadType(CurrentTile);
			MapRoadType nextTileType = GameplayController.Instance.Map.GetRoadType(CurrentTile + 1);
			MapRoadType nextNextTileType = GameplayController.Instance.Map.GetRoadType(CurrentTile + 2);
			MapRoadType nextNextNextTileType = GameplayController.Instance.Map.GetRoadType(CurrentTile + 3);
			// Four equal tiles ahead make the change certain, so it is adopted.
			if (currentTileType == nextTileType && currentTileType == nextNextTileType && currentTileType == nextNextNextTileType) {
				this.CurrentTileType = currentTileType;
			} else if (currentTileType != previousTileType && currentTileType != nextTileType) {
				this.CurrentTileType = this.GetCurrentAverageRoadType();
			} else if (((this.CurrentAnimation == "acceleration_biker_02" ||this.CurrentAnimation == "fastest_biker") ||(this.CurrentAnimation == "acceleration_biker_02")) &&
				!MapBuilder.IsTileAscending(currentTileType) && !MapBuilder.IsTileAscending(nextTileType) && !MapBuilder.IsTileAscending(nextNextTileType) && !MapBuilder.IsTileAscending(nextNextNextTileType)) {
				//wyjscie z gory przy przyspieszaniu
				this.CurrentTileType = currentTileType;
			} else if (this.CurrentAnimation == "downhill_biker" &&!MapBuilder.IsTileDescending(currentTileType) && !MapBuilder.IsTileDescending(nextTileType) && !MapBuilder.IsTileDescending(nextNextTileType) && !MapBuilder.IsTileDescending(nextNextNextTileType)) {
				this.CurrentTileType = currentTileType;
			} else {
				this.CurrentTileType = this.PreviousTileType; //zaniechanie zmiany typu terenu bo pomimo ze taka zmiana tez by byla mozliwa to odbilo by sie to na jakosci animacji
			}

			string anim = "common_biker";
			float animationFpsEaser = 1f;

			// Priority: time trial, then a hard descent unless sprinting, then the finish pose,
			// then the action-based choice.
			if (GameplayController.Instance.IsTimeTrial) {
				anim = "special_biker";
			} else if (this.CurrentTileType == MapRoadType.HARD_DESC && this.State.Action != CyclistActionType.SPRINT) {
				anim = "downhill_biker";
			} else if(!GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.IsTutorial && this.CurrentTile > GameplayController.Instance.Map.LengthInTiles - 9 && 
				this.data.CyclistId == GameplayController.Instance.Cyclists[0].data.CyclistId && GameplayController.Instance.Cyclists[1].CurrentTile < CurrentTile - (GameplayController.Instance.Map.LengthInTiles - CurrentTile) / 3) {
				anim = "finish_pose_biker";
			} else {
				switch (this.State.Action) {
					case CyclistActionType.SLOW_PACE:
						// Slow pace plays its frames at 80% speed.
						animationFpsEaser = 0.8f;
						anim = this.IsTired()? "uphill_biker" : "common_biker";
						break;
				default:
					// Covers every action not listed below, including RIDE_ALONG.
					anim = this.CurrentTileType == MapRoadType.HARD_ASC? "acceleration_biker_02" : (this.IsTired()? "uphill_biker" : "common_biker");
					break;
					case CyclistActionType.FAST_PACE:
						anim = MapBuilder.IsTileAscending(this.CurrentTileType) ? "acceleration_biker_02" : (this.IsTired() ? "uphill_biker" : "faster_biker");
						break;
					case CyclistActionType.SPRINT:
						anim = MapBuilder.IsTileAscending(this.CurrentTileType) ? "acceleration_biker_02" : "acceleration_biker_01";
						break;
					case CyclistActionType.TEAM_ATTACK:
						anim = this.IsTired() ? "uphill_biker" : (MapBuilder.IsTileAscending(this.CurrentTileType) ? "acceleration_biker_02" : "fastest_biker");
						break;
					case CyclistActionType.TEAM_ATTACK_SUPPORT:
						anim = this.IsTired() ? "uphill_biker" : (MapBuilder.IsTileAscending(this.CurrentTileType) ? "fastest_biker" : "faster_biker");
						break;
					case CyclistActionType.ATTACK:
						anim = MapBuilder.IsTileAscending(this.CurrentTileType) ? "acceleration_biker_02" : "fastest_biker";
						break;
				}
			}

			// The clip restarts only when the choice changes.
			if (!anim.Equals(this.CurrentAnimation)) {
				this.CurrentAnimation = anim;
				this.PlayAnimation(this.CurrentAnimation);
			}

			//fps modified by current velocity
			this.AnimationFramerate =  (int)(this.Velocity.magnitude *  0.75f * animationFpsEaser *
                GameplayController.Instance.GetFastForwardingSpeed());
			this.AnimationMain.SetFrameRate(this.AnimationFramerate);
			this.AnimationJersey.SetFrameRate(this.AnimationFramerate);

			this.PreviousTileForAnimation = this.CurrentTile;
		}
	}

	private void CalculateEnergyAndHeartbeatParameters() {
		// The player uses the current bike stats and other riders use the basic ones; a maxed stat
		// gives 0.15, or 0.1 for heartbeat from the mean of the cardio and stamina ratios.
		this.ParamEnergyBikeInfluence = 0.15f * (this is CyclistPlayer ? Singleton<GameDataManager>.Instance.Bike.Cardio : Singleton<GameDataManager>.Instance.Bike.BasicBikeCardio) / Singleton<GameDataManager>.Instance.Bike.MAX_CARDIO;
		this.ParamHeartbeatBikeInfluence = 0.1f * ((this is CyclistPlayer ? Singleton<GameDataManager>.Instance.Bike.Cardio : Singleton<GameDataManager>.Instance.Bike.BasicBikeCardio) / Singleton<GameDataManager>.Instance.Bike.MAX_CARDIO
			+ (this is CyclistPlayer ? Singleton<GameDataManager>.Instance.Bike.Stamina : Singleton<GameDataManager>.Instance.Bike.BasicBikeStamina) / Singleton<GameDataManager>.Instance.Bike.MAX_STAMINA) / 2f;
		this.ParamSpeedBikeInfluence = 0.15f * (this is CyclistPlayer ? Singleton<GameDataManager>.Instance.Bike.Speed : Singleton<GameDataManager>.Instance.Bike.BasicBikeSpeed) / Singleton<GameDataManager>.Instance.Bike.MAX_SPEED;
	}

	private void UpdateEnergyAndHeartbeat(bool fastUpdating) {
		if (fastUpdating) {
			return;
		}

		// Charges each tile crossed since the last normal update and stays within the map. After a
		// fast run, all skipped tiles are charged at once with the current action and road type.
		for (int i = this.PreviousTileForEnergyAndHeartbeat; i >= 0 && i < this.CurrentTile && i < GameplayController.Instance.Map.LengthInTiles; i++) {
			// In a time trial, SPRINT costs apply whatever the state.
			CyclistActionData actionData = Singleton<GameDataManager>.Instance.ActionDataArray[GameplayController.Instance.IsTimeTrial? (int)CyclistActionType.SPRINT : (int)this.State.Action];
			float energyAmountToCharge = actionData.EnergyDefaultConsumption[(int)this.GetCurrentRoadType()];
			float heartbeatToCharge = actionData.HeartbeatDefaultChange[(int)this.GetCurrentRoadType()];

			float topEnergyAmountToCharge = energyAmountToCharge;
			float topHeartbeatToCharge = heartbeatToCharge;
			//bonus that depends on group type
			 topEnergyAmountToCharge *= topEnergyAmountToCharge < 0? 1 + actionData.GetGroupBonus(this.Group) : 1 - actionData.GetGroupBonus(this.Group);
			 topHeartbeatToCharge *= topHeartbeatToCharge < 0 ? 1 + actionData.GetGroupBonus(this.Group) : 1 - actionData.GetGroupBonus(this.Group);
			//jezeli gen jest specjalisten w podanym terenie to ma bonus, jak jest normalny to malutki malus, a jak jezdzi po absolutnie obcym terenie to wiekszy malus
			float terrainAndCyclistSkillSpecialityBonus = actionData.GetTerrainAndCyclistSpecialityBonus(this.GetCurrentAverageRoadType(), this.data.Type);
			// A bonus at or below −900 is skipped; CalculateAcceleration switches to SPRINT data
			// on the same threshold.
			if (terrainAndCyclistSkillSpecialityBonus > -900f) {
				// The sign factor makes a positive bonus lower a cost or deepen a gain, and a
				// negative bonus do the opposite.
				topEnergyAmountToCharge -= (energyAmountToCharge < 0? -1 : 1) * (energyAmountToCharge * terrainAndCyclistSkillSpecialityBonus);
				topHeartbeatToCharge -= (heartbeatToCharge < 0? -1 : 1) * (heartbeatToCharge * terrainAndCyclistSkillSpecialityBonus);
			}
			float cardio = this.data.GetCardioParamIngame(this);
			float stamina = this.data.GetStaminaParamIngame(this);
			// The cardio factor is cardio/25 − 0.2: cardio 5 changes nothing, 10 cuts cost by 20%
			// and 0 raises it by 20%.
			topEnergyAmountToCharge -= (energyAmountToCharge < 0 ? -1 : 1) * (energyAmountToCharge * (cardio / 25f - 0.2f));
			topHeartbeatToCharge -= (heartbeatToCharge < 0 ? -1 : 1) * (heartbeatToCharge * ((cardio + stamina) / 100f));
			//bike influence
			topEnergyAmountToCharge -= (energyAmountToCharge < 0 ? -1 : 1) * (energyAmountToCharge * this.ParamEnergyBikeInfluence);
			topHeartbeatToCharge -= (heartbeatToCharge < 0 ? -1 : 1) * (heartbeatToCharge * this.ParamHeartbeatBikeInfluence);

			//team attack increased cost
			if (this.State.Action == CyclistActionType.TEAM_ATTACK || this.State.Action == CyclistActionType.TEAM_ATTACK_SUPPORT) {
				topEnergyAmountToCharge *= (1 + this.TeamAttackCounter * 0.1f);
			}

			// Time trials double the energy charge.
			this.VirtualEnergy -= (GameplayController.Instance.IsTimeTrial?2f:1f) * topEnergyAmountToCharge;
            // Clamped to 0..10000; the setter then applies the stage lock.
            this.VirtualEnergy = Mathf.Max(0, Mathf.Min(10000, this.VirtualEnergy));
			this.Heartbeat += topHeartbeatToCharge;
			this.Heartbeat = Mathf.Max(60, Mathf.Min(200, this.Heartbeat));
		}

		// Recorded even when the loop charged nothing, so the same tiles are not charged twice.
		this.PreviousTileForEnergyAndHeartbeat = this.CurrentTile;
	}

	private void UpdateGates() {
		// Gates on every tile crossed since the last normal update are handled in order, all using
		// the race time at handling.
		for (int i = this.PreviousTileForGates; i >= 0 && i < this.CurrentTile && i < GameplayController.Instance.Map.LengthInTiles; i++) {
			EtapeGateData gateData = GameplayController.Instance.Map.GetGate(i);
			if (gateData != null) {
				float time = GameplayController.Instance.GetCurrentRaceTime();

				if (gateData.IsFinishLine  || gateData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE) {
					this.Finished = true;
					// The first finisher of a bunch fixes a shared finish time, and later riders
					// reuse it, separated only by HandleGate's rank offset.
					if (GameplayController.Instance.CyclistsGroupFinishTime <= 0f) {
						GameplayController.Instance.CyclistsGroupFinishTime = GameplayController.Instance.GetCurrentRaceTime();
					}
					time = GameplayController.Instance.CyclistsGroupFinishTime;
				}

				int gateRanking = this.HandleGate(gateData, time);

				// If the cyclist at list index gateRanking is more than the merging gap behind,
				// the shared time is cleared so the next arrival starts a new one.
				if (gateData.IsFinishLine || gateData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE) {
					if (gateRanking < GameplayController.Instance.Cyclists.Count) {
						if (GameplayController.Instance.Cyclists[gateRanking].Position.x + Globals.GROUPS_MERGING_GAP < this.Position.x) {
							GameplayController.Instance.CyclistsGroupFinishTime = 0f;
						}
					}
				}

				//resetting water and gel at the restock zone
				if (gateData.Type == EtapeGateType.GATE_TYPE_RESTOCK && !this.PassedRestockZone) {
					this.PassedRestockZone = true;
					WaterBottleCount = 1;
					ConsumableGelCount = 1;
					if (GameplayController.Instance.IsTimeTrial) {
						DrinkWater();
						EatConsumableGel();
					}
				}

				// Player-only side effects: rewards, objectives, challenges, summit sound, a
				// points popup and an analytics event.
				if (this is CyclistPlayer) { //update milestone
					InstantRewardManager.CheckRewardCrossingGate(this as CyclistPlayer, gateRanking, gateData);
					(this as CyclistPlayer).HandleGateRelatedTourObjectives(gateData.Type, gateData.Ranking.Count - 1);
					int polkaPoint = Singleton<StatisticsHelper>.Instance.PolkaPointForGate(GameplayController.Instance.Map.EtapeData, gateData, gateRanking);
					int greenPoint = Singleton<StatisticsHelper>.Instance.GreenPointForGate(GameplayController.Instance.Map.EtapeData, gateData, gateRanking);
					(this as CyclistPlayer).HandleGateRelatedChallenges(gateData, gateData.Ranking.Count - 1, polkaPoint);

					(this as CyclistPlayer).PlaySoundForPassingSummit(gateData, polkaPoint);
					this.cyclistPointsAquiredAnimation.Show(gateData.Type, polkaPoint + greenPoint);
					// The flag on the gate data limits the analytics event to one per gate.
					if (!gateData.PlayerCyclistCrossedGate) {
						gateData.PlayerCyclistCrossedGate = true;
						Dictionary<string, string> flurryParams = new Dictionary<string, string>();
						flurryParams.Add("rider_type", this.data.Type.ToString());
						FlurryHelper.LogEvent("substage_" + gateData.Type, flurryParams);
					}
				}
				PlayGateSounds(gateData);
			}
			// Only changes when at least one tile is walked.
			this.PreviousTileForGates = this.CurrentTile;
		}
	}

	protected virtual void UpdateConsumableGelAndWater(bool fastUpdating ) {
		// These timers keep falling below zero and have no floor here.
		WaterBottleDrinkingTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
		ConsumableGelEatingTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

		// A cooldown ticks only while positive; when it runs out the count returns to 1, and any
		// positive count, including one from a restock, cancels the cooldown to −1. Example:
		// drinking starts 90 s, after which one bottle returns.
		if (WaterBottleRequestCooldownTimer > 0) {
			WaterBottleRequestCooldownTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

			if (WaterBottleRequestCooldownTimer <= 0) {
				WaterBottleCount = 1;
			}
			if (WaterBottleCount > 0) {
				WaterBottleRequestCooldownTimer = -1;
			}
		}

		if (ConsumableGelRequestCooldownTimer > 0) {
			ConsumableGelRequestCooldownTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

			if (ConsumableGelRequestCooldownTimer <= 0) {
				ConsumableGelCount = 1;
			}
			if (ConsumableGelCount > 0) {
				ConsumableGelRequestCooldownTimer = -1;
			}
		}
    }

	private void UpdateTrail(bool fastUpdating) {
		if (this.Trail == null) {
			return;
		}
		this.TrailShowTimer -=  Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed(); //changing trail alpha
		
		// A 5-second trail stays at full alpha for 4.25 s and then fades over 0.75 s; the
		// float.MaxValue timer never reaches this branch.
		if (this.TrailShowTimer <= TrailAlpha) {
			this.Trail.color = new Color(this.Trail.color.r, this.Trail.color.g, this.Trail.color.b, this.TrailShowTimer);
		}
		if (this.TrailShowTimer <= 0) {
			this.Trail.gameObject.SetActive(false);
		}
	}



	public virtual void Reset() {
		this.PreviousTileForAnimation = 0;
		this.PreviousTileForEnergyAndHeartbeat = 0;
		this.PreviousTileForGates = 0;

		this.CurrentTile = 0;

		// Starts from the RIDE_ALONG flat acceleration, with the velocity at 5 times that value.
		this.Acceleration = new Vector2(Singleton<GameDataManager>.Instance.ActionDataArray[(int)CyclistActionType.RIDE_ALONG].AccelerationDefault[(int)MapRoadType.FLAT], 0f);
		this.Velocity = Acceleration * 5;
		this.VelocitySlopesInfluence = Velocity;

		// A random 0..2 s start keeps riders from changing lanes in lockstep.
		this.RoadLaneChangeTimer = Random.Range(0f, 2f);
        // Actions 1..7 are filled; slot 0 stays null.
        for (int i = 1; i <= 7; i++) {
            this.PossibleActions[i] = new CyclistAction((CyclistActionType) i, this);
        }
		this.Heartbeat = 60;
		// Goes through the State setter, so validation, fallback and trail colour apply.
		this.State = GameplayController.Instance.IsTimeTrial ? new CyclistSprintState() : CyclistState.GetDefaultState(this);
		this.TrailShowTimer = 0f;
		// Tutorial riders start at 10000; the setter still caps this at the lock.
		this.VirtualEnergy = GameplayController.Instance.IsTutorial ? 10000 : this.data.Energy;

		VirtualGreenPoints = data.GreenPoints;
		VirtualPolkaPoints = data.PolkaPoints;
		VirtualTotalTime = data.TotalTime;
		HadYellowJersey = data.IsYellowJersey;
		HadGreenJersey = data.IsGreenJersey;
		HadPolkaJersey = data.IsPolkaJersey;
		HadWhiteJersey = data.IsWhiteJersey;

		TeamAttackCounter = 0;
	}

	/// <summary>
	/// Lane 8 is used as the fixed lane for time trials and for a first-placed yellow jersey;
	/// forced-first green and other riders go to lanes 1 and 15.
	/// </summary>
	public void SetStartPosition(bool forceBeingFirst = false) {
		if (GameplayController.Instance.IsTimeTrial) {
			this.Position = new Vector2(7f, 0f);
			this.RoadLane = 8;
			this.PreviousRoadLane = 8;
		} else if (forceBeingFirst) {
			this.Position = new Vector2(this.data.IsYellowJersey? 23f : 22f, 0f);
			this.RoadLane = this.data.IsYellowJersey? 8 : (this.data.IsGreenJersey ? 1 : 15);
			this.PreviousRoadLane = this.RoadLane;
		} else {
			// Random x within three road elements after 15, then backed off two elements per pass,
			// trying a lane among 0, 4, 8, 12 and asking for a free one, until a lane in 0..15
			// comes back. Position is set before the lane, so its y uses the lane from the
			// previous pass.
			this.Position = new Vector2(UnityEngine.Random.Range(15f, 15f + MapHelpers.RoadElementWidthInSceneValues * 3), 0f);
			this.RoadLane = UnityEngine.Random.Range(0, 16);
			this.PreviousRoadLane = this.RoadLane;
			do {
				this.Position -= new Vector2(MapHelpers.RoadElementWidthInSceneValues * 2, 0);
				this.RoadLane = UnityEngine.Random.Range(0, 4) * 4;	
				this.PreviousRoadLane = this.RoadLane;
				int freeLane = (int)MapHelpers.GetFreeTrackLane(this).x;
				this.RoadLane = freeLane;
				this.PreviousRoadLane = freeLane;
			} while (this.RoadLane < 0 || this.RoadLane >= 16);
		}
	}

	/// <summary>
	/// Copies only energy, total time and points; jerseys and heartbeat are not written back.
	/// </summary>
	public void StageFinished() {
		data.Energy = this.VirtualEnergy;
		data.TotalTime = this.VirtualTotalTime;
		data.GreenPoints = this.VirtualGreenPoints;
		data.PolkaPoints = this.VirtualPolkaPoints;
	}

	/**
	 * metoda przeliczajaca
	 * aktualne przyspieszenie kolarza
	 * na podstawie
	 * typu akcji, statystyk kolarza i roweru, a takze grupy
	 */
	public Vector2 CalculateAcceleration(bool onlyPosibilities = false) {
		// A null state uses RIDE_ALONG data.
		CyclistActionData actionData = this.State == null? Singleton<GameDataManager>.Instance.ActionDataArray[(int)CyclistActionType.RIDE_ALONG] : Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.State.Action];

		//jezeli gen jest specjalisten w podanym terenie to ma bonus, jak jest normalny to malutki malus, a jak jezdzi po absolutnie obcym terenie to wiekszy malus
		if (actionData.GetTerrainAndCyclistSpecialityBonus(CurrentAverageRoadType, this.data.Type) < -900f) {
			// The −900 threshold swaps in SPRINT data.
			actionData = Singleton<GameDataManager>.Instance.ActionDataArray[(int)CyclistActionType.SPRINT];
		}

		//create basic acceleration based on road type
		float baseAcceleration = actionData.AccelerationDefault[(int)CurrentRoadType];
		Vector2 acceleration = new Vector2(baseAcceleration, 0);
		//velocity based on rider specialty
		acceleration = acceleration + new Vector2(baseAcceleration * actionData.GetTerrainAndCyclistSpecialityBonus(CurrentAverageRoadType, this.data.Type), 0);
		//dependence on cyclist speed and current energy
		acceleration = acceleration + new Vector2(baseAcceleration * ((this.data.GetSpeedParamIngame(this) * 0.33f + this.VirtualEnergy / 10000f * 10f * 0.66f) / 10f - 0.5f), 0);
		acceleration = acceleration + new Vector2(baseAcceleration * this.ParamSpeedBikeInfluence, 0);

		// During a sprint, the player's QTE result multiplies the whole vector.
		if (this is CyclistPlayer && this.State != null && this.State.Action == CyclistActionType.SPRINT) {
			acceleration *= (this as CyclistPlayer).GetQTESpeedModifier();
		}

		// With onlyPosibilities the rider's own capability is returned, before group matching,
		// team attack override and lane slowdown.
		if (!onlyPosibilities) {
			if (this.State == null || this.State.Action == CyclistActionType.RIDE_ALONG) {
				// Riding along hands the value to the group, which needs Group to be set.
				acceleration = Group.GetGroupAcceleration(acceleration);
			} else if (this.State is CyclistTeamAttackState) {
				acceleration = (this.State as CyclistTeamAttackState).TeamAttackAcceleration; //ofensywa od kolarza atakujacego
			} else if (this.State is CyclistTeamAttackSupporterState) {
				acceleration = (this.State as CyclistTeamAttackSupporterState).TeamAttackAcceleration; //ofensywa od kolarza supportujacego
			}
			// Matches the 0.3 s lane-change slowdown from UpdateLanePosition.
			acceleration = this.RoadLaneSlowDownTimer > 0? acceleration * 0.3f : acceleration;
		}
		return acceleration;
	}

	//Buff functions
	public virtual bool DrinkWater() {
		// Example: heartbeat 95 drops to 60, since 45 is below the floor. Returns false with no
		// bottle and changes nothing.
		if (WaterBottleCount > 0) {
			WaterBottleCount--;

			WaterBottleDrinkingTimer = WATER_TIME;
			Heartbeat = Mathf.Max(Heartbeat - 50, 60);
			WaterBottleRequestCooldownTimer = WATER_COOLDOWN;
			return true;
		}
		return false;
	}

	public bool EatConsumableGel() {
		if (ConsumableGelCount > 0) {
			ConsumableGelCount--;

			ConsumableGelEatingTimer = GEL_TIME;
			// The sum is capped at 10000 and then at the stage lock: with a 5000 lock, 4000
			// becomes 5000.
			VirtualEnergy = Mathf.Min(VirtualEnergy + 2000f, 10000);
			ConsumableGelRequestCooldownTimer = GEL_COOLDOWN;
			return true;
		}
		return false;
	}

	/**
	 * metoda sprawdza czy cyclist jest w stanie ofensywnym
	 */
	public bool IsOffensive() {
		// A null state counts as not offensive.
		return this.State == null? false : CyclistAction.IsOffensive(this.State.Action);
	}

	public bool IsStarving() {
		return VirtualEnergy < 1000;
	}

	public bool IsTired() {
		// Below 3000 the animation switches to the tired look.
		return VirtualEnergy < 3000;
	}

	public bool IsLeaderFromCyclist(Cyclist c) {
		// True when this rider is a leader on the same team as c.
		return this.data.TeamId == c.data.TeamId && this.data.IsLeader;
	}

	public bool IsPreparingToAttack() {
		return this.State.IsPreparingToAttack();
	}

	public int GetCurrentTile() {
		return this.CurrentTile;
	}

	public MapRoadType GetCurrentRoadType() {
		return this.CurrentRoadType;
	}

	public MapRoadType GetCurrentAverageRoadType() {
		return this.CurrentAverageRoadType;
	}

	public void SetIndicatorActive(bool active) {
		if (this.SelectionIndicator != null) {
			this.SelectionIndicator.SetActive(active);
		}
	}

	public Vector2 Position {
		get {
			// Returns the fake x when IsFake; otherwise the transform's local position.
			return this.IsFake? new Vector2(this.FakePosX, 0) : new Vector2(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y);
		}
		set {
			Map map = GameplayController.Instance.Map;

			float positionY = map.GetRoadHeight(value.x);
			//side offset
			float laneOffset = map.GetLaneOffsetPosition(this.RoadLane);
			float previousLaneOffset = map.GetLaneOffsetPosition(this.PreviousRoadLane);
			// The blend runs from the previous lane offset at timer 2 to the current one at 0; at
			// 0.5 it is 25% of the way back toward the previous lane.
			float sideOffset = laneOffset + (previousLaneOffset - laneOffset) * this.RoadLaneChangeTimer / 2f;
			positionY += sideOffset;

			// Depth grows with side offset, and CyclistId × 10 separates riders at the same
			// offset.
			float depth = (sideOffset + 2) * 10000f + data.CyclistId * 10f;
			this.gameObject.transform.localPosition = new Vector3(value.x, positionY, depth + 2000f);
			// Rotation is refreshed only on every other set.
			if (this.RefreshTiltOnPositionSet) {
				this.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, map.GetRoadTilt(value.x));
			}
			this.RefreshTiltOnPositionSet = !this.RefreshTiltOnPositionSet;
		}
	}

	public GroupPositioning GetGroupPositioning() {
		Group peloton = GameplayController.Instance.Peloton;
		// Without a group or peloton the answer is UNKNOWN; a group starting before the peloton is
		// BEHIND.
		if (this.Group == null || peloton == null) {
			return GroupPositioning.UNKNOWN;
		}
		if (peloton.GroupBegining > this.Group.GroupBegining) {
			return GroupPositioning.BEHIND;
		}
		return this.Group.PositioningForCyclist(this);
	}

    public void PlayAnimation(string name)
    {
		// Both layers get the same clip so the jersey stays in step with the body.
		AnimationMain.PlayCyclistAnimation(name);
		AnimationJersey.PlayCyclistAnimation(name);
    }

    //tworzy shader dla koszulki
    public void CreateShader()
    {
		if (this.AnimationJersey.renderer != null || _data.CyclistId == 1 ){
			// Priority outside the tutorial: yellow, polka, green, white, then the team pattern
			// with three team colours; polka swaps only the texture and keeps the current shader.
			if (_data.IsYellowJersey && !GameplayController.Instance.IsTutorial) {
				Material material = this.AnimationJersey.renderer.material;
				shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
				material.shader = shader;
				material.SetColor("_Color1", new Color(1f, 1f, 0f, 1f));
			} else if (_data.IsPolkaJersey && !GameplayController.Instance.IsTutorial) {
				Material material = this.AnimationJersey.renderer.material;
				material.mainTexture = Resources.Load("LWF/atlas_pattern_polka", typeof(Texture2D)) as Texture2D;
			} else if (_data.IsGreenJersey && !GameplayController.Instance.IsTutorial) {
				Material material = this.AnimationJersey.renderer.material;
				shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
				material.shader = shader;
				material.SetColor("_Color1", new Color(0.24f, 0.82f, 0.3f, 1f));
			} else if (_data.IsWhiteJersey && !GameplayController.Instance.IsTutorial) {
				Material material = this.AnimationJersey.renderer.material;
				shader = Resources.Load("Shaders/SpecialJerseyShader", typeof(Shader)) as Shader;
				material.shader = shader;
				material.SetColor("_Color1", new Color(0.87f, 0.87f, 0.87f, 1f));
			} else {
				Material material = this.AnimationJersey.renderer.material;

				shader = Resources.Load("Shaders/JerseyShader", typeof(Shader)) as Shader;
				Texture2D texture = Resources.Load("LWF/atlas_pattern_" + this.data.TeamData.JerseyPatternId, typeof(Texture2D)) as Texture2D;
				material.shader = shader;
				material.SetTexture("_PatternTex", texture);
				material.SetColor("_Color1", this.data.TeamData.JerseyColors[0]);
				material.SetColor("_Color2", this.data.TeamData.JerseyColors[1]);
				material.SetColor("_Color3", this.data.TeamData.JerseyColors[2]);
			}
		}
    }

    private void ChangeTrailColor() {
		// While the outline is active the trail is left unchanged.
		if (this.ImgOutline.activeSelf) {
			return;
		}

		if (this.Trail != null) {
			// Offensive actions show a trail that does not fade; pace actions show one for 5 s and
			// only for the player; other actions leave the trail as it was.
			switch (this.State.Action) {
			case CyclistActionType.ATTACK:
			case CyclistActionType.SPRINT:
			case CyclistActionType.TEAM_ATTACK:
				this.Trail.color = new Color(239f / 255f, 13f / 255f, 0f, TrailAlpha);
				this.TrailShowTimer = float.MaxValue;
				this.Trail.gameObject.SetActive(true);
				break;
			case CyclistActionType.TEAM_ATTACK_SUPPORT:
				this.Trail.color = new Color(27f / 255f, 180f / 255f, 51f / 255f, TrailAlpha);
				this.TrailShowTimer = float.MaxValue;
				this.Trail.gameObject.SetActive(true);
				break;
			case CyclistActionType.RIDE_ALONG:
				this.Trail.color = new Color(27f / 255f, 180f / 255f, 51f / 255f, TrailAlpha);
				this.TrailShowTimer = 5f;
				this.Trail.gameObject.SetActive(this is CyclistPlayer);
				break;
			case CyclistActionType.SLOW_PACE:
				this.Trail.color = new Color(0f / 255f, 60f / 255f, 245f / 255f, TrailAlpha);
				this.TrailShowTimer = 5f;
				this.Trail.gameObject.SetActive(this is CyclistPlayer);
				break;
			case CyclistActionType.FAST_PACE:
				this.Trail.color = new Color(255f / 255f, 128f / 255f, 51f / 255f, TrailAlpha);
				this.TrailShowTimer = 5f;
				this.Trail.gameObject.SetActive(this is CyclistPlayer);
				break;
			}
		}
	}

	public virtual int HandleGate(EtapeGateData gateData, float time, CyclistData overrideAssigmentCyclistData = null) {
		// The override, when given, receives the ranking entry, points and time instead of this
		// rider.
		gateData.Ranking.Add(overrideAssigmentCyclistData != null? overrideAssigmentCyclistData.CyclistId : data.CyclistId);
		int gateRanking = gateData.Ranking.Count;
		// The 1-based rank adds a thousandth per place to order ties: third at 120.0 becomes
		// 120.003.
		time += gateRanking / 1000f; //modyfikator

		gateData.CyclistsTime.Add(time);

		aquiredGreenPoints = Singleton<StatisticsHelper>.Instance.GreenPointForGate(GameplayController.Instance.Map.EtapeData, gateData, gateRanking);
		aquiredPolkaPoints = Singleton<StatisticsHelper>.Instance.PolkaPointForGate(GameplayController.Instance.Map.EtapeData, gateData, gateRanking);
		if (aquiredPolkaPoints > 0) {
			if (overrideAssigmentCyclistData!= null) {
				overrideAssigmentCyclistData.PolkaPoints += aquiredPolkaPoints;
			} else {
				this.VirtualPolkaPoints += aquiredPolkaPoints;
			}
			// The reorder is passed this rider even when the points went to the override data.
			Singleton<StatisticsHelper>.Instance.ReorderPolkaRanking(this);
		}
		if (aquiredGreenPoints > 0) {
			if (overrideAssigmentCyclistData != null) {
				overrideAssigmentCyclistData.GreenPoints += aquiredGreenPoints;
			} else {
				this.VirtualGreenPoints += aquiredGreenPoints;
			}
			Singleton<StatisticsHelper>.Instance.ReorderGreenRanking(this);
		}

		if (gateData.IsFinishLine || gateData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE) {
			if (overrideAssigmentCyclistData != null) {
				overrideAssigmentCyclistData.TotalTime += time;
			} else {
				// Assigned rather than added, so repeated handling of the finish does not
				// accumulate.
				this.VirtualTotalTime = this.data.TotalTime + time;
			}
		}

		return gateRanking;
	}

	private void PlayGateSounds(EtapeGateData gateData) {
		// Only the first listed cyclist, only while visible and only when no summit sound is
		// locked; polka gates then start the 3-second lock.
		if (!isSummitSoundPlaying && this == GameplayController.Instance.Cyclists[0] && this.renderer.isVisible) {
			if (gateData.Type == EtapeGateType.GATE_TYPE_POLKA_1 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_2 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_3 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_4 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_HC) {
				isSummitSoundPlaying = true;
				Singleton<SoundManager>.Instance.PlaySound("CHOPPER", false);
			}
		}
	}

	/// <summary>
	/// Must run before the first UpdatePhysics, which indexes both tables; each table is built
	/// once.
	/// </summary>
	public static void LoadPhysicsCache() {
		LoadPhysicsCacheAirFriction();
		LoadPhysicsCacheTilt();
	}

	public static void LoadPhysicsCacheAirFriction() {
		if (PhysicsAirFrictionCache == null) { //lazy init
			//cache creating
			int maxVelocityComponents = 102;
			PhysicsAirFrictionCache = new float[maxVelocityComponents + 1];
			for (int i = 0; i <= maxVelocityComponents; i++) {
				float velocity = i / 2f;
				// Example: index 100 is velocity 50, with friction 1.5.
				PhysicsAirFrictionCache[i] = velocity * velocity * 0.0006f;
			}
		}
	}

	public static void LoadPhysicsCacheTilt() {
		if (PhysicsTiltCache == null) { //lazy init
			//cache creating
			int maxVelocityComponents = 102;
			int maxRoadAngle = 5;
			PhysicsTiltCache = new Vector2[maxVelocityComponents + 1][];
			for (int i = 0; i <= maxVelocityComponents; i++) {
				PhysicsTiltCache[i] = new Vector2[maxRoadAngle + 1];
				float velocity = i / 2f;
				float velocitySquare = velocity * velocity;
				for (int a = 0; a <= maxRoadAngle; a++) {
					float roadAngle = 0f;
					if (a == (int)MapRoadType.LIGHT_ASC) {
						roadAngle = 10f;
					} else if (a == (int)MapRoadType.LIGHT_DESC) {
						roadAngle = -10f;
					} else if (a == (int)MapRoadType.HARD_ASC) {
						roadAngle = 24.20f;
					} else if (a == (int)MapRoadType.HARD_DESC) {
						roadAngle = -24.20f;
					}

					// Uses twice the road angle: x is v·|cos 2θ| and y is v·|sin 2θ|. At v 20 and
					// 10°, that is about (18.8, 6.8); flat types keep (v, 0).
					float velocityX = Mathf.Sqrt(Mathf.Pow(velocity, 2) -
												 Mathf.Pow(Mathf.Sin(roadAngle * 2 * Mathf.PI / 180f), 2) * Mathf.Pow(velocity, 2));
					PhysicsTiltCache[i][a] = new Vector2(velocityX, Mathf.Sqrt(Mathf.Pow(velocity, 2) - Mathf.Pow(velocityX, 2)));
				}
			}
		}
	}


	public void ShowAnimations(bool show) {
		this.AnimationJersey.gameObject.SetActive(show);
		this.AnimationMain.gameObject.SetActive(show);
		// The outline is shown exactly when the sprites and shadow are hidden.
		this.ImgOutline.SetActive(!show);
		this.Shadow.gameObject.SetActive(show);
	}

    public void PauseAnimation(bool pause = true) {
		if (pause) {
			// Frame rate 0 stops both layers; resuming restores the last AnimationFramerate and
			// gives the outline a random frame 0..3.
			AnimationJersey.SetFrameRate(0);
			AnimationMain.SetFrameRate(0);
			ImgOutline.GetComponent<tk2dSpriteAnimator>().Pause();
		} else {
			AnimationJersey.SetFrameRate(AnimationFramerate);
			AnimationMain.SetFrameRate(AnimationFramerate);
			ImgOutline.GetComponent<tk2dSpriteAnimator>().Resume();
			ImgOutline.GetComponent<tk2dSpriteAnimator>().SetFrame(UnityEngine.Random.Range(0, 4));
		}
    }
}
