using UnityEngine;

// Handles the Logic of QTE in low level.
// Gauge Scales, player taps, etc.
public class QTE  
{
	// Constants
	public const float BEST_SPOT_SIZE = 0.30f;			// Normalized value [0...1.0f]. Fraction of Valid Area that is the "best spot" for perfect tap.
	/// <summary>
	/// The two widths bound factorNormalized in UpdateGaugeParams: 0.15 at zero gear and energy
	/// factors, 0.6 when both are at 1.
	/// </summary>
	public const float MAX_VALIDATION_RECT_WIDTH = 0.6f;	// Normalized value indicating the MAX possible size for validation rectangle area.
	public const float MIN_VALIDATION_RECT_WIDTH = 0.15f;	// Normalized value indicating the MIN possible size for validation rectangle area.
	
	// "Speed" of Player Taps on QTE Gauge
	public const float PLAYER_TAP_MAX_PRECISION = 1.0f;
	public const float PLAYER_TAP_MIN_PRECISION = 0.5f;
	
	// Speed Bound of Gauge
	public const float GAUGE_MIN_SPEED = 900.0f;	// Normal/absolute MIN Gauge speed (with no factors applying to it).
	public const float GAUGE_MAX_SPEED = 2500.0f;	// Normal/absolute MAX Gauge speed (with no factors applying to it).
	
	// Bullet Time
	public const float BULLET_TIME_TIME = 3.0f;			// The time the game should remain in Bullet-Time once the player presses an error.
	public const float BULLET_TIME_SLOW_PARAM = 0.8f;	// The parameter that the game slow speed should be dropped to ( currentDelta - BulletTimeSlowParam*(errorBulletTimeTimer/BULLET_TIME_TIME) ).
	
	// Blinking when player presses "wrong" button
	public const float FAIL_BLINKING_TIME = 2.0f;	// The game should blink the green and red light when player taps wrongly, for that long.
	public const float SINGLE_BLINK_TIME = 0.2f;	// The gauge indicator should blink white/notwhite at this frenquency (on/off change every [This] seconds).

	// Upper bound of the speed modifier bonus.
	public const float MAX_SPEED_BONUS = 5.0f;

	public const int GEAR_NUM = 11;

	/// <summary>
	/// Total valid taps needed to reach each gear index; gear 10 at 20 taps is the highest.
	/// </summary>
	public static int[] TAPS_NEEDED_FOR_GEAR = new int[] { 0, 2, 4, 6, 8, 10, 12, 14, 16, 18, 20 };
	
	public static float[] SPEED_GAIN_FOR_GEAR_UP = new float[] { 0.0f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f, 0.83f };
	public static float[] SPEED_LOSS_FOR_GEAR_DOWN = new float[] { -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f, -0.55f };
	

	// Skills (ingame values) affect QTE in how they influence speed gains from changing gears.
	public static int[] SPEED_SKILL_BONUS_REQUIRED_SKILL = new int[] 	{ 0,	1,		2,		3,		4,		5,		6,		7,		8,		9,		10 };
	public static float[] SPEED_SKILL_BONUS = new float[] 				{ 0.0f, 0.41f, 	0.41f, 	0.41f, 	0.41f, 	0.41f,	0.41f,	0.41f,	0.41f,	0.41f,	0.41f };


	// Player also can get Ingame Skill bonus to resist MISSES contributions to gear down. On bellow's value and subsequent, player will have this effect.
	public static int[]	ERROR_ALLOWED_SKILL_REQUIREMENT = new int[] { 999, 999, 999, 999, 5, 6, 7, 8, 9, 10, 10 };
	public static int[]	ERROR_ALLOWED = new int[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1 };
	
	/// <summary>
	/// NONE marks that no tap has been recorded since Reset.
	/// </summary>
	public enum ButtonTapped {
		NONE = 0,
		LEFT = 1,
		RIGHT = 2
	}
	
