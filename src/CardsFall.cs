/*
 * Defines the card drop settings row and a singleton that loads Table/CardsFall.txt into memory
 * the first time any static getter runs. Parsing, duplicate rejection and version filtering happen
 * in InitDictionary and AddParam; after that, lookups are plain dictionary reads. The raw JSON of
 * each accepted row is kept next to the parsed object, so a fresh copy can be produced on demand.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class CardsFall
{
	public int ID;
	public float CanUseVersion;
	public int CardRareDegree;
	public int Price;
	public int UpGradePrice;
	public int GetByEnemy;
	public int GetByBoss;
	public int GetByShop;
	public int GetByEvent;
	public int GetByCurseEvent;
	public int GetInBattle;
	public int GetInFusion;
	public int UnlockState;
	public List<int> Worlds;
	public int Filter;
}

public class CardsFallDictionary : Singleton<CardsFallDictionary>
{
	private List<CardsFall> ParamList = new List<CardsFall>();
	private Dictionary<int, CardsFall> Table = new Dictionary<int, CardsFall>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public CardsFallDictionary()
	{
	}
	public static CardsFall GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	/// <summary>
	/// Returns the shared cached row; a missing key is logged and yields null, so callers must
	/// check before use.
	/// </summary>
	public static CardsFall GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	public void InitDictionary()
	{
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/CardsFall.txt");
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						CardsFall p = JsonUtility.FromJson<CardsFall>(strs[i]);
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
				CardsFall p = JsonUtility.FromJson<CardsFall>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:CardsFall,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, CardsFall value)
	{
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	/// <summary>
	/// Parses the stored line again and gives a separate object on each call. Keys dropped for
	/// version or duplication have no stored line and also return null.
	/// </summary>
	private CardsFall _GetNewParam(int key) {
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<CardsFall>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private CardsFall _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	/// <summary>
	/// Snapshot array sized to Table.Count and filled in dictionary enumeration order; later
	/// changes to the cache do not resize it.
	/// </summary>
	private CardsFall[] _GetParamAll() {
		CardsFall[] list = new CardsFall[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, CardsFall> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static CardsFall[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	public static List<CardsFall> GetParamList() {
		if (!isInit){Instance.InitDictionary();} return Instance.ParamList;
	}
	/// <summary>
	/// Returns the raw JSON lines of accepted rows only; rejected or version-skipped lines are not
	/// included.
	/// </summary>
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
