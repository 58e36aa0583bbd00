/*
 * Drives one AI rider. Update counts down a reaction timer and calls TakeAction each time it runs
 * out. TakeAction encodes the rider, road, stage, peloton position, rival and target point into
 * twelve numbers and runs them through the objective's neural network. It then draws one of nine
 * actions at random, weighted by the network's outputs, and assigns a new state object for that
 * action to the cyclist. It sends the input and output vectors and the action name to
 * AIDebugManager. The Get...Description methods format the objective, point of interest and rival
 * for AIDebugWindow.
 */
using UnityEngine;
using Encog.Neural.Networks.Layers;
using Encog.Engine.Network.Activation;
using Encog.Neural.Networks;
using Encog.Neural.Networks.Training.Propagation.Resilient;
using Encog.Neural.Data.Basic;
using Encog.Util.Simple;
using Encog.Neural.Networks.Training.Strategy;
using System.Linq;
using System;

public class AICyclistStrategy : CyclistStrategy
{	
	/// <summary>
	/// Read by GetObjectiveDescription and by the debug message in TakeAction, so it must be
	/// non-null.
	/// </summary>
	public AIObjective objective;
	AIRival rival;
	/// <summary>
	/// Target along the route; TakeAction sets it to null once the rider is level with it or past
	/// it, and it is never reassigned afterwards.
	/// </summary>
	public AIPointOfInterest Poi;

	/// <summary>
	/// AIManager passes the same network instance to every strategy whose objective has the same
	/// type.
	/// </summary>
	BasicNetwork nn;
	
	public AICyclistStrategy(AIObjective objective, CyclistNPC cyclist, AIRival rival, AIPointOfInterest poi, BasicNetwork nn):base(cyclist)
	{
		this.objective = objective;
		this.rival = rival;
		this.Poi = poi;
		this.nn = nn;
		
		// Clamps 10 - Reactiveness to 1..10, then subtracts 1, giving a level from 0 to 9. A more
		// reactive rider gets a lower level.
		float reactivenessLevel = (Mathf.Min(10, Mathf.Max(1, 10 - cyclist.data.Reactiveness)) - 1);
		// Maps level 0..9 linearly onto 20..40. For Reactiveness 7: 10 - 7 = 3, so the level is 2
		// and the time is 2 * 20 / 9 + 20 ≈ 24.4. Reactiveness 9 or more gives 20; 0 or less gives
		// 40.
		this.reactingTime = reactivenessLevel * (40f - 20f) / 9f + 20f;
		// Starting the timer full means the first decision waits one whole reaction period.
		timerControl = this.reactingTime;
    }
    
    /// <summary>
    /// Time left before the next decision; it is reduced in Update and refilled after each
    /// decision.
    /// </summary>
    float timerControl;
    float reactingTime;
    
    public override void Update()
    {
       	// Scaling by the fast-forward speed keeps decisions in step with the simulation when it
       	// runs faster.
       	timerControl -= cyclist.TimeAccumulator * GameplayController.Instance.GetFastForwardingSpeed();
		if (timerControl < 0)
        {
            // Adding the period instead of resetting keeps the overshoot. With period 24 and timer
            // -3, the next decision comes after 21. At most one decision is taken per Update.
            timerControl += reactingTime;
			TakeAction();
		}
	}

