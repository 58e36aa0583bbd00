using System;
using UnityEngine;

/// <summary>
/// Tutorial stage 2: attack, team attack, slow pace, and the sprint with its QTE taps.
/// </summary>
public class GameplayControllerHandlerTutorial2 : GameplayControllerHandlerGeneric
{
    private const string ISSUE = "Tutorial stages 1-4";

    public enum Tutorial2Steps
    {
        WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK,
        WAITING_TO_CHOSE_ATTACK_ACTION,
        SHOW_COOLDOWN_METTER,
        SHOW_CROWD_BOOST,
        ANIMATIONS_AND_HARDER_ACTIONS,
        WAITING_TO_OPEN_ACTION_WHEEL_TO_TEAM_ATTACK,
        WAITING_TO_CHOSE_TEAM_ATTACK_ACTION,
        WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_PACE,
        WAITING_TO_CHOSE_SLOW_PACE_ACTION,
        WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT,
        WAITING_TO_CHOSE_SPRINT_ACTION,
        QTE_1,
        QTE_WAITING_FOR_1_TAP,
        QTE_2,
        QTE_WAITING_FOR_2_TAP,
        QTE_3,
        QTE_WAITING_FOR_3_TAP,
        QTE_4,
        QTE_WAITING_FOR_4_TAP,
        NONE = 1000
    }

    public Tutorial2Steps Step = Tutorial2Steps.NONE;
    public Cyclist MainCyclist;
    public Cyclist TeammateCyclist;
    public bool QTEButtonTappedEarly;

    public GameplayControllerHandlerTutorial2(GameplayController Adapter) : base(Adapter) { }

    public void JumpToNextTutorialStep() { throw new NotImplementedException(ISSUE); }
}
