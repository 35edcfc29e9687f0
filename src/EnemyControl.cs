/*
 * Plays and runs an enemy's actions turn by turn. SetEnemy builds a list holding one weighted
 * random pick from each non-null ActionTurn1 to ActionTurn10 slot. indexofAction walks this list,
 * and once it passes the end the list is rebuilt with new picks. PlayNextTurnAnimation and
 * DoNextAction both read the action at the current index, and only DoNextAction advances it, so
 * the animation played first matches the action that runs next.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    private Enemy enemy;

    public Enemy Enemy
    {
        get { return enemy; }
        set { enemy = value; }
    }

    /// <summary>
    /// Position of the next action to run; it is reset to 0 on every rebuild.
    /// </summary>
    private int indexofAction = 0;
    private List<EnemyAction> actionList = null;

    //初始化属性
    public void SetEnemy(Enemy enemy)
    {
        this.Enemy = enemy;
        BuildEnemyActionList();
    }

    /// <summary>
    /// Inserting at the current index makes the inserted action the next one to run.
    /// </summary>
    public void InsertAction(EnemyAction higherEffectTree)
    {
        actionList.Insert(indexofAction, higherEffectTree);
    }

    /// <summary>
    /// Removes the first entry rather than the one at indexofAction and leaves the index unchanged.
    /// </summary>
    public void RemoveAction()
    {
        if (actionList.Count > 0)
        {
            actionList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns 0.3 seconds for the three single-target condition actions and 0.5 seconds otherwise,
    /// including when there is no action.
    /// </summary>
    public float PlayNextTurnAnimation(CharacterView source)
    {
        float timeDelay = 0.5f;
        EnemyAction enemyAction = GetNextTurnAction();
        if (enemyAction == null)
        {
            return timeDelay;
        }
        switch (enemyAction.actionType)
        {
            case EnemyActionTypeEnum.Melee://近战
            case EnemyActionTypeEnum.Range://远程
                source.PlayAnimation("Trigger_RightAttack");
                break;
            case EnemyActionTypeEnum.AddCondition://增加Buff
                timeDelay = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;
            case EnemyActionTypeEnum.AddConditionToEnermy:
                timeDelay = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;
            case EnemyActionTypeEnum.AddConditionToOtherEnermy:
                timeDelay = 0.3f;
                source.PlayAnimation("Trigger_Skill");
                break;
            case EnemyActionTypeEnum.CallBox://召唤
                source.PlayAnimation("Trigger_RightAttack");
                break;
            case EnemyActionTypeEnum.AddConditionToAllParty://全场buff
                break;
            case EnemyActionTypeEnum.None:
            default:
                break;
        }
        return timeDelay;
    }

    /// <summary>
    /// With no action, the callback runs at once. Otherwise the callback goes to the interpreter,
    /// and the index advances right after the interpreter call.
    /// </summary>
    public void DoNextAction(CharacterView source, CharacterView target, UnityEngine.Events.UnityAction Callback)
    {
        EnemyAction action = GetNextTurnAction();
        if (action == null)
        {
            if (Callback != null) Callback();
            return;
        }

        //调用效果树解释器执行一回合动作
        SingletonComponent<BattleControl>.Instance.InterPreterMultiHighAction(action.TurnActions, source, target, null, Callback);
        indexofAction++;
    }

    public EnemyAction GetNextTurnAction()
    {       
        // Passing the end rebuilds the list, which rolls new random picks for each turn slot.
        if (indexofAction >= actionList.Count)
        {
            BuildEnemyActionList();
        }
        // An enemy with no turn slots leaves the list empty, and the failed lookup returns null
        // instead of throwing.
        try
        {
            return actionList[indexofAction];
        }
        catch
        {
            return null;
        }
    }

    private void BuildEnemyActionList()
    {
        indexofAction = 0;
        actionList = new List<EnemyAction>();

        if (Enemy.ActionTurn1 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn1));
        if (Enemy.ActionTurn2 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn2));
        if (Enemy.ActionTurn3 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn3));
        if (Enemy.ActionTurn4 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn4));
        if (Enemy.ActionTurn5 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn5));
        if (Enemy.ActionTurn6 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn6));
        if (Enemy.ActionTurn7 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn7));
        if (Enemy.ActionTurn8 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn8));
        if (Enemy.ActionTurn9 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn9));
        if (Enemy.ActionTurn10 != null) actionList.Add(GetRandomEnemyAction(Enemy.ActionTurn10));
    }

    /// <summary>
    /// Weighted pick. Example: weights 2 and 3 make a total of 5; a roll of 0..1 picks the first
    /// and anything higher falls to the second.
    /// </summary>
    public EnemyAction GetRandomEnemyAction(EnemyAction[] EnemyActions)
    {
        EnemyAction chooseAction = null;

        int Lenth = 0;

        foreach (EnemyAction item in EnemyActions)
        {
            Lenth += Mathf.Abs(item.ActionProbability);
        }
        // The total uses absolute weights, while the loop below compares against the raw
        // ActionProbability.
        int rangetotal = Utils_Mathf.Range(0, Lenth);
        for (int i = 0; i < EnemyActions.Length; i++)
        {
            // Each skipped entry's weight is taken off the roll, so each entry is chosen with a
            // chance in proportion to its weight.
            if (rangetotal < EnemyActions[i].ActionProbability)
            {
                chooseAction = EnemyActions[i];
                break;
            }
            else
            {
                rangetotal -= EnemyActions[i].ActionProbability;
            }
        }
        return chooseAction;
    }
}