    public override void TakeAction()
    {
        Map map = GameplayController.Instance.Map;
        
        // Entries 8 to 11 are flags that stay 0.0 unless their condition is set below.
        double[] input = new double[12];
        string inputStr = string.Empty;
        string outputStr = string.Empty;
        
        // Neural Network Input
        
        // Data
        // 0
        input[0] = cyclist.data.Energy / 10000f;
        
        // 1
        float distanceToPoi = 0.0f;
        if (Poi != null)
        {
            // A positive difference means the point of interest is ahead along x.
            distanceToPoi = Poi.GetPosition().x - cyclist.Position.x;
            if (distanceToPoi > 0f)
            {
                // The scene distance is converted to km or miles and reduced to a band: the nearer
                // the target, the higher the value. Input 5 later takes the band alone, while
                // input 1 adds energy to it.
                distanceToPoi = map.SceneDistanceInKmOrMiles(distanceToPoi);
                if (distanceToPoi <= 5.0f)
                {
                    distanceToPoi = 1.0f;
                }
                else if (distanceToPoi <= 20.0f)
                {
                    distanceToPoi = 0.83f;
                }
                else if (distanceToPoi <= 50.0f)
                {
                    distanceToPoi = 0.66f;
                }
                else if (distanceToPoi <= 75.0f)
                {
                    distanceToPoi = 0.50f;
                }
                else if (distanceToPoi <= 100.0f)
                {
                    distanceToPoi = 0.33f;
                }
                else
                {
                    distanceToPoi = 0.16f;
                }
                // Band plus energy, capped at 1. A target 30 away (band 0.66) with energy 4000
                // (0.4) gives 1.06, which is capped to 1.0.
                input[1] = Math.Min(1.0, distanceToPoi + input[0]);
            }
            else
            {
                // The rider has reached or passed the target. Clearing Poi makes inputs 1, 5 and
                // 11 zero from now on and makes the debug labels show no point of interest.
                distanceToPoi = 0.0f;
                input[1] = 0.0;
                this.Poi = null;
            }
        }
        else
        {
            input[1] = 0.0;
        }
        
        // 2
        if (cyclist.data.Type == CyclistType.SPRINTER)
        {
            // Rider type on a four-step scale; any type other than the three tested maps to 1.0.
            input[2] = 0.0;
        }
        else if (cyclist.data.Type == CyclistType.ROULEUR)
        {
            input[2] = 0.33;
        }
        else if (cyclist.data.Type == CyclistType.BAROUDEUR)
        {
            input[2] = 0.66;
        }
        else
        {
            input[2] = 1.0;
        }
        
        // 3
        MapRoadType currentRoadType = cyclist.GetCurrentAverageRoadType();
        if (currentRoadType == MapRoadType.FLAT)
        {
            // Current road type on a five-step scale; every type not tested, including any beyond
            // light descent, maps to 1.0.
            input[3] = 0.0;
        }
        else if (currentRoadType == MapRoadType.LIGHT_ASC)
        {
            input[3] = 0.25;
        }
        else if (currentRoadType == MapRoadType.HARD_ASC)
        {
            input[3] = 0.50;
        }
        else if (currentRoadType == MapRoadType.LIGHT_DESC)
        {
            input[3] = 0.75;
        }
        else
        {
            input[3] = 1.0;
        }
        
        // 4
        EtapeTerrainType terrainType = map.EtapeData.TerrainType;
        if (terrainType == EtapeTerrainType.LIGHT_TERRAIN)
        {
            // Stage terrain on a five-step scale; the remaining terrain types fall to 1.0.
            input[4] = 0.0;
        }
        else if (terrainType == EtapeTerrainType.KAROO)
        {
            input[4] = 0.25;
        }
        else if (terrainType == EtapeTerrainType.HARD_TERRAIN)
        {
            input[4] = 0.50;
        }
        else if (terrainType == EtapeTerrainType.VERY_HARD_TERRAIN)
        {
            input[4] = 0.75;
        }
        else
        {
            input[4] = 1.0;
        }
        
        // 5
        input[5] = distanceToPoi;
        
        // 6
        Group peloton = GameplayController.Instance.Groups.Find(p => (p.Type == GroupType.PELOTON));
        // Riders outside the peloton, or in it but attacking, get only two values: at or behind
        // the peloton's GroupBegining, or beyond it.
        if (cyclist.Group == null || cyclist.Group.Type != GroupType.PELOTON || cyclist.IsOffensive())
        {
            if (cyclist.gameObject.transform.localPosition.x <= peloton.GroupBegining)
            {
                input[6] = 0.16;
            }
            else
            {
                input[6] = 1.0;
            }
        }
        else
        {			
            // Inside the peloton, GroupEnding is its forward edge: at or past it gives 0.83, and
            // anywhere else the position is mapped into 0.33..0.66.
            if (cyclist.gameObject.transform.localPosition.x >= peloton.GroupEnding)
            {
                input[6] = 0.83;
            }
            else
            {
                float selectValueMin = 0.33f;
                float selectValueMax = 0.66f;
                // The clamp to the peloton's span keeps the interpolation within 0.33..0.66.
                float cyclistPos = Math.Min(peloton.GroupEnding, Math.Max(peloton.GroupBegining, cyclist.gameObject.transform.localPosition.x)) - peloton.GroupBegining;
                // Linear from Begining to Ending. With Begining 100, Ending 140 and x 120:
                // cyclistPos is 20, so 0.33 / 40 * 20 + 0.33 = 0.495.
                float selectValue = (((selectValueMax - selectValueMin) / (peloton.GroupEnding - peloton.GroupBegining)) * cyclistPos + selectValueMin);
                input[6] = selectValue;
            }			
        }
        
        // 7
        if (cyclist.Group != null && cyclist.Group.Type == GroupType.PELOTON)
        {
            // Riding in the peloton means no gap to it.
            input[7] = 0.0;
        }
        else
        {
            // One row of gap settings per terrain type, indexed by the enum's integer value; only
            // the first two entries are used.
            int[] distancesData = GameDataManager.Instance.GapOverPelotonParameters[(int)GameplayController.Instance.Map.EtapeData.TerrainType];
            float distanceToPeloton = cyclist.gameObject.transform.localPosition.x - peloton.GroupEnding;
            distanceToPeloton = GameplayController.Instance.Map.SceneDistanceInKmOrMiles(distanceToPeloton);
            // Each setting is divided by 3600 and multiplied by 30 before comparison. A setting of
            // 120 gives a threshold of 1.0. A rider behind the peloton has a negative gap and
            // always falls in the first band.
            if (distanceToPeloton <= distancesData[0] / 3600f * 30)
            {
                input[7] = 0.33;
            }
            else if (distanceToPeloton <= distancesData[1] / 3600f * 30)
            {
                input[7] = 0.66;
            }
            else
            {
                input[7] = 1.0;
            }
        }
        
        // 8
        if (rival != null && rival.IsLeaderFromCyclist(cyclist))
        {
            // With no rival, inputs 8 to 10 stay at 0.
            input[8] = 1.0;
        }
        
        // 9
        if (rival != null && rival.IsPreparingToAttack())
        {
            input[9] = 1.0;
        }
        
        // 10
        if (rival != null && rival.IsOffensive())
        {
            input[10] = 1.0;
        }

        // 11
        if (Poi != null && Poi.IsFinishingLine())
        {
            input[11] = 1.0;
        }

        // Builds a one-decimal, comma-separated string of the inputs; it is used only for the
        // debug log.
        for (int i = 0; i < 12; i++)
        {
            inputStr += string.Format("{0:0.0}", input[i]);
            if (i < 11)
            {
                inputStr += ", ";
            }
        }
        
        // Neural Network Output
        // 0 - Slow pace
        // 1 - Ride 
        // 2 - Ride forcing
        // 3 - Attack!
        // 4 - Sprint!
        // 5 - Reorder pelotton in middle
        // 6 - Reorder pelotton on front
        // 7 - Ride ahead
        // 8 - Regrouping
        
        double[] output = new double[9];       
        // The network fills all nine entries of output.
        nn.Compute(input, output);
        // Negative outputs are cut to zero so that the rest can serve as sampling weights.
        output = output.Select(d => d < 0 ? 0.0 : d).ToArray();
                
        for (int i = 0; i < output.Length; i++)
        {
        	outputStr += string.Format("{0:0.0}", output[i]);
            if (i < output.Length-1)
            {
                outputStr += ", ";
            }
        }
        
        Singleton<AIDebugManager>.Instance.AddNeuralInfo(cyclist.data.CyclistId, inputStr, outputStr);

        // Action 1 (ride) is kept when the outputs are too weak to sample from, and also when no
        // cumulative sum reaches the random draw.
        int actionType = 1;
        double totalAction = output.Sum();
        // With a total above 0.1, the outputs are normalised to sum to 1 and used as a probability
        // distribution.
        if (totalAction > 0.1)
        {
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = output[i] / totalAction;
            }

            // Roulette draw: the first action whose cumulative weight reaches the random value
            // wins. Weights [0, 0.2, 0.6, 0.2, ...] with a draw of 0.5 give cumulative sums 0,
            // 0.2, 0.8, so action 2 is chosen.
            double rand = UnityEngine.Random.value;
            double sumRand = 0;
            for (int i = 0; i < output.Length; i++)
            {
                sumRand += output[i];
                if (rand <= sumRand)
                {
                    actionType = i;
                    break;
                }
            }
        }

