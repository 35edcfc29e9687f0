using UnityEngine;


/// <summary>
/// One JSON line of Table/LoadReference.txt; array fields missing from the JSON are left as
/// JsonUtility fills them.
/// </summary>
[System.Serializable]
public class LoadReference 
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
	/// 场景名称
	/// </summary>
	public string Scene;
	/// <summary>
	/// 队伍预加载
	/// </summary>
	public string[] StartForceLoad;
	/// <summary>
	/// 队伍预加载(异步)
	/// </summary>
	public string[] StartAsyncLoad;
	/// <summary>
	/// 队伍强制读取
	/// </summary>
	public string[] ForceLoad;
	/// <summary>
	/// 队伍异步导入
	/// </summary>
	public string[] AsyncLoad;
	/// <summary>
	/// Npc随机读取
	/// </summary>
	public string[] NotLoad;
	
}