	/// <summary>
	/// A full stroke runs GOING_RIGHT, BACKING_FROM_RIGHT, GOING_LEFT, BACKING_FROM_LEFT, then back
	/// to GOING_RIGHT.
	/// </summary>
	public enum QteState {
		QTE_STATE_STOPPED = 0,
		QTE_STATE_GOING_LEFT = 1,
		QTE_STATE_GOING_RIGHT = 2,
		QTE_STATE_BACKING_FROM_LEFT= 3,
		QTE_STATE_BACKING_FROM_RIGHT = 4
	}
	
	public enum QtePlayerFeedbackType {
		MISS_EARLY = 0,
		MISS_LATE = 1,
		OK_EARLY = 2,
		OK_LATE = 3,
		PERFECT = 4
	}
	
	public CyclistPlayer Cyclist;		// Player's cyclist
	public bool IsActive;				// If should be responding - Reactive
	public QteState State;				// QTE State
	public float IndicatorSpeed;		// Current Gauge speed
	public float IndicatorPosition;		// Current Indicator Position
	
	public float RectangleDefaultAreaSize;	// Size of "bad" area - Cyclist's Energy and Gear determine the size of this area.
	public float RectangleValidAreaSize;	// Size of "ok" area - Cyclist's Energy and Gear determine the size of this area.
	public float RectangleBestSpotAreaSize;	// Size of "perfect" area.
	
	public bool IsStarted;			// If first tap was achieved
	public bool IsReadyForNextTap;	// If player already tapped on this gauge stroke - without this, player taps mania central can ensue
	
	// Last player's tap
	public ButtonTapped TappedButton;
	public bool LastTapValidated;
	
	// User stats ingame
	public float LastTapsPrecision;	// Default is 1.0
	public float LastTapsCount;		// Default is 2
	public int CurrentGear;			// Default is 0 (1st gear)
	public int TapCount;
	public int FailsInARow;			// Last tap was a failure, and players has this many inside these fails.

	// QTE Gear Logic	
	public int ErrorsToUseAtCurrentGear;	// Errors left in a "sequence" that player can allow before turning down a gear

	// QTE speed gain/loss logic control
	public float SpeedModifierBonus;
	
	// Blinking timers and controls
	public float FailBlinkingTimer;			// Used to control for how long, after a fail, should the blink take -- BLINK ON!
	public float SingleBlinkTimer;			// When this is 0, it is time to invert BlinkOn. Every [This] seconds Blink is inverted.
	public bool BlinkOn; 					// If blink should be visible for the player - when this inverts, blink will appear/disappear (for the whole blink time)
	
	// Bullet Time
	public float ErrorBulletTimeTimer;	// The time the game should remain in Bullet-Time once the player presses an error.
	public float DeltaTime; 			// Time aka Delta aka SPEED that QTE is having in this moment - normal QTE speed * multipliers such as bullet time

	private int PerfectCount;			// QTE "Perfect" feedback can give a bonus xp for player. This counter is used to decide if a "Perfect" feedback should be shown to the user.

	public int FullStateCircledCounter; // Counts how many times the state of the gauge for once rotated fully

	/// <summary>
	/// Reset must run before the first Update; until then sizes, speed and SpeedModifierBonus are
	/// zero.
	/// </summary>
	public QTE(CyclistPlayer _cyclist)
	{
		Cyclist = _cyclist;
	}
	
