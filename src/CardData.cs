/*
 * Defines the card-battle vocabulary: where a card sits, its type and target, the events that can
 * trigger effects, and the turn phases. It also defines a struct that carries the text, colour,
 * background and confirm callback for an item button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The negative values are used for states outside the piles. The M_ members run 5 to 9, leaving 4
/// unused, so stored numbers must not be shifted.
/// </summary>
public enum BattleCardState
{
    MIDDLE = -2,
    NEWCARD = -1,
    DECK = 0,
    HAND = 1,
    DIS = 2,
    AUTODIS=3,
    M_DECK = 5,
    M_HAND = 6,
    M_DIS = 7,
    M_CONSUME = 8,
    M_Destroy = 9,
}

public enum CardTypeEnum
{ 
Attack = 0,
Melee = 1,
Range = 2,
Skill = 3,
Consumable = 4,
Curse = 5
}

public enum CardTargetEnum
{
Hero = 0,
Enemy_Melee = 1,
Enemy_Range = 2,
Any = 3,
All =4,
Fix=5,
DoNotNeed=6
}
public enum EventTriggerEnum
{
    None = 0,
    Duration = 1,
    BattleStart = 2,
    Shuffle = 3,
    Deal = 4,
    AutoDisCard = 5,
    SelfTurnStart = 6,
    SelfTurn = 7,
    SelfTurnEnd = 8,
    OpponentTurnStart = 9,
    OpponentTurn = 10,
    OpponentTurnEnd = 11,
    BattleEnd = 12,

    CardStateChange = 13,
    GetNewCard =14,
    DrawCard = 15,
    DisCard = 16,
    ConsumeCard = 17,
    DestroyCard = 18,
    UseAmmo = 19,
    UseCard = 20,
    EffectWorkOnce = 21,
    ActionsFinish = 22,
   
    /// <summary>
    /// Members from here on take implicit values counting up from 23, so BeAttacked is 24 and
    /// RemoveCondition is 50. Inserting a member shifts every later value.
    /// </summary>
    Attack = 23,
    BeAttacked,
    AttackAfter,
    BeAttackedAfter,
    Melee_Attack,
    Melee_BeAttacked,
    Melee_AttackAfter,
    Melee_BeAttackedAfter,
    Range_Attack,
    Range_BeAttacked,
    Range_AttackAfter,
    Range_BeAttackedAfter,

    HealthMaxChange,
    AnyLoseHealth,
    AddHealth,
    LoseHealth,
    
    ArmorChange,
    AddArmor,
    LoseArmor,
    
    Crit,

    AddAmmo,
    LoseAmmo,

    HeroHealthZero,
    HeroDead,

    EnemyHealthZero,
    EnemyDead,
   
    AddCondition,
    RemoveCondition
}

/// <summary>
/// Implicit values run 0 to 10 in declaration order, from BattleStart to BattleEnd.
/// </summary>
public enum BattleProcess
{
    BattleStart,
    Shuffle,
    Deal,
    PlayerTurnStart,
    PlayerTurn,
    DisCards,
    PlayerTurnEnd,
    EnemyTurnStart,
    EnemyTurn,
    EnemyTurnEnd,
    BattleEnd
}

/// <summary>
/// needBig, text, Color and BackGroundImageName describe the button's look, and ConfirmEvent is the
/// action it runs.
/// </summary>
public struct ItemButtonState
{
    public bool needBig;
    public string text;
    public Color Color;
    public string BackGroundImageName;
    public UnityAction ConfirmEvent;
}
