/*
 * The wheel's buttons track the selected player rider through a shared lookup on
 * GameplayController: Show activates the wheel and refreshes it at once, and Update refreshes it
 * every frame while it stays open. Refresh enables each action from the rider's PossibleActions
 * and each supply from its stock and cooldown. Every tap handler goes through Choose, which checks
 * the selection and the button again before it applies a state, tells GameplayUI and closes the
 * wheel. Gel and water are used before Choose is called, and Choose then gets no state.
 */
using UnityEngine;

/// <summary>
/// The action wheel of the race, opened on the selected rider (a second tap on its box). Choosing an
/// action sets that rider's state (or uses its gel or water), then tells GameplayUI and closes the
/// wheel. Outside the tutorials, which set the buttons themselves, the buttons follow what the rider
/// can do: an action cooling down shows its remaining cooldown, a supply its count.
/// </summary>
public class Actionwheel : MonoBehaviour
{
    public UIButton SlowPaceButton, RideAlongButton, FastPaceButton, AttackButton, TeamAttackButton, SprintButton, GelButton, WaterButton;
    public UISprite SlowPaceButtonSprite, RideAlongButtonSprite, FastPaceButtonSprite;
    public GameObject SprintButtonIcon, TeamAttackButtonIcon, AttackButtonIcon, GelButtonIcon, WaterButtonIcon;
    public UISprite SprintButtonIconSprite, TeamAttackButtonIconSprite, AttackButtonIconSprite;
    public UISprite SprintButtonCooldownTimer, TeamAttackButtonCooldownTimer, AttackButtonCooldownTimer, GelButtonCooldownTimer, WaterButtonCooldownTimer;
    public UILabel GelButtonCounterLabel, WaterButtonCounterLabel;
    public GameObject AttackButtonGlow, GelButtonGlow, WaterButtonGlow;

    /// <summary>The player's rider whose box is selected.</summary>
    private static CyclistPlayer SelectedCyclist
    {
        // Find returns the first rider whose box is marked Selected. The cast yields null when
        // none is selected or when the match is no CyclistPlayer, and every caller checks for that
        // null.
        get { return GameplayController.Instance.PlayerCyclists.Find(c => c.CyclistBoxUI != null && c.CyclistBoxUI.Selected) as CyclistPlayer; }
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
        if (show)
            Refresh();
    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Update runs only while the object is active, so the cooldown fills move every frame only
        // while the wheel is open.
        Refresh();
    }

    private void Refresh()
    {
        CyclistPlayer cyclist = SelectedCyclist;
        // In tutorials the buttons keep whatever the tutorial set. With no selected rider, nothing
        // changes.
        if (cyclist == null || GameplayController.Instance.IsTutorial)
            return;
        SetAction(SlowPaceButton, null, cyclist, CyclistActionType.SLOW_PACE);
        SetAction(RideAlongButton, null, cyclist, CyclistActionType.RIDE_ALONG);
        SetAction(FastPaceButton, null, cyclist, CyclistActionType.FAST_PACE);
        SetAction(AttackButton, AttackButtonCooldownTimer, cyclist, CyclistActionType.ATTACK);
        SetAction(TeamAttackButton, TeamAttackButtonCooldownTimer, cyclist, CyclistActionType.TEAM_ATTACK);
        SetAction(SprintButton, SprintButtonCooldownTimer, cyclist, CyclistActionType.SPRINT);
        SetSupply(GelButton, GelButtonCooldownTimer, GelButtonCounterLabel, cyclist.ConsumableGelCount, cyclist.ConsumableGelRequestCooldownTimer);
        SetSupply(WaterButton, WaterButtonCooldownTimer, WaterButtonCounterLabel, cyclist.WaterBottleCount, cyclist.WaterBottleRequestCooldownTimer);
    }

    private static void SetAction(UIButton button, UISprite cooldownTimer, Cyclist cyclist, CyclistActionType type)
    {
        // PossibleActions is indexed by the enum's integer value, so its order must follow
        // CyclistActionType.
        CyclistAction action = cyclist.PossibleActions[(int)type];
        button.isEnabled = action.IsPossible();
        if (cooldownTimer == null)
            return;
        // The pace buttons pass no timer and only get enabled or disabled. The others show their
        // timer just while CooldownTime is above zero.
        cooldownTimer.gameObject.SetActive(action.CooldownTime > 0f);
        cooldownTimer.fillAmount = action.ActionCooldownTimePercentage;
    }

    private static void SetSupply(UIButton button, UISprite cooldownTimer, UILabel counter, int count, float cooldown)
    {
        // A supply needs stock and a finished cooldown. With count 2 and cooldown 0.5, the button
        // is disabled, its label still reads "2" and its timer shows.
        button.isEnabled = count > 0 && cooldown <= 0f;
        counter.text = count.ToString();
        cooldownTimer.gameObject.SetActive(cooldown > 0f);
    }

    private void Choose(UIButton button, CyclistState state)
    {
        CyclistPlayer cyclist = SelectedCyclist;
        // Checking isEnabled here makes a tap on a disabled button do nothing.
        if (cyclist == null || !button.isEnabled)
            return;
        Singleton<SoundManager>.Instance.PlaySound("BUTTON");
        // A null state, as gel and water pass, keeps the rider's current state, so only the sound,
        // the notice and the closing happen.
        if (state != null)
            cyclist.State = state;
        GameplayUI.Instance.SomeActionWheelButtonClicked();
        OnCloseClick();
    }

    public void OnSlowPaceClick() { Choose(SlowPaceButton, new CyclistSlowPaceState()); }
    public void OnRideAlongClick() { Choose(RideAlongButton, new CyclistRideAlongState()); }
    public void OnFastPaceClick() { Choose(FastPaceButton, new CyclistFastPaceState()); }
    public void OnAttackClick() { Choose(AttackButton, new CyclistAttackState()); }
    public void OnTeamAttackClick() { Choose(TeamAttackButton, new CyclistTeamAttackState()); }
    public void OnSprintClick() { Choose(SprintButton, new CyclistSprintState()); }

    public void OnGelClick()
    {
        CyclistPlayer cyclist = SelectedCyclist;
        // The gel is used first. If EatConsumableGel returns false, the wheel stays open and
        // GameplayUI is not told.
        if (cyclist != null && GelButton.isEnabled && cyclist.EatConsumableGel())
            Choose(GelButton, null);
    }

    public void OnWaterClick()
    {
        CyclistPlayer cyclist = SelectedCyclist;
        // As with gel, a false from DrinkWater leaves the wheel open and sends nothing.
        if (cyclist != null && WaterButton.isEnabled && cyclist.DrinkWater())
            Choose(WaterButton, null);
    }
}
