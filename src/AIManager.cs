/*
 * Builds and hands out AI strategies. Init loads the objective list once, and one neural network
 * per objective type, from files named after AIObjective_NNFile.nn_file. GetStrategy picks an
 * objective for an NPC, fixed in tutorials, otherwise the first one it qualifies for in list
 * order. GetPointOfInterest and GetRival then resolve a target point and a rival for that
 * objective. The three results and the objective's network go into a new AICyclistStrategy. Init
 * must run before GetStrategy, since both lists are used unchecked.
 */
using Encog.Neural.Networks;
using System.Collections.Generic;
using System;
using Encog.Neural.Networks.Training.Propagation.Resilient;
using Encog.Neural.Networks.Training.Strategy;
using Encog.Neural.Data.Basic;
using UnityEngine;
using Encog.Util.Simple;

public class AIManager: Singleton<AIManager>
{
    private List<AIObjective> objectives;
    /// <summary>
    /// Indexed by the integer value of AIObjectiveType, so the enum's values must run from 0 to
    /// count - 1.
    /// </summary>
    private BasicNetwork[] nns;
    /// <summary>
    /// Guards Init so that a repeated call does not reload the networks.
    /// </summary>
    private bool initialized;
    
    protected AIManager()
    {
    }
    
    public void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        
        objectives = AIObjectivesBuilder.GetObjectives();
        
