/*
 * Loads Adjust event rows (platform, name, key, token) from Table/AdjustEvent.txt, one JSON object
 * per line, and serves them by integer ID through static accessors on a singleton. Each static
 * accessor runs InitDictionary first while the static isInit flag is unset. Rows are held as raw
 * text for fresh copies, as shared parsed objects by ID, and as a list in file order; a row is
 * kept only when its ID is unseen and its CanUseVersion is at most Global.version_f.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
[Serializable]
public class AdjustEvent
{
	public int ID;
	public float CanUseVersion;
	public string Platform;
	public string Name;
	public string Key;
	public string Token;
}

public class AdjustEventDictionary : Singleton<AdjustEventDictionary>
{
	private List<AdjustEvent> ParamList = new List<AdjustEvent>();
	private Dictionary<int, AdjustEvent> Table = new Dictionary<int, AdjustEvent>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public AdjustEventDictionary()
	{
	}
	public static AdjustEvent GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	public static AdjustEvent GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	public void InitDictionary()
	{
		// First load: blank lines are skipped and a line that fails to parse is logged and
		// skipped, so one bad row does not stop the others.
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/AdjustEvent.txt");
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						AdjustEvent p = JsonUtility.FromJson<AdjustEvent>(strs[i]);
						AddParam(strs[i], p.ID, p);
					}
					catch{
						Debug.LogError(strs[i]);
					}
				}
			}
		}
		else {
			// Reinitialising reparses TableStr instead of the file, so rows filtered out by
			// version on first load stay out.
			Table.Clear();
			ParamList.Clear();
			foreach(KeyValuePair<int, string> kvp in TableStr){
				AdjustEvent p = JsonUtility.FromJson<AdjustEvent>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:AdjustEvent,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, AdjustEvent value)
	{
		// Duplicate IDs keep the first row; a too-new row is dropped without a log.
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	private AdjustEvent _GetNewParam(int key) {
		// Parses the stored text each time, so the caller gets its own object rather than the
		// shared one in Table.
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<AdjustEvent>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private AdjustEvent _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	private AdjustEvent[] _GetParamAll() {
		AdjustEvent[] list = new AdjustEvent[Table.Count];
		int index = 0;
		// Copies in dictionary enumeration order, not necessarily file order.
		foreach(KeyValuePair<int, AdjustEvent> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static AdjustEvent[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	public static List<AdjustEvent> GetParamList() {
		// Hands out the cached list itself; changes to it persist until InitDictionary runs again.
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

	/// <summary>
	/// Declared last but static, so it is false before any accessor runs.
	/// </summary>
	private static bool isInit = false;
}
