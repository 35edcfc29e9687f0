using UnityEngine;

/// <summary>
/// Android analytics adapter; every event is reported only when a token is configured for the
/// "Android" platform and that key.
/// </summary>
public class Adjust_Android : IAnalysis
{
    public Adjust_Android()
    {

    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void InitIA()
    {
        UnityCallAndroid.Instance().CallAndroid("SetAdjust", string.Empty, string.Empty);
    }

    /// <summary>
    /// 购买物品(金币)
    /// </summary>
    /// <param name="name">物品名称</param>
    /// <param name="gold">金币数</param>
    public void BuyItem_Gold(string name, int gold)
    {
        // Reported as "<name>_Item", so the table needs that key; gold amount is not sent.
        Event(name, "Item");
    }


    /// <summary>
    /// 购买物品(真金)
    /// </summary>
    /// <param name="name">物品名称</param>
    /// <param name="money">金额</param>
    public void BuyItem_Money(string name, float money)
    {
        
    }

    /// <summary>
    /// 事件统计
    /// </summary>
    /// <param name="name">事件名称</param>
    public void Event(string name)
    {
        // First matching entry wins; a key missing for Android is silently dropped.
        AdjustEvent item = AdjustEventDictionary.GetParamList().Find(x => x.Platform == "Android" && x.Key == name);
        if (item != null)
        {
            // Only the token is passed, with no parameters or revenue.
            UnityCallAndroid.Instance().CallAndroid("AdjustEvent", item.Token);
        }
    }

    /// <summary>
    /// 事件统计，参数版
    /// </summary>
    /// <param name="name">事件类型 类型如:CreatePlayerSucc 创角成功事件，ReachLevel_10 达到 10 级....</param>
    /// <param name="parameter">参数 如：事件类型名="CreatePlayerSucc" 参数="Success" 就统计为 "CreatePlayerSucc_Success"
    /// 如：事件类型名="achieveLevel" 参数="10" 就统计为 "achieveLevel_10"
    /// </param>
    public void Event(string name, string parameter)
    {
        // Null parameter gives "name_", which seldom matches a key.
        name = name + "_" + parameter;
        Event(name);
    }
}
