/*
 * Provides ID lookup over LootActionConfig rows parsed from Table/LootActionConfig.txt. The table
 * is loaded lazily by the first static call. Each non-empty line is deserialized and passed to
 * AddParam, which applies the duplicate-ID and game-version checks. Accepted rows are stored as
 * their raw line, their parsed object and a list entry. GetParam returns the shared object, while
 * GetNewParam deserializes a new one from the stored line. A later InitDictionary call rebuilds
 * the objects from the stored lines.
 */
using UnityEngine;
using System.Collections.Generic;


public class LootActionConfigDictionary : Singleton<LootActionConfigDictionary>
{
	private static bool isInit = false;
	List<LootActionConfig> ParamList = new List<LootActionConfig>();
	
	Dictionary<int, LootActionConfig> Table = new Dictionary<int, LootActionConfig>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	/// <summary>
	/// An unknown key logs an error and returns null. Otherwise each call yields a distinct object
	/// with the same values as the cached row.
	/// </summary>
	public static LootActionConfig GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LootActionConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LootActionConfigDictionary>.Instance._GetNewParam(key);
	}
	
	public static LootActionConfig GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LootActionConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LootActionConfigDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// TableStr is cleared only on the first load. The reload branch depends on it still holding
	/// every accepted line.
	/// </summary>
	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/LootActionConfig.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						LootActionConfig param = JsonUtility.FromJson<LootActionConfig>(lines[i]);
						// The catch also covers this call, so a failure while adding is reported
						// the same way as a JSON parse error, by logging the line.
						AddParam(lines[i], param.ID, param);
					}
					catch
					{
						Debug.LogError(lines[i]);
					}
				}
            }
		}
		else
		{
			//重载
			Table.Clear ();
			ParamList.Clear();
			foreach(var temp in TableStr)
			{
				LootActionConfig param = JsonUtility.FromJson<LootActionConfig>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:LootActionConfig,请及时检查", param.ID));
				}
				else
				{
					Table.Add(param.ID, param);
					ParamList.Add(param);
				}
			}
		}

		isInit = true;
	}
	
	private void AddParam(string str, int key, LootActionConfig value)
	{
		// With two lines sharing an ID, the first is stored and the second only triggers an error
		// log.
		if(Table.ContainsKey(key))
		{
			Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		}
		else
		{
			if(value.CanUseVersion <= Global.version_f)
			{
				Table.Add(key, value);
				TableStr.Add(key, str);
				ParamList.Add(value);
			}
		}
	}
	
	private LootActionConfig _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<LootActionConfig>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private LootActionConfig _GetParam(int key)
	{
		if(Table.ContainsKey(key))
		{
			return Table[key];
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private LootActionConfig[] _GetParamAll()
	{
		LootActionConfig[] heroTemp = new LootActionConfig[Table.Count];
		int index = 0;
		// Fills the array in the dictionary's enumeration order; index runs from 0 to Table.Count
		// - 1.
		foreach(KeyValuePair<int, LootActionConfig> item in Table)
        {
			heroTemp[index] = item.Value;
			index += 1;
        }
		return heroTemp;
	}
	
	/// <summary>
	/// GetParamAll
	/// 仅作编辑器用，游戏中严禁造垃圾
	/// </summary>
	public static LootActionConfig[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<LootActionConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LootActionConfigDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<LootActionConfig> GetParamList()
	{
		// Hands back the live internal list, in file order after the first load. A reload refills
		// this same list in place.
		if(isInit == false)
		{
			Singleton<LootActionConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LootActionConfigDictionary>.Instance.ParamList;
	}
	
	/// <summary>
	/// An instance method, though the lazy initialization it triggers goes through the singleton
	/// instance.
	/// </summary>
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<LootActionConfigDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
