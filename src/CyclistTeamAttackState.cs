using UnityEngine;

/// <summary>
/// Runs the TEAM_ATTACK action: the rider attacks with the nearest free teammate, who rides in
/// CyclistTeamAttackSupporterState on its wheel. Both go at the attacker's own acceleration.
/// </summary>
public class CyclistTeamAttackState : CyclistState
{
    private Cyclist supporter;

    public Vector2 TeamAttackAcceleration
    {
        get { return this.Cyclist.CalculateAcceleration(true); }
    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        return IsActionPossible(cyclistReference, CyclistActionType.TEAM_ATTACK);
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.TEAM_ATTACK);

        // The supporter is the teammate closest on the road that is not itself attacking.
        foreach (Cyclist teammate in cyclistReference.Team.Cyclists)
        {
            if (teammate == cyclistReference || teammate.Finished || teammate.IsOffensive())
                continue;
            if (supporter == null || Mathf.Abs(teammate.Position.x - cyclistReference.Position.x) < Mathf.Abs(supporter.Position.x - cyclistReference.Position.x))
                supporter = teammate;
        }
        if (supporter != null)
        {
            CyclistTeamAttackSupporterState support = new CyclistTeamAttackSupporterState(this);
            if (support.IsStatePossible(supporter))
                supporter.State = support;
        }
    }

    public override void OnExitState()
    {
        base.OnExitState();
        if (supporter != null && supporter.State is CyclistTeamAttackSupporterState)
            supporter.State = GetDefaultState(supporter);
    }
}
