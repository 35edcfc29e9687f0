/*
 * Holds one Card and its BattleCardState during a battle, with flags for owner, clone and hand,
 * and a deck ID.
 */
using UnityEngine;

public class BattleCardModel
{
    //卡牌轨道
    public int DeckID;
    //卡在玩家
    public bool IsPlayerCard;
    //是克隆的卡
    public bool IsClone;
    //在手上
    public bool Inhand;
    public int FreeAmmo;
    public int FreeAmmoTem;

    public BattleCardModel(Card Card, BattleCardState CardState, bool IsPlayerCard = false,int deckID = 0)
    {
        this.IsPlayerCard = IsPlayerCard;
        this.Card = Card;
        this.CardState = CardState;

        DeckID = deckID;
        // A deckID of 0 means none was given, so AdventureControl supplies a new number and 0 is
        // never kept.
        if(deckID == 0)
            DeckID = SingletonComponent<AdventureControl>.Instance.GetOneBattleCardNum();
    }

    public Card Card { get; set; }
    public BattleCardState CardState { get; set; }
}
