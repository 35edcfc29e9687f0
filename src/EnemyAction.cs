/*
 * Serializable enemy action: a probability, an actionType code and its turn actions.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyAction
{
    public int ActionProbability;
    public int actionType;
    public HighAction[] TurnActions;
}
