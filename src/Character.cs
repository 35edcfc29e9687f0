/*
 * Describes a character display record and a singleton cache loaded from Table/Character.txt on
 * first access. Static getters check a static flag and initialise lazily. InitDictionary then
 * parses each decoded line with JsonUtility, and AddParam stores accepted rows in an ID table, a
 * raw text table and an ordered list. Missing IDs are logged and answered with null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class Character
{
	public int ID;
	public float CanUseVersion;
	public string Name;
	public string Race;
	public string Icon;
	public string SpritePackage;
	public string Sprite;
	/// <summary>
	/// JsonUtility reads this from a nested object with x and y fields.
	/// </summary>
	public Vector2 ActionIconPos;
}

public class CharacterDictionary : Singleton<CharacterDictionary>
{
	private List<Character> ParamList = new List<Character>();
	private Dictionary<int, Character> Table = new Dictionary<int, Character>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public CharacterDictionary()
	{
	}
	public static Character GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	public static Character GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	public void InitDictionary()
	{
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/Character.txt");
			// Blank lines, such as a trailing newline at the end of the file, are skipped without
			// error.
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						Character p = JsonUtility.FromJson<Character>(strs[i]);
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
				Character p = JsonUtility.FromJson<Character>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:Character,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, Character value)
	{
		// On a repeated ID the first row wins; the later one is logged and stored in none of the
		// three collections.
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	private Character _GetNewParam(int key) {
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<Character>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private Character _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	private Character[] _GetParamAll() {
		Character[] list = new Character[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, Character> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static Character[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	public static List<Character> GetParamList() {
		if (!isInit){Instance.InitDictionary();} return Instance.ParamList;
	}
	/// <summary>
	/// Although this is an instance method, it initialises through Instance and then copies the
	/// stored text into a new array on each call.
	/// </summary>
	public string[] GetAllTableStr() {
		if (!isInit){Instance.InitDictionary();}
		List<string> AllTableStr = new List<string>();
		foreach (KeyValuePair<int, string> kvp in TableStr) {
			AllTableStr.Add(kvp.Value);
		}
		return AllTableStr.ToArray();
	}

	/// <summary>
	/// Static, so one flag per dictionary class governs lazy loading for all of its getters.
	/// </summary>
	private static bool isInit = false;
}
//</protocol>
