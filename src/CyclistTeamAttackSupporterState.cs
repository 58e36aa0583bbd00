using UnityEngine;

/// <summary>
/// Runs the TEAM_ATTACK_SUPPORT action: the rider follows a teammate's team attack at the attacker's
/// acceleration, until its own action or the attack ends.
/// </summary>
public class CyclistTeamAttackSupporterState : CyclistState
{
    private readonly CyclistTeamAttackState attack;

    public CyclistTeamAttackSupporterState(CyclistTeamAttackState attack)
    {
        this.attack = attack;
    }

    public Vector2 TeamAttackAcceleration
    {
        get { return attack.TeamAttackAcceleration; }
    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        return IsActionPossible(cyclistReference, CyclistActionType.TEAM_ATTACK_SUPPORT);
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.TEAM_ATTACK_SUPPORT);
    }
}
