/// <summary>
/// Game screens, numbered by declaration order starting with Top = 0.
/// </summary>
public enum GameFlow
{
    Top,//主菜单
    SelectHero,//选择英雄
    SelectModel,//战斗模拟
    CardBrowser,//卡牌浏览
    Battle,//战斗界面
    DisCard,//丢弃卡牌
    Reward,//关卡奖励
    Tavern,//酒馆
    Shop,//商店
    RemoveCard,//移除卡牌
    UpdateCard,//升级卡牌
}
