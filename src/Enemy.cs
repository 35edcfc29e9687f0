/*
 * Declares an enemy record and a singleton cache of every enemy in Table/Enemy.txt, built lazily
 * by the first static getter. Each line is parsed into an Enemy. Rows that fail to parse are
 * logged by content, repeated IDs keep the first occurrence, and rows with CanUseVersion above
 * Global.version_f are ignored. GetParam shares one cached object per ID, while GetNewParam
 * rebuilds an independent one from the saved JSON.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class Enemy
{
	public int ID;
	public float CanUseVersion;
	public int CharacherID;
	public HighAction[] CharacterAbilitys;
	public int maxHealth;
	public int HealthFloat;
	/// <summary>
	/// Ten separate numbered fields, each read from the JSON key of the same name.
	/// </summary>
	public EnemyAction[] ActionTurn1;
	public EnemyAction[] ActionTurn2;
	public EnemyAction[] ActionTurn3;
	public EnemyAction[] ActionTurn4;
	public EnemyAction[] ActionTurn5;
	public EnemyAction[] ActionTurn6;
	public EnemyAction[] ActionTurn7;
	public EnemyAction[] ActionTurn8;
	public EnemyAction[] ActionTurn9;
	public EnemyAction[] ActionTurn10;
}

public class EnemyDictionary : Singleton<EnemyDictionary>
{
	private List<Enemy> ParamList = new List<Enemy>();
	private Dictionary<int, Enemy> Table = new Dictionary<int, Enemy>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public EnemyDictionary()
	{
	}
	public static Enemy GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	public static Enemy GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	/// <summary>
	/// Second and later calls rebuild Table and ParamList from TableStr without reading the file,
	/// so new Enemy objects replace the old ones; TableStr itself is kept.
	/// </summary>
	public void InitDictionary()
	{
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/Enemy.txt");
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						Enemy p = JsonUtility.FromJson<Enemy>(strs[i]);
						AddParam(strs[i], p.ID, p);
					}
					catch{
						Debug.LogError(strs[i]);
					}
				}
			}
		}
		else {
			Table.Clear();
			ParamList.Clear();
			foreach(KeyValuePair<int, string> kvp in TableStr){
				Enemy p = JsonUtility.FromJson<Enemy>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:Enemy,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, Enemy value)
	{
		// The duplicate check runs before the version check, so a second row with a taken ID is
		// logged even when its version would have excluded it.
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	private Enemy _GetNewParam(int key) {
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<Enemy>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private Enemy _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	private Enemy[] _GetParamAll() {
		Enemy[] list = new Enemy[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, Enemy> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static Enemy[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	/// <summary>
	/// Order follows the file on the first load but follows TableStr enumeration after a reload.
	/// </summary>
	public static List<Enemy> GetParamList() {
		if (!isInit){Instance.InitDictionary();} return Instance.ParamList;
	}
	public string[] GetAllTableStr() {
		if (!isInit){Instance.InitDictionary();}
		List<string> AllTableStr = new List<string>();
		foreach (KeyValuePair<int, string> kvp in TableStr) {
			AllTableStr.Add(kvp.Value);
		}
		return AllTableStr.ToArray();
	}

	private static bool isInit = false;
}
//</protocol>
