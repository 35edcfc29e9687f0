using UnityEngine;


/// <summary>
/// One JSON line of Table/HuntConfig.txt; keys must match these field names for JsonUtility.
/// </summary>
[System.Serializable]
public class HuntConfig 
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
	/// 关卡敌人
	/// </summary>
	public int EnemyTeamID;
	/// <summary>
	/// 所在关卡
	/// </summary>
	public int[] Stages;
	/// <summary>
	/// 触发事件
	/// </summary>
	public int EventID;
	/// <summary>
	/// 解锁资源类型
	/// 1.角色 2.卡片 3.遗物
	/// </summary>
	public int UnlockItemType;
	/// <summary>
	/// 资源ID
	/// </summary>
	public int UnlockItemID;
	/// <summary>
	/// 道具获得状态
	/// </summary>
	public int UnlockState;
	
}
