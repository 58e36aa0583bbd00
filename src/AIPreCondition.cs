/*
 * Wraps one delegate taking a cyclist and an objective and returning a bool. Validate only invokes
 * it with the same arguments, so the delegate decides the result.
 */
using UnityEngine;
using System;

public class AIPreCondition
{
    #region Attributes

    public Func<Cyclist, AIObjective, bool> Validation;

    #endregion

    #region Constructor

    public AIPreCondition(Func<Cyclist, AIObjective, bool> validationMethod)
    {
        this.Validation = validationMethod;
    }

    #endregion

    #region Methods

    public bool Validate(Cyclist cyclist, AIObjective objective)
    {
        return this.Validation.Invoke(cyclist, objective);
    }

    #endregion
}
