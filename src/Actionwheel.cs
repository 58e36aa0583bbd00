using System;
using UnityEngine;

/// <summary>
/// The action wheel of the race: choosing an action sets the selected rider's state, then tells
/// GameplayUI.SomeActionWheelButtonClicked.
/// </summary>
public class Actionwheel : MonoBehaviour
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

    public UIButton SlowPaceButton, RideAlongButton, FastPaceButton, AttackButton, TeamAttackButton, SprintButton, GelButton, WaterButton;
    public UISprite SlowPaceButtonSprite, RideAlongButtonSprite, FastPaceButtonSprite;
    public GameObject SprintButtonIcon, TeamAttackButtonIcon, AttackButtonIcon, GelButtonIcon, WaterButtonIcon;
    public UISprite SprintButtonIconSprite, TeamAttackButtonIconSprite, AttackButtonIconSprite;
    public UISprite SprintButtonCooldownTimer, TeamAttackButtonCooldownTimer, AttackButtonCooldownTimer, GelButtonCooldownTimer, WaterButtonCooldownTimer;
    public UILabel GelButtonCounterLabel, WaterButtonCounterLabel;
    public GameObject AttackButtonGlow, GelButtonGlow, WaterButtonGlow;

    public void Show(bool show) { throw new NotImplementedException(ISSUE); }
    public void OnCloseClick() { throw new NotImplementedException(ISSUE); }
}
