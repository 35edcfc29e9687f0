/// <summary>
/// Analytics hooks. BuyItem_Gold records purchases with in-game currency, BuyItem_Money real-money
/// ones, and Event takes an optional label.
/// </summary>
public interface IAnalysis
{
	/// <summary>
	/// 初始化
	/// </summary>
	void InitIA();
	/// <summary>
	/// 道具购买 -虚拟货币
	/// </summary>
	/// <param name="name">代码中的唯一编号</param>
	/// <param name="gold">数量</param>
	void BuyItem_Gold(string name, int gold);

	/// <summary>
	/// 道具购买 -真实货币
	/// </summary>
	/// <param name="name">代码中的唯一编号</param>
	/// <param name="money">数量</param>
	void BuyItem_Money(string name,float money);

    /// <summary>
    /// 事件触发
    /// </summary>
    /// <param name="name">Event.</param>
    void Event(string name);

	/// <summary>
	/// 事件触发
	/// </summary>
	/// <param name="name">Event.</param>
	/// <param name="label">Label.</param>
	void Event(string name, string label);
}