	/// <summary>
	/// Blink and bullet-time timers count down with fast-forward applied but without bullet-time
	/// slowdown, so slow motion never lengthens itself.
	/// </summary>
	public void Update()
	{
		CheckActive();
		if (IsActive)
		{
			UpdateGaugeParams();
			// Bullet time slows the gauge most right after a miss and fades linearly: with the
			// full 3 s left the factor is 1-0.8 = 0.2, with 1.5 s left it is 0.6.
			float bulletTimeFactor = ErrorBulletTimeTimer > 0 ? 1.0f - BULLET_TIME_SLOW_PARAM * (ErrorBulletTimeTimer/BULLET_TIME_TIME) : 1;
			DeltaTime = State == QteState.QTE_STATE_STOPPED ? 0 : Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed() * bulletTimeFactor;
			
			UpdateGaugeValueAndState();
			
			FailBlinkingTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
			SingleBlinkTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
			
			// Reset starts this at BULLET_TIME_TIME, so every sprint begins in slow motion.
			ErrorBulletTimeTimer -= Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
			
			if (SingleBlinkTimer <= 0)
			{
				SingleBlinkTimer = SINGLE_BLINK_TIME;
				BlinkOn = !BlinkOn;
			}
			
			if (FailBlinkingTimer <= 0)
			{
				BlinkOn = false;
			}
		}
	}
	
	private bool CheckActive()
	{
		IsActive = false;
		// Outside time trials and tutorials, the gauge stops after three misses in a row and stays
		// stopped, since FailsInARow only drops on a valid tap, which needs the gauge active.
		if (!Cyclist.Finished && Cyclist.State is CyclistSprintState)
		{
			if(FailsInARow < 3 || GameplayController.Instance.IsTimeTrial || GameplayController.Instance.IsTutorial)
				IsActive = true;
		}
		return IsActive;
	}
	
	/// <summary>
	/// Sizes are taken from the UI defaults here but recomputed on every active Update by
	/// UpdateGaugeParams.
	/// </summary>
	public void Reset()
	{
		State = QteState.QTE_STATE_GOING_RIGHT;
		IndicatorSpeed = GAUGE_MIN_SPEED;
		RectangleDefaultAreaSize = GameplayUI.Instance.QTEUI.RectangleDefaultAreaDefaultSize;
		RectangleValidAreaSize = GameplayUI.Instance.QTEUI.RectangleValidAreaDefaultSize;
		RectangleBestSpotAreaSize = GameplayUI.Instance.QTEUI.RectangleBestSpotAreaDefaultSize;
		IndicatorPosition = GameplayUI.Instance.QTEUI.IndicatorStartPosition;
		IsStarted = false;
		IsReadyForNextTap = true;
		TappedButton = ButtonTapped.NONE;
		LastTapValidated = false;
		LastTapsPrecision = 1.0f;
		LastTapsCount = 2.0f;
		CurrentGear = 0;
		TapCount = 0;
		FailsInARow = 0;
		ErrorsToUseAtCurrentGear = 0;
		SpeedModifierBonus = 1.0f;
		FailBlinkingTimer = 0.0f;
		SingleBlinkTimer = 0.0f;
		BlinkOn = false;
		ErrorBulletTimeTimer = BULLET_TIME_TIME;
		PerfectCount = 0;
		FullStateCircledCounter = 0;
		GameplayUI.Instance.QTEUI.Reset();
	}
	
