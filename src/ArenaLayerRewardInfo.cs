/*
 * Defines one arena layer reward row and a singleton that loads every row from a table file, one
 * JSON object per line, on first use. Each public static getter checks the shared init flag and
 * runs InitDictionary lazily, so callers need no setup call. Loading keeps three collections in
 * step: parsed rows by ID, raw JSON lines by ID, and a list in file order. Rows whose version
 * threshold exceeds the running game version are left out of all three.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class ArenaLayerRewardInfo
{
	/// <summary>
	/// Lookup key; when a second row has the same ID it is rejected and only the first one is kept.
	/// </summary>
	public int ID;
	/// <summary>
	/// A row loads only while this is at most Global.version_f; for example, 1.5 is skipped when
	/// the game version is 1.4.
	/// </summary>
	public float CanUseVersion;
	public int CanUse;
	public int LayerToUnlock;
	public int Hero;
	public string LockedSpriteName;
	public string UnlockedSpriteName;
	public string LockedDes;
	public string UnlockedDes;
	public EventActionTree ItemEffect;
}

public class ArenaLayerRewardInfoDictionary : Singleton<ArenaLayerRewardInfoDictionary>
{
	private List<ArenaLayerRewardInfo> ParamList = new List<ArenaLayerRewardInfo>();
	private Dictionary<int, ArenaLayerRewardInfo> Table = new Dictionary<int, ArenaLayerRewardInfo>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public ArenaLayerRewardInfoDictionary()
	{
	}
	/// <summary>
	/// Returns a freshly parsed copy from the stored JSON, so changes made to it never reach the
	/// cached row that GetParam hands out.
	/// </summary>
	public static ArenaLayerRewardInfo GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	public static ArenaLayerRewardInfo GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	public void InitDictionary()
	{
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/ArenaLayerRewardInfo.txt");
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						ArenaLayerRewardInfo p = JsonUtility.FromJson<ArenaLayerRewardInfo>(strs[i]);
						AddParam(strs[i], p.ID, p);
					}
					catch{
						// A malformed line is logged and skipped, and loading continues with the
						// next line.
						Debug.LogError(strs[i]);
					}
				}
			}
		}
		else {
			Table.Clear();
			ParamList.Clear();
			foreach(KeyValuePair<int, string> kvp in TableStr){
				ArenaLayerRewardInfo p = JsonUtility.FromJson<ArenaLayerRewardInfo>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:ArenaLayerRewardInfo,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, ArenaLayerRewardInfo value)
	{
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	private ArenaLayerRewardInfo _GetNewParam(int key) {
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<ArenaLayerRewardInfo>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private ArenaLayerRewardInfo _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	private ArenaLayerRewardInfo[] _GetParamAll() {
		ArenaLayerRewardInfo[] list = new ArenaLayerRewardInfo[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, ArenaLayerRewardInfo> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static ArenaLayerRewardInfo[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	public static List<ArenaLayerRewardInfo> GetParamList() {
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
