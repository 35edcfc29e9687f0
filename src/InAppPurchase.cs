using UnityEngine;

/// <summary>
/// Store interface. The product ID parameters each carry a whole list in one string, with
/// consumable products passed apart from the others.
/// </summary>
public interface InAppPurchase
{
    /// <summary>
    /// 初始化
    /// </summary>
    void InitIAP(string ProductIDs, string ConsumeProductIDs);

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="id"></param>
    void BuyProduct(string id);

    /// <summary>
    /// 消耗性商品
    /// </summary>
    /// <param name="id"></param>
    void ConsumePurchase(string id);

    /// <summary>
    /// 获取所有商品价格
    /// </summary>
    void GetAllProduct(string ProductIDs, string ConsumeProductIDs);

    /// <summary>
    /// 获取所有购买过的产品
    /// </summary>
    void GetAllPurchase();

    /// <summary>
    /// 未消耗的产品
    /// </summary>
    void UnFinishPurchase();

    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="msg"></param>
    void CallBack(string msg);  
}