	/// <summary>
	/// Automatic calls pass realButtonTap false when the indicator drifts through the bad region
	/// unhit; such calls are never counted as valid because IsReadyForNextTap is cleared first.
	/// </summary>
	public void HandleTap (bool isFromLeftButton, bool realButtonTap = true)	// Represents player tap.
	{
		// Validate:
		float tapPrecisionRect = 0.0f;
		// Distance of the indicator past centre toward the tapped side; a tap is valid only beyond
		// half of RectangleDefaultAreaSize on that side.
		if (State != QteState.QTE_STATE_STOPPED) {
			TappedButton = isFromLeftButton ? ButtonTapped.LEFT : ButtonTapped.RIGHT;
			// Game logic
			tapPrecisionRect = isFromLeftButton ? -GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x : GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x;
			float speedLossModifier = 0.0f;
			if (IsReadyForNextTap && tapPrecisionRect > RectangleDefaultAreaSize/2) {
				LastTapValidated = true;
				TapCount++;
				FailsInARow = 0;
				FailBlinkingTimer = 0.0f; // Removes the blink
				// Simple calc to get a value in (0, 1) where 0 is RectangleDefaultAreaSize/2 and 1 is RectangleBestSpotAreaSize/2
				speedLossModifier = (tapPrecisionRect - RectangleDefaultAreaSize/2)/((RectangleBestSpotAreaSize - RectangleDefaultAreaSize)/2);
				speedLossModifier = speedLossModifier * 0.5f + 0.5f;
				
				// Check for Up Gear
				for (int i = TAPS_NEEDED_FOR_GEAR.Length - 1; i >= 0; i--) {
					if (TapCount >= TAPS_NEEDED_FOR_GEAR[i] && i > CurrentGear)
					{
						// Up the gear
						CurrentGear = i;
						GearUp();
						break;
					}
				}
				// In top gear every further multiple of 20 taps gives another GearUp; the modulo
				// is safe only because gear 10 needs a nonzero count. The tap that reaches top gear
				// has had its GearUp above.
				if (CurrentGear + 1 >= GEAR_NUM && TapCount > TAPS_NEEDED_FOR_GEAR[CurrentGear] && TapCount%TAPS_NEEDED_FOR_GEAR[CurrentGear] == 0)
				{
					GearUp();
				}
			}else if(IsStarted)
			{
				LastTapValidated = false;
				FailsInARow++;
				ErrorBulletTimeTimer = BULLET_TIME_TIME;
				// Each miss uses up one forgiven error; only going below zero costs a gear.
				ErrorsToUseAtCurrentGear--;
				if (ErrorsToUseAtCurrentGear < 0)
				{
					if (CurrentGear - 1 < 0)
					{
						// First gear
						CurrentGear = 0;
						TapCount = 0;
						ErrorsToUseAtCurrentGear = 0;
						GearDown();
					} else {
						CurrentGear = Mathf.Max(CurrentGear - 1, 0);
						// After dropping a gear, the tap count restarts at that gear's threshold,
						// so the next valid tap does not climb straight back.
						TapCount = TAPS_NEEDED_FOR_GEAR[CurrentGear];
						ErrorsToUseAtCurrentGear = 0;
						GearDown();

						// Player can skip losing a gear if it has a good ingame skill
						if (Cyclist.data.SpeedParamIngame >= ERROR_ALLOWED_SKILL_REQUIREMENT[CurrentGear])
						{
							ErrorsToUseAtCurrentGear = ERROR_ALLOWED[CurrentGear];
						}
					}
					FailBlinkingTimer = FAIL_BLINKING_TIME;	// The green/red gauge blink time
					
					// For visual feedback
					if (!realButtonTap)
					{
						TappedButton = isFromLeftButton ? ButtonTapped.RIGHT : ButtonTapped.LEFT;
					}
				}
			}
			// Has Started! Set after the checks, so the first tap's miss is not counted.
			IsStarted = true;
			// New precision values = moving average
			LastTapsPrecision = (LastTapsPrecision * (LastTapsCount-1) + speedLossModifier)/LastTapsCount;
			
			// Control impulse taps from player!
			IsReadyForNextTap = false;
		}
		
		// Anyway, show the feedback label for last input. Not user input, realButtonTap is used for this
		isFromLeftButton = realButtonTap ? isFromLeftButton : !isFromLeftButton;
		
		// Visual Feedback Labels
		
		if (tapPrecisionRect > RectangleValidAreaSize/2 && FailsInARow == 0)
		{
			// Perfect tap
			GameplayUI.Instance.QTEUI.ShowFeedbackLabel(QtePlayerFeedbackType.PERFECT, PerfectCount, isFromLeftButton);
			PerfectCount++;
		} else if (tapPrecisionRect > RectangleDefaultAreaSize/2 && FailsInARow == 0) {
			// Tap on ok zone
			if ((isFromLeftButton && State == QteState.QTE_STATE_GOING_LEFT) || (!isFromLeftButton && State == QteState.QTE_STATE_GOING_RIGHT))
			{
				// Early
				GameplayUI.Instance.QTEUI.ShowFeedbackLabel(QtePlayerFeedbackType.OK_EARLY, 0, isFromLeftButton);
				PerfectCount = 0;
			} else {
				// Late
				GameplayUI.Instance.QTEUI.ShowFeedbackLabel(QtePlayerFeedbackType.OK_LATE, 0, isFromLeftButton);
				PerfectCount = 0;
			}
		} else if ((isFromLeftButton && State == QteState.QTE_STATE_GOING_LEFT) || (!isFromLeftButton && State == QteState.QTE_STATE_GOING_RIGHT)) {
			// Early
			GameplayUI.Instance.QTEUI.ShowFeedbackLabel(QtePlayerFeedbackType.MISS_EARLY, 0, isFromLeftButton);
			PerfectCount = 0;
		} else {
			// Late
			GameplayUI.Instance.QTEUI.ShowFeedbackLabel(QtePlayerFeedbackType.MISS_LATE, 0, isFromLeftButton);
			PerfectCount = 0;
		}
	}
	
