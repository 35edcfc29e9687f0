/*
 * Lists global game events. Values are implicit and start at 0, so EnterBattle is 0 and
 * WhenChangeActionPoint is 16.
 */
using System.Security.AccessControl;
using UnityEngine;
using UnityEngine.Events;

public enum GlobalEventEnum
{
    EnterBattle,
    EnterBoss,
    WinBoss,
    LoseBoss,
    EnterTavern,
    EnterShop,
    EnterEvent,
    WhenGetRewards,
    WhenGetCard,
    WhenRemoveCard,
    WhenUpgradeCard,
    WhenFursionCard,
    WhenCloneCard,
    WhenGetRelics,
    WhenLoseRelics,
    WhenSoldRelics,
    WhenChangeActionPoint,
}
