/*
 * Turns Table/LevelConfig.txt, one JSON object per line, into an ID-keyed cache of LevelConfig
 * rows. The load runs on the first call to any static getter. Each parsed line goes through
 * AddParam, which rejects duplicate IDs and rows from a later game version. The kept rows are
 * stored as raw text, a parsed object and a list entry. GetNewParam re-deserializes from that
 * text, while GetParam returns the cached object.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelConfigDictionary : Singleton<LevelConfigDictionary>
{
	private static bool isInit = false;
	List<LevelConfig> ParamList = new List<LevelConfig>();
	
	/// <summary>
	/// The cached object is shared by every GetParam caller, so a change made through one reference
	/// is seen by all until a reload replaces it.
	/// </summary>
	Dictionary<int, LevelConfig> Table = new Dictionary<int, LevelConfig>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	public static LevelConfig GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetNewParam(key);
	}
	
	public static LevelConfig GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/LevelConfig.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						// The row's own ID field becomes the key. A line whose JSON lacks ID gets
						// the default 0 for that field.
						LevelConfig param = JsonUtility.FromJson<LevelConfig>(lines[i]);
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
				LevelConfig param = JsonUtility.FromJson<LevelConfig>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:LevelConfig,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, LevelConfig value)
	{
		if(Table.ContainsKey(key))
		{
			// Keeps the row already stored and logs the repeated key. The later line is discarded
			// entirely, including from TableStr.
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
	
	private LevelConfig _GetNewParam(int key)
	{
		// Looks in TableStr rather than Table, though both hold the same keys after AddParam.
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<LevelConfig>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private LevelConfig _GetParam(int key)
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
	
	private LevelConfig[] _GetParamAll()
	{
		LevelConfig[] heroTemp = new LevelConfig[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, LevelConfig> item in Table)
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
	public static LevelConfig[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<LevelConfig> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		// Exposes the internal list directly, in file order after the first load, so adding or
		// removing entries changes what every caller sees.
		return Singleton<LevelConfigDictionary>.Instance.ParamList;
	}
	
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