	// Gear Control:
	private void GearUp()
	{
		// Calculate gear speed gain given speed gain/cyclist precision
		float speedGain = SPEED_GAIN_FOR_GEAR_UP[CurrentGear];
		// Lower precision gives a larger gain: 0.83 / 0.75 ≈ 1.11. If precision reached zero the
		// division would make the gain infinite, and the clamp below would push it to 5.
		speedGain = speedGain / LastTapsPrecision;

		// Pelo bônus
		float bonus = 0;
		if (Cyclist.data.SpeedParamIngame >= SPEED_SKILL_BONUS_REQUIRED_SKILL[CurrentGear])
		{
			bonus = SPEED_SKILL_BONUS[CurrentGear];
			bonus = bonus / LastTapsPrecision;
		}
		
		SpeedModifierBonus += speedGain + bonus;
		
		// Clamp modifier
		SpeedModifierBonus = Mathf.Min(Mathf.Max(0.0f,SpeedModifierBonus), MAX_SPEED_BONUS);
	}
	
	private void GearDown()
	{
		// Calculate gear speed loss
		float speedGainOut = -SPEED_GAIN_FOR_GEAR_UP[CurrentGear];

		// Pelo obtido na descida
		float speedLossOut = SPEED_LOSS_FOR_GEAR_DOWN[CurrentGear];

		SpeedModifierBonus += speedGainOut + speedLossOut;
		
		// Clamp modifier
		SpeedModifierBonus = Mathf.Min(Mathf.Max(0.0f,SpeedModifierBonus), MAX_SPEED_BONUS);
	}
	
	// Gauge Logic
	// Calculations some gauge parameters: indicator speed, area sizes
	private void UpdateGaugeParams()
	{
		// Maps 60..200 bpm onto 1..0; values outside that range fall back to 0.5 below rather than
		// being clamped.
		float cyclistHeartbeatFactor = 1.0f - (Cyclist.Heartbeat - 60)/(200-60);	// Lower the bpm, lower the factor for the Gauge speed
		float cyclistEnergyFactor = Cyclist.data.Energy/10000f;				// Lower the energy, lower the factor
		float cyclistGearFactor = 1.0f - CurrentGear/10f;					// Higher the gear, lower the factor for the rectangle size
		
		if (cyclistHeartbeatFactor < 0 || cyclistHeartbeatFactor > 1)
			cyclistHeartbeatFactor = 0.5f;
		if (cyclistEnergyFactor < 0 || cyclistEnergyFactor > 1)
			cyclistEnergyFactor = 0.5f;
		if (cyclistGearFactor < 0 || cyclistGearFactor > 1)
			cyclistGearFactor = 0.5f;
		
		// Energy weighs about twice as much as gear: gear factor 1 and energy factor 0.5 give 0.15
		// + 0.66*0.45 ≈ 0.45.
		float factorNormalized = MIN_VALIDATION_RECT_WIDTH + (cyclistGearFactor*0.33f + cyclistEnergyFactor*0.66f) * (MAX_VALIDATION_RECT_WIDTH - MIN_VALIDATION_RECT_WIDTH);
		float factorNormalizedBestSpot = factorNormalized * BEST_SPOT_SIZE;
		RectangleDefaultAreaSize = GameplayUI.Instance.QTEUI.RectangleBestSpotAreaDefaultSize * (1-factorNormalized);
		RectangleValidAreaSize = GameplayUI.Instance.QTEUI.RectangleBestSpotAreaDefaultSize * (1-factorNormalizedBestSpot);
		
		// Faster heartbeat gives faster indicator: 200 bpm gives 2500, 60 bpm gives 900.
		IndicatorSpeed = GAUGE_MIN_SPEED + (GAUGE_MAX_SPEED - GAUGE_MIN_SPEED)*(1 - cyclistHeartbeatFactor);
	}