        nns = new BasicNetwork[Enum.GetValues(typeof(AIObjectiveType)).Length];
        foreach (AIObjectiveType type in Enum.GetValues(typeof(AIObjectiveType)))
        {
            // The file number is looked up per objective type and written with two digits, e.g. 7
            // becomes "objective_07", so types can share a network file.
            string file = "objective_" + (string.Format("{0:00}", AIObjective_NNFile.nn_file[(int)type]));
            BasicNetwork nn = EgReader.loadNeuralNetwork(file);
            nns[(int)type] = nn;
        }
    }
    
    public void Update()
    {
    }
       
    public CyclistStrategy GetStrategy(CyclistNPC c)
    {
        CyclistStrategy strategy = null;
        // In a tutorial, every NPC gets the objective at position 19 of the list (a list position,
        // not an enum value), without checking IsPossible.
        if (GameplayController.Instance != null && GameplayController.Instance.IsTutorial)
        {
            AIObjective objective = objectives[19];
            AIPointOfInterest poi = GetPointOfInterest(objective, c);
            AIRival rival = GetRival(objective, c);
            return new AICyclistStrategy(objective, c, rival, poi, nns[(int)objective.Type]);
        }
        // List order sets priority: the first possible objective wins. When none is possible, null
        // is returned.
        foreach (var objective in objectives)
        {
            if (objective.IsPossible(c))
            {
                AIPointOfInterest poi = GetPointOfInterest(objective, c);
                AIRival rival = GetRival(objective, c);
                            
                strategy = new AICyclistStrategy(objective, c, rival, poi, nns[(int)objective.Type]);
                break;
            }
        }
        return strategy;
    }
    
    /// <summary>
    /// Resolves the target point for an objective. Polka and green objectives take the next valid
    /// gate of that kind from the rider's x position. Finish-based objectives take the finishing
    /// line. Saving energy, or any type not listed, gives null.
    /// </summary>
    public AIPointOfInterest GetPointOfInterest(AIObjective obj, CyclistNPC c)
    {
        AIPointOfInterest result = null;
        Map map = GameplayController.Instance.Map;
        switch (obj.Type)
        {
            case AIObjectiveType.WIN_THE_YELLOW_JERSEY:
            case AIObjectiveType.DEFEND_THE_YELLOW_JERSEY:
                result = map.FinishingLine;
            break;
            
            case AIObjectiveType.WIN_THE_POLKA_JERSEY:
            case AIObjectiveType.DEFEND_THE_POLKA_JERSEY:
                // The gate is looked up from the rider's current x, so a later strategy for the
                // same rider can get a gate further along.
                result = map.GetNextValidPolkaGate(c.Position.x);
            break;
            
            case AIObjectiveType.WIN_THE_GREEN_JERSEY:
            case AIObjectiveType.DEFEND_THE_GREEN_JERSEY:
                result = map.GetNextValidGreenGate(c.Position.x);
            break;
            
            case AIObjectiveType.WIN_THE_LAST_ETAPE:
            case AIObjectiveType.WIN_SEVERAL_ETAPES:
            case AIObjectiveType.BE_TOP_FIVE_YELLOW_JERSEY:
                result = map.FinishingLine;
            break;
            
            case AIObjectiveType.BE_TOP_FIVE_POLKA_JERSEY:
                result = map.GetNextValidPolkaGate(c.Position.x);
            break;
            
            case AIObjectiveType.BE_TOP_FIVE_GREEN_JERSEY:
                result = map.GetNextValidGreenGate(c.Position.x);
            break;
            
            case AIObjectiveType.WIN_MATCHING_ETAPE:
            case AIObjectiveType.WIN_MYTHICAL_ETAPE:
            case AIObjectiveType.WIN_THE_WHITE_JERSEY:
            case AIObjectiveType.DEFEND_THE_WHITE_JERSEY:
            case AIObjectiveType.WIN_CURRENT_ETAPE:
            case AIObjectiveType.BE_TOP_50_YELLOW_JERSEY:
                result = map.FinishingLine;
            break;
            
            case AIObjectiveType.BE_TOP_50_POLKA_JERSEY:
                result = map.GetNextValidPolkaGate(c.Position.x);
            break;
            
            case AIObjectiveType.BE_TOP_50_GREEN_JERSEY:
                result = map.GetNextValidGreenGate(c.Position.x);
            break;
            
            case AIObjectiveType.SAVE_ENERGY:
            break;
            
            case AIObjectiveType.DO_NOT_FINISH_LAST_ONE:
                result = map.FinishingLine;
            break;
        }
        
        return result;
    }
    
    /// <summary>
    /// Chooses a rider to measure against. Objectives to win a jersey take rank 0 of that
    /// classification, or rank 1 if the NPC holds it. Objectives to defend one do the reverse. When
    /// a polka or green classification has no points yet, and for stage objectives, the first entry
    /// of the gameplay cyclist list is used, or the second if that is the NPC. Saving energy gives
    /// null.
    /// </summary>
    public AIRival GetRival(AIObjective obj, CyclistNPC c)
    {   
        AIRival result = null;
        StatisticsHelper helper = Singleton<StatisticsHelper>.Instance;
        int index = -1;
        int rivalIndex = -1;
        switch (obj.Type)
        {
            case AIObjectiveType.WIN_THE_YELLOW_JERSEY:
            {
                result = helper.GetYellowJersey(0);
                if (result == c)
                {
                    result = helper.GetYellowJersey(1);
                }
            }
            break;
            
            case AIObjectiveType.DEFEND_THE_YELLOW_JERSEY:
            {
                // The defender watches the second-placed rider, or the leader if the defender is
                // itself second.
                result = helper.GetYellowJersey(1);
                if (result == c)
                {
                    result = helper.GetYellowJersey(0);
                }
            }
            break;
            
            case AIObjectiveType.WIN_THE_POLKA_JERSEY:
            {
                // Zero points at rank 0 means nobody has scored in this classification yet, so it
                // falls back to the cyclist list.
                if (helper.GetPolkaJersey(0).VirtualPolkaPoints > 0)
                {
                    result = helper.GetPolkaJersey(0);
                    if (result == c)
                    {
                        result = helper.GetPolkaJersey(1);
                    }
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.DEFEND_THE_POLKA_JERSEY:
            {
                if (helper.GetPolkaJersey(0).VirtualPolkaPoints > 0)
                {
                    result = helper.GetPolkaJersey(1);
                    if (result == c)
                    {
                        result = helper.GetPolkaJersey(0);
                    }
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.WIN_THE_GREEN_JERSEY:
            {
                if (helper.GetGreenJersey(0).VirtualGreenPoints > 0)
                {
                    result = helper.GetGreenJersey(0);
                    if (result == c)
                    {
                        result = helper.GetGreenJersey(1);
                    }
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.DEFEND_THE_GREEN_JERSEY:
            {
                if (helper.GetGreenJersey(0).VirtualGreenPoints > 0)
                {
                    result = helper.GetGreenJersey(1);
                    if (result == c)
                    {
                        result = helper.GetGreenJersey(0);
                    }
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.WIN_THE_LAST_ETAPE:
            {
                result = GameplayController.Instance.Cyclists[0];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[1];
                }
            }
            break;
            
            case AIObjectiveType.WIN_SEVERAL_ETAPES:
            {
                result = GameplayController.Instance.Cyclists[0];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[1];
                }
            }
            break;
            
            case AIObjectiveType.BE_TOP_FIVE_YELLOW_JERSEY:
            {
                index = helper.GetYellowIndex(c);
                // A rider behind the leader takes the rider just ahead, at most fifth place: index 3
                // gives 2, index 9 gives 4. The leader takes fixed rank 2.
                rivalIndex = index >= 1 ? Math.Min(4, index - 1) : 2;
                result = helper.GetYellowJersey(rivalIndex);
            }
            break;
            
            case AIObjectiveType.BE_TOP_FIVE_POLKA_JERSEY:
            {
                // Same rank rule as the yellow top-five case, applied to the polka ranking once
                // points exist.
                if (helper.GetPolkaJersey(0).VirtualPolkaPoints > 0)
                {
                    index = helper.GetPolkaIndex(c);
                    rivalIndex = index >= 1 ? Math.Min(4, index - 1) : 2;
                    result = helper.GetPolkaJersey(rivalIndex);
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.BE_TOP_FIVE_GREEN_JERSEY:
            {
                // Same rank rule again, on the green ranking.
                if (helper.GetGreenJersey(0).VirtualGreenPoints > 0)
                {
                    index = helper.GetGreenIndex(c);
                    rivalIndex = index >= 1 ? Math.Min(4, index - 1) : 2;
                    result = helper.GetGreenJersey(rivalIndex);
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.WIN_MATCHING_ETAPE:
            {
                result = GameplayController.Instance.Cyclists[0];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[1];
                }
            }
            break;
            
            case AIObjectiveType.WIN_MYTHICAL_ETAPE:
            {
                result = GameplayController.Instance.Cyclists[0];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[1];
                }
            }
            break;
            
            case AIObjectiveType.WIN_THE_WHITE_JERSEY:
            {
                result = helper.GetWhiteJersey(0);
                if (result == c)
                {
                    result = helper.GetWhiteJersey(1);
                }
            }
            break;
            
            case AIObjectiveType.DEFEND_THE_WHITE_JERSEY:
            {                
                result = helper.GetWhiteJersey(1);
                if (result == c)
                {
                    result = helper.GetWhiteJersey(0);
                }
            }
            break;
            
            case AIObjectiveType.WIN_CURRENT_ETAPE:
            {
                result = GameplayController.Instance.Cyclists[0];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[1];
                }
            }
            break;
            
            case AIObjectiveType.BE_TOP_50_YELLOW_JERSEY:
            {
                index = helper.GetYellowIndex(c);
                // From index 5 on, the rider just ahead, at most 50th place: index 7 gives 6, index
                // 80 gives 49. A rider in the top five takes fixed rank 6.
                rivalIndex = index >= 5 ? Math.Min(49, index - 1) : 6;
                result = helper.GetYellowJersey(rivalIndex);
            }
            break;
            
            case AIObjectiveType.BE_TOP_50_POLKA_JERSEY:
            {
                // The top-50 rank rule, applied to polka once points exist; before that, the
                // cyclist list fallback.
                if (helper.GetPolkaJersey(0).VirtualPolkaPoints > 0)
                {
                    index = helper.GetPolkaIndex(c);
                    rivalIndex = index >= 5 ? Math.Min(49, index - 1) : 6;
                    result = helper.GetPolkaJersey(rivalIndex);
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.BE_TOP_50_GREEN_JERSEY:
            {
                // The top-50 rank rule on the green ranking, with the same fallback.
                if (helper.GetGreenJersey(0).VirtualGreenPoints > 0)
                {
                    index = helper.GetGreenIndex(c);
                    rivalIndex = index >= 5 ? Math.Min(49, index - 1) : 6;
                    result = helper.GetGreenJersey(rivalIndex);
                }
                else
                {
                    result = GameplayController.Instance.Cyclists[0];
                    if (result == c)
                    {
                        result = GameplayController.Instance.Cyclists[1];
                    }
                }
            }
            break;
            
            case AIObjectiveType.SAVE_ENERGY:
            break;
            
            case AIObjectiveType.DO_NOT_FINISH_LAST_ONE:
            {
                // Avoiding last place sets the rival to the final entry of the cyclist list, or
                // the one before it if that entry is the NPC.
                result = GameplayController.Instance.Cyclists[GameplayController.Instance.Cyclists.Count - 1];
                if (result == c)
                {
                    result = GameplayController.Instance.Cyclists[GameplayController.Instance.Cyclists.Count - 2];
                }
            }
            break;
        }
        
        return result;
    }
}
