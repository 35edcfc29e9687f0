// StartAdventure takes the mode as an int (GameManager.StartAdventure), so the mode type is an int.
global using GameModeType = System.Int32;
using UnityEngine;

public class ApplicationEnum{
	
}

/// <summary>
/// Card type filters over CardTypeEnum values, with exclusive bounds: Attack keeps Melee and Range (up
/// to Power), All and None keep every type, Normal keeps the types below UNIVERSAL. NINJA is the card
/// ID group (ID / 1000) of hero 1004. Attack, Power and All follow from the code; the other values are
/// chosen.
/// </summary>
public enum CardType
{
    Attack = 0,
    Normal = 0,
    Power = 2,
    UNIVERSAL = 4,
    All = 6,
    None = 6,
    NINJA = 7,
}

/// <summary>
/// Where a reward card comes from (the int the reward code is called with).
/// </summary>
public enum CardGetWay
{
    GetByEnemy = 1,
    GetByShop = 2,
    GetByEvent = 3,
    GetInBattle = 4,
}

/// <summary>
/// Language ids of LocalizationManager.SetLanguage.
/// </summary>
public enum LanguageType
{
    CN = 1,
    EN = 2,
}

/// <summary>
/// EnemyAction.actionType values. Constants, not an enum, because actionType is an int; 0 means not set.
/// </summary>
public static class EnemyActionTypeEnum
{
    public const int None = 0;
    public const int Melee = 1;
    public const int Range = 2;
    public const int AddCondition = 3;
    public const int AddConditionToEnermy = 4;
    public const int AddConditionToOtherEnermy = 5;
    public const int CallBox = 6;
    public const int AddConditionToAllParty = 7;
}

/// <summary>
/// Codes of MainShopHelper.CaculateItemBuyStateDetermine.
/// </summary>
public enum ItemBuyReturnState
{
    ENOUGH_GOLD = 203,
    AD_UNLOCK = 204,
    NOT_ENOUGH_REPUTE = 401,
    CONDITION_NOT_SATISFY = 402,
    NOT_ENOUGH_GOLD = 403,
    REAL_MONEY = 404,
    ALREADER_OWD = 500,
}

/// <summary>
/// Tip layouts of TipViewHelper: 1 card, 2 relic. Comparison marks undiscovered entries, whose tip
/// never opens.
/// </summary>
public enum TipObjType
{
    Comparison = 0,
    Card = 1,
    Relics = 2,
}

/// <summary>
/// MainShopItemInfo.Type values (1 coin packs for money, 5 worlds, 6 skins).
/// </summary>
public enum ShopItemType
{
    SoulCore = 2,
    Package = 3,
    Upgrade = 4,
    Coin = 7,
}

/// <summary>
/// Global.Mode values.
/// </summary>
public enum Mode
{
    Adventure = 1,
    Arena = 2,
}

/// <summary>
/// MainShopItemInfo.Type of an item that unlocks a world.
/// </summary>
public enum RewardType
{
    World = 5,
}

/// <summary>
/// TipView box sprites (TipBox_01..04 are 0..3).
/// </summary>
public enum TipsViewType
{
    UnderEverything = 3,
}
