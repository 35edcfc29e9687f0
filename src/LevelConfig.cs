using UnityEngine;


/// <summary>
/// One JSON line of Table/LevelConfig.txt; EventEffect is parsed as a nested object.
/// </summary>
[System.Serializable]
public class LevelConfig 
{
	/// <summary>
	/// ID
	/// </summary>
	public int ID;
	/// <summary>
	/// 可用游戏版本
	/// </summary>
	public float CanUseVersion;
	/// <summary>
	/// 高层
	/// </summary>
	public int Level;
	/// <summary>
	/// 高层经验
	/// </summary>
	public int LevelExp;
	/// <summary>
	/// 所属世界
	/// </summary>
	public int World;
	/// <summary>
	/// 关卡
	/// </summary>
	public int[] Stages;
	/// <summary>
	/// 类型
	/// </summary>
	public int Type;
	/// <summary>
	/// 解锁ID
	/// </summary>
	public int UnlockItemID;
	/// <summary>
	/// 高层效果
	/// </summary>
	public EventActionTree EventEffect;
	
}
