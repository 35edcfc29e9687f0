/*
 * Holds one row of the loot-action table. JsonUtility fills its public fields from a JSON line
 * read by LootActionConfigDictionary, which keeps the row only if CanUseVersion is at most
 * Global.version_f.
 */
using UnityEngine;


[System.Serializable]
public class LootActionConfig 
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
	/// 层数
	/// </summary>
	public int Layer;
	/// <summary>
	/// 事件权重保证
	/// </summary>
	public int CardAndRelics;
	public int Card;
	public int Relics;
	public int Cure1;
	public int Cure2;
	public int Cure3;
	public int Upgrade1;
	public int Upgrade2;
	public int Upgrade3;
	public int Remove1;
	public int Remove2;
	public int Remove3;
	public int Remove4;
	public int Tavern;
	public int Market;
	public int Coin1;
	public int Coin2;
	public int Coin3;
	public int Other1;
	public int Other2;
	public int Other3;
	
}
