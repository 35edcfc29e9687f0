using UnityEngine;

/// <summary>
/// iOS adapter; the same lookup as Android but filtered on "iOS" and sent through MetaUnity.
/// </summary>
public class Adjust_iOS : IAnalysis
{
    public Adjust_iOS()
    {

    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void InitIA()
    {
        // Sends app token and production environment as JSON; the token must be set per app.
        MetaUnity.invokeMeta(10485761, "{\"appToken\":\"YOUR_ADJUST_APP_TOKEN\",\"environment\":\"ADJEnvironmentProduction\"}");
    }

    /// <summary>
    /// 购买物品(金币)
    /// </summary>
    /// <param name="name">物品名称</param>
    /// <param name="gold">金币数</param>
    public void BuyItem_Gold(string name, int gold)
    {
        // Looks up "<name>_Item"; gold is not reported.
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
        // Platform text must be exactly "iOS"; no match means nothing is sent.
        AdjustEvent item = AdjustEventDictionary.GetParamList().Find(x => x.Platform == "iOS" && x.Key == name);
        if (item != null)
        {
            // Token is concatenated unescaped, so a quote in it would break the JSON.
            MetaUnity.invokeMeta(8519691, "{\"AdjustEventToken\":\"" + item.Token + "\"}");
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
        // For example "achieveLevel" with "10" looks up "achieveLevel_10".
        name = name + "_" + parameter;
        Event(name);
    }
}