        Singleton<AIDebugManager>.Instance.AddMessage(cyclist.data.CyclistId, objective.Type + ": " + (AICyclistActionType)actionType);

        // Apply action type
        switch ((AICyclistActionType)actionType)
        {
            case AICyclistActionType.SLOW_DOWN:
                // The index is cast straight to AICyclistActionType, so output position i selects
                // the enum member with value i. Each decision assigns a fresh state object; an
                // index with no case leaves the state unchanged.
                cyclist.State = new CyclistSlowPaceState();
                break;
                
            case AICyclistActionType.RIDE:
                cyclist.State = new CyclistRideAlongState();
                break;
                
            case AICyclistActionType.RIDE_STRONG:
                cyclist.State = new CyclistFastPaceState();
                break;
                
            case AICyclistActionType.ATTACK:
                cyclist.State = new CyclistAttackState();
                break;
                
            case AICyclistActionType.SPRINT:
                cyclist.State = new CyclistSprintState();
                break;
                
            case AICyclistActionType.REPOSITION_PELOTON_MIDDLE:
                cyclist.State = new CyclistRepositionInPelotonState(GroupPositioning.MIDDLE);
                break;
                
            case AICyclistActionType.REPOSITION_PELOTON_FRONT:
                cyclist.State = new CyclistRepositionInPelotonState(GroupPositioning.FRONT);
                break;
                
            case AICyclistActionType.REPOSITION_PELOTON_AHEAD:
                cyclist.State = new CyclistRepositionInPelotonState(GroupPositioning.AHEAD);
                break;
                
            case AICyclistActionType.REGROUP:
                cyclist.State = new CyclistRegroupState();
                break;
        }
    }
        
    public string GetObjectiveDescription()
    {
        return objective.Type.ToString();
    }
    
    /// <summary>
    /// The distance is formatted with "{0:00}", which rounds to a whole number of at least two
    /// digits. It can be negative until the next TakeAction clears a passed target.
    /// </summary>
    public string GetPoiTitleDescription()
    {
        if (Poi == null)
        {
            return "Current POI:";
        }
        float distanceToPoi = GameplayController.Instance.Map.SceneDistanceInKmOrMiles(Poi.GetPosition().x - this.cyclist.transform.localPosition.x);
        return "Current POI (" + string.Format("{0:00}", distanceToPoi) + " km):";
    }
    
    /// <summary>
    /// A gate is shown as the finish line or by its data type; any other kind of target is shown by
    /// its runtime type name.
    /// </summary>
    public string GetPoiDescription()
    {
        if (Poi == null)
        {
            return "---";
        }
        else if (Poi is Gate)
        {
            Gate gate = (Gate)Poi;
            if (Poi.IsFinishingLine())
            {
                return "Finish Line";
            }
            else
            {
                return "" + gate.Data.Type;
            }
        }
        else
        {
            return Poi.GetType().ToString();
        }
    }
    
    /// <summary>
    /// Shows the rider's three-digit id, name and 1-based position in the gameplay cyclist list; a
    /// rider absent from the list shows #0.
    /// </summary>
    public string GetRivalDescription()
    {
        if (rival == null)
        {
            return "---";
        }
        if (rival is Cyclist)
        {
            int index = GameplayController.Instance.Cyclists.IndexOf(((Cyclist)rival)) + 1; 
            return  "[" + string.Format("{0:000}", ((Cyclist)rival).data.CyclistId) + "] " + ((Cyclist)rival).data.FullName + " #" + index;
        }
        else
        {
            return rival.GetType().ToString();
        }
    }
    
    /// <summary>
    /// Shows the rival's rider type and adds a leader mark; a rival that is not a Cyclist is shown
    /// by its type name.
    /// </summary>
    public string GetRivalSpecialityDescription()
    {
        if (rival == null)
        {
            return "---";
        }
        if (rival is Cyclist)
        {
            Cyclist cyclist = (Cyclist)rival;
            string name = "" + cyclist.data.Type;
            if (cyclist.data.IsLeader)
            {
                name += " (LEADER)";
            }
            return name;
        }
        else
        {
            return rival.GetType().ToString();
        }
    }
}
