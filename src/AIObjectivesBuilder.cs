/*
 * Builds the full set of AI objectives, one per value of AIObjectiveType, and attaches a list of
 * precondition checks to each. GetObjectives creates every objective and hands it to
 * CreatePreConditions, which picks checks by objective type. Those checks draw on the cyclist's
 * own data, the StatisticsHelper singleton and the current map. They are only stored here as
 * delegates and run later, when AIPreCondition.Validate is called with a cyclist and the
 * objective.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class AIObjectivesBuilder
{
    /// <summary>
    /// Returns a new list of new objective objects on each call, ordered by the enum's underlying
    /// values, each created with 0 as its second constructor argument.
    /// </summary>
    public static List<AIObjective> GetObjectives()
    {
        // this method builds all objectives PreConditions
        // precondition defines condition to add the objective in the possible/valid objectives list.
        List<AIObjective> objectives = new List<AIObjective>();

        foreach (AIObjectiveType type in Enum.GetValues(typeof(AIObjectiveType)))
        {
            AIObjective objective = new AIObjective(type, 0);
            CreatePreConditions(objective);
            objectives.Add(objective);
        }

        return objectives;
    }

    /// <summary>
    /// Adds the checks for one objective based on its Type. A type without a case here falls to the
    /// default branch and gets no preconditions added. Every lambda receives the cyclist as c and
    /// the objective as o, and none of them reads o.
    /// </summary>
    private static void CreatePreConditions(AIObjective objective)
    {
        // The singleton is fetched once per objective and captured by the lambdas below, so they
        // query this instance whenever they run later. GameplayController.Instance, by contrast,
        // is read afresh inside each map check.
        StatisticsHelper statistics = Singleton<StatisticsHelper>.Instance;

        switch (objective.Type)
        {
            // The win and defend cases for a jersey share the same virtual-jersey check, negated
            // for the win case. A cyclist who currently holds the virtual jersey can therefore
            // pass only the defend checks, and one who does not can pass only the win checks.
            case AIObjectiveType.WIN_THE_YELLOW_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.IsLeader));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.IsVirtualYellowJersey(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetYellow(c)));
                break;
            case AIObjectiveType.DEFEND_THE_YELLOW_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.IsLeader));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsVirtualYellowJersey(c)));
                break;
            case AIObjectiveType.WIN_THE_POLKA_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.CLIMBER));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.IsVirtualPolkaJersey(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetPolka(c)));
                // The climber objectives also need a valid polka gate ahead of the cyclist's
                // current x position. A null result means there is none, and the objective is
                // ruled out.
                objective.AddPreCondition(new AIPreCondition((c, o) => GameplayController.Instance.Map.GetNextValidPolkaGate(c.Position.x) != null));
                break;
            case AIObjectiveType.DEFEND_THE_POLKA_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.CLIMBER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsVirtualPolkaJersey(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => GameplayController.Instance.Map.GetNextValidPolkaGate(c.Position.x) != null));
                // IsPossibleToLostPolka is called without the cyclist, unlike the other statistics
                // checks in this case.
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToLostPolka()));

                break;
            case AIObjectiveType.WIN_THE_GREEN_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.SPRINTER));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.IsVirtualGreenJersey(c)));
                // The green jersey objectives have no gate check, unlike the polka ones.
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetGreen(c)));
                break;
            case AIObjectiveType.DEFEND_THE_GREEN_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.SPRINTER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsVirtualGreenJersey(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToLostGreen()));
                break;
            // No cyclist type or random roll is required here, so any cyclist can qualify on the
            // last stage while it has no winner.
            case AIObjectiveType.WIN_THE_LAST_ETAPE:
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.CurrentEtapeIsTheLastOne()));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.CurrentEtapeHasWinner()));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetFirstPlace(c)));
                break;
            case AIObjectiveType.WIN_SEVERAL_ETAPES:
                // Only ROULEUR and BAROUDEUR cyclists are eligible for the randomly rolled
                // stage-win objectives. This one also needs at least one stage already won.
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.ROULEUR || c.data.Type == CyclistType.BAROUDEUR));
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.EtapesWon > 0));
                // UnityEngine.Random.Range with int arguments excludes the upper bound and returns
                // 0 to 99, so this passes about 3 times in 100. A fresh number is drawn on each
                // evaluation, so the same cyclist can pass once and fail the next time.
                objective.AddPreCondition(new AIPreCondition((c, o) => UnityEngine.Random.Range(0, 100) < 3));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.CurrentEtapeHasWinner()));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetFirstPlace(c)));
                break;
            case AIObjectiveType.BE_TOP_FIVE_YELLOW_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.IsLeader));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetTopFiveYellow(c)));
                break;
            case AIObjectiveType.BE_TOP_FIVE_POLKA_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.CLIMBER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetTopFivePolka(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => GameplayController.Instance.Map.GetNextValidPolkaGate(c.Position.x) != null));
                break;
            case AIObjectiveType.BE_TOP_FIVE_GREEN_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.SPRINTER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetTopFiveGreen(c)));
                break;
            case AIObjectiveType.WIN_MATCHING_ETAPE:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.ROULEUR || c.data.Type == CyclistType.BAROUDEUR));
                objective.AddPreCondition(new AIPreCondition((c, o) => UnityEngine.Random.Range(0, 100) < 3));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.CurrentEtapeMatches(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.CurrentEtapeHasWinner()));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetFirstPlace(c)));
                break;
            case AIObjectiveType.WIN_MYTHICAL_ETAPE:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.ROULEUR || c.data.Type == CyclistType.BAROUDEUR));
                objective.AddPreCondition(new AIPreCondition((c, o) => UnityEngine.Random.Range(0, 100) < 3));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.CurrentEtapeIsMythical()));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.CurrentEtapeHasWinner()));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetFirstPlace(c)));
                break;
            case AIObjectiveType.WIN_THE_WHITE_JERSEY:
                // Age below 26 means a cyclist aged 25 qualifies and one aged 26 does not.
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Age < 26));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.IsVirtualWhiteJersey(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetWhite(c)));
                break;
            case AIObjectiveType.DEFEND_THE_WHITE_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Age < 26));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsVirtualWhiteJersey(c)));
                break;
            case AIObjectiveType.WIN_CURRENT_ETAPE:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.ROULEUR || c.data.Type == CyclistType.BAROUDEUR));
                objective.AddPreCondition(new AIPreCondition((c, o) => UnityEngine.Random.Range(0, 100) < 3));
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.CurrentEtapeHasWinner()));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetFirstPlace(c)));
                break;
            case AIObjectiveType.BE_TOP_50_YELLOW_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.IsLeader));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.IsPossibleToGetTop50Yellow(c)));
                break;
            case AIObjectiveType.BE_TOP_50_POLKA_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.CLIMBER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetTop50Polka(c)));
                objective.AddPreCondition(new AIPreCondition((c, o) => GameplayController.Instance.Map.GetNextValidPolkaGate(c.Position.x) != null));
                break;
            case AIObjectiveType.BE_TOP_50_GREEN_JERSEY:
                objective.AddPreCondition(new AIPreCondition((c, o) => c.data.Type == CyclistType.SPRINTER));
                objective.AddPreCondition(new AIPreCondition((c, o) => statistics.HasEnoughRemainingPointsToGetTop50Green(c)));
                break;
            case AIObjectiveType.SAVE_ENERGY:
                // Applies to any cyclist for whom IsLastOne is false.
                objective.AddPreCondition(new AIPreCondition((c, o) => !statistics.IsLastOne(c)));
                break;
            case AIObjectiveType.DO_NOT_FINISH_LAST_ONE:
                // Its single condition always returns true, so it never rules a cyclist out.
                objective.AddPreCondition(new AIPreCondition((c, o) => true));
                break;
            default:
                break;
        }
    }
}
