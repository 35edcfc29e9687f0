using UnityEngine;


/// <summary>
/// One JSON line of Table/LayerConfig.txt; the nested LayerEffect is parsed by JsonUtility along
/// with the rest.
/// </summary>
[System.Serializable]
public class LayerConfig 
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
	/// 地图ID
	/// </summary>
	public int MapID;
	/// <summary>
	/// 行动力限制范围
	/// </summary>
	public int[] ActionPointRange;
	/// <summary>
	/// 分层背景
	/// </summary>
	public string BackGround;
	/// <summary>
	/// 迷雾塔层数难度对照
	/// </summary>
	public int[] Difficulty;
	/// <summary>
	/// 层效果
	/// </summary>
	public EventActionTree LayerEffect;
	
}