	private void UpdateGaugeValueAndState()
	{
		// The stored position moves here, but every state check reads the UI indicator's
		// transform, which is assumed to follow IndicatorPosition.
		IndicatorPosition += (State == QteState.QTE_STATE_GOING_LEFT || State == QteState.QTE_STATE_BACKING_FROM_RIGHT ? -IndicatorSpeed : IndicatorSpeed)* DeltaTime;
		
		switch (State)
		{
		case QteState.QTE_STATE_BACKING_FROM_LEFT:
			if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x > 0)
			{
				// End of gauge
				State = QteState.QTE_STATE_GOING_RIGHT;
				FailBlinkingTimer = 0.0f; // Removes the blink
				IsReadyForNextTap = true;
				LastTapValidated = false;
			}
			else if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x > -RectangleDefaultAreaSize/2 && IsReadyForNextTap)
			{
				// Indicator gets to bad region
				HandleTap(false, false);
				IsReadyForNextTap = false;
				LastTapValidated = false;
			}
			break;
		case QteState.QTE_STATE_GOING_LEFT:
			// Inside gauge dock
			if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x <= -RectangleBestSpotAreaSize/2)
			{
				// End of gauge
				State = QteState.QTE_STATE_BACKING_FROM_LEFT;
				
				IndicatorReachedSide();
			}
			break;
		case QteState.QTE_STATE_STOPPED:
			// Do nothing
			break;
		case QteState.QTE_STATE_GOING_RIGHT:
			// Inside gauge dock
			if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x >= RectangleBestSpotAreaSize/2)
			{
				// End of gauge
				State = QteState.QTE_STATE_BACKING_FROM_RIGHT;
				
				IndicatorReachedSide();
			}
			break;
		case QteState.QTE_STATE_BACKING_FROM_RIGHT:
			if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x < 0)
			{
				// End of gauge
				State = QteState.QTE_STATE_GOING_LEFT;
				FailBlinkingTimer = 0.0f; // Removes the blink
				IsReadyForNextTap = true;
				LastTapValidated = false;
				FullStateCircledCounter++;
			}
			else if (GameplayUI.Instance.QTEUI.Indicator.transform.localPosition.x < RectangleDefaultAreaSize/2  && IsReadyForNextTap)
			{
				// Indicator gets to bad region
				HandleTap(true, false);
				IsReadyForNextTap = false;
				LastTapValidated = false;
			}
			break;
		}
		
		// Control impulse taps from player!
		if (!IsStarted) { IsReadyForNextTap = true; }
		// Limit for gauge dock
		IndicatorPosition = Mathf.Max(Mathf.Min(GameplayUI.Instance.QTEUI.RectangleBestSpotAreaDefaultSize/2, IndicatorPosition), -GameplayUI.Instance.QTEUI.RectangleBestSpotAreaDefaultSize/2);
	}

	// This is a trigger function when we reach the end of the gauge.
	private void IndicatorReachedSide()
	{
		GameplayUI.Instance.QTEReachedSide();
	}
}
