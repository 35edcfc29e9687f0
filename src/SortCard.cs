/*
 * Static filters over card collections, each building and returning a new list and leaving the
 * input untouched. Cards and battle card models are filtered by card type or state. CardsFall
 * entries carry no type here, so they are filtered by ranges of their numeric ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SortCard  {

    public static List<BattleCardModel> GetBattleCardModelsByType(List<BattleCardModel> bcl, CardTypeEnum cardType)
    {
        List<BattleCardModel> bcms = bcl.FindAll((BattleCardModel bcm) => {
            return bcm.Card.CardType == cardType;
        });
        return bcms;
    }

    /// <summary>
    /// Returns the Card objects, not their models, for models whose card has the given type. Order
    /// follows the input.
    /// </summary>
    public static List<Card> GetCardsByType(List<BattleCardModel> bcl, CardTypeEnum cardType)
    {
        List<Card> battleCards = new List<Card>();
        foreach (var var in bcl)
        {
            Card card = var.Card;

            if (card.CardType == cardType)
            {
                battleCards.Add(card);
            }
        }
        return battleCards;
    }   

    public static List<Card> GetCardsByType(List<Card> cards, CardTypeEnum cardType)
    {
        List<Card> battleCards = new List<Card>();
        foreach (var card in cards)
        {
            if (card.CardType == cardType)
            {
                battleCards.Add(card);
            }
        }
        return battleCards;
    }  

    /// <summary>
    /// Keeps the models whose state equals the given state, in input order.
    /// </summary>
    public static List<BattleCardModel> GetBattleCardModelsByState(List<BattleCardModel> bcl, BattleCardState bcs)
    {
        List<BattleCardModel> bcms = new List<BattleCardModel>();
        foreach (var item in bcl)
        {
            if (item.CardState == bcs)
            {
                bcms.Add(item);
            }
        }
        return bcms;
    }

    /// <summary>
    /// Maps each model to its Card in order, keeping duplicates.
    /// </summary>
    public static List<Card> GetCardsInBattleList(List<BattleCardModel> bcl)
    {
        List<Card> cs = new List<Card>();
        foreach (var item in bcl)
        {
            cs.Add(item.Card);
        }
        return cs;
    }


    /// <summary>
    /// Maps a card type to an ID range with both bounds exclusive. Range is 1001 to 1999 and Melee
    /// is 2001 to 2999, while Attack is 1001 to 2999 and covers both. Skill, Consumable and Curse
    /// are the 3000s, 4000s and 5000s. IDs 1000, 3000, 4000, 5000 and 6000 match no type, 2000
    /// matches only Attack, and any other type returns an empty list.
    /// </summary>
    public static List<CardsFall> GetCardsByType(List<CardsFall> cards, CardTypeEnum cardType)
    {
        List<CardsFall> battleCards = new List<CardsFall>();
        switch (cardType)
        {
            case CardTypeEnum.Attack:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 1000 && cf.ID < 3000;
                });
                break;
            case CardTypeEnum.Melee:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 2000 && cf.ID < 3000;
                });
                break;
            case CardTypeEnum.Range:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 1000 && cf.ID < 2000;
                });
                break;
            case CardTypeEnum.Skill:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 3000 && cf.ID < 4000;
                });
                break;
            case CardTypeEnum.Consumable:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 4000 && cf.ID < 5000;
                });
                break;
            case CardTypeEnum.Curse:
                battleCards = cards.FindAll((CardsFall cf) => {
                    return cf.ID > 5000 && cf.ID < 6000;
                });
                break;
            default:
                break;
        }
        return battleCards;
    }

    /// <summary>
    /// Both bounds are exclusive. For example, min 1000 and max 2000 keep IDs 1001 to 1999.
    /// </summary>
    public static List<CardsFall> GetCardsByRange(List<CardsFall> cards, int min, int max)
    {
        List<CardsFall> battleCards = cards.FindAll((CardsFall cf) => {
            return cf.ID > min && cf.ID < max;
        });

        return battleCards;
    }
}
