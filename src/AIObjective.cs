/*
 * AIManager.GetStrategy asks each objective, in list order, whether a rider qualifies; the first
 * that answers yes is used. Qualifying needs a CyclistValue at least MinCyclistValor and every
 * precondition added through AddPreCondition to pass.
 */
using System;
using System.Collections.Generic;

// The objective represents an objective for the neural net and the pre conditions for it to happen

public class AIObjective
{
    private AIObjectiveType type;
    private int minCyclistValor;
    private List<AIPreCondition> preConditions = new List<AIPreCondition>();
    
    public AIObjective(AIObjectiveType type, int minCyclistValor)
    {
        this.type = type;
        this.minCyclistValor = minCyclistValor;
    }
    
    public AIObjectiveType Type
    {
        get
        {
            return this.type;
        }
    }
    
    public int MinCyclistValor
    {
        get
        {
            return this.minCyclistValor;
        }
    }
    
    public void AddPreCondition(AIPreCondition preCondition)
    {
        this.preConditions.Add(preCondition);
    }
    
    public bool IsPossible(Cyclist c)
    {
        // The value threshold is checked first. A rider of value 65 against a minimum of 70 fails
        // without any precondition being run.
        if (c.data.CyclistValue < minCyclistValor)
        {
            return false;
        }
    
        // Preconditions run in the order they were added and stop at the first failure; with none
        // added, only the value check applies. Each one receives this objective, so it can read
        // its type.
        foreach (var preCondition in preConditions)
        {
            if (!preCondition.Validate(c, this))
            {
                return false;
            }
        }
        
        return true;
    }
}
