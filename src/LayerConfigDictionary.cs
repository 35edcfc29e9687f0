/*
 * Lazily loads Table/LayerConfig.txt and indexes each LayerConfig by ID. Non-empty lines are
 * parsed as JSON and filtered in AddParam. AddParam keeps only rows whose CanUseVersion does not
 * exceed Global.version_f and ignores repeated IDs after the first. Accessors initialize on first
 * call. GetParam shares one cached object per ID, while GetNewParam deserializes a separate object
 * from the stored line each time.
 */
using UnityEngine;
using System.Collections.Generic;


public class LayerConfigDictionary : Singleton<LayerConfigDictionary>
{
	private static bool isInit = false;
	List<LayerConfig> ParamList = new List<LayerConfig>();
	
	Dictionary<int, LayerConfig> Table = new Dictionary<int, LayerConfig>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	/// <summary>
	/// Parses the stored line on every call, so nested data such as LayerEffect on the returned
	/// object is not shared with other callers.
	/// </summary>
	public static LayerConfig GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetNewParam(key);
	}
	
	public static LayerConfig GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/LayerConfig.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				// Blank lines are skipped before parsing, so trailing newlines in the table do not
				// produce error logs.
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						LayerConfig param = JsonUtility.FromJson<LayerConfig>(lines[i]);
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
			// Reuses the text gathered by the first load instead of the file. Table and ParamList
			// are emptied first, so no stale objects remain alongside the new ones.
			foreach(var temp in TableStr)
			{
				LayerConfig param = JsonUtility.FromJson<LayerConfig>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:LayerConfig,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, LayerConfig value)
	{
		if(Table.ContainsKey(key))
		{
			Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		}
		else
		{
			// Version filter: with version_f 2.0, a row marked 2.0 is accepted and one marked 2.5
			// is dropped, and it is kept in none of the three collections.
			if(value.CanUseVersion <= Global.version_f)
			{
				Table.Add(key, value);
				TableStr.Add(key, str);
				ParamList.Add(value);
			}
		}
	}
	
	private LayerConfig _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<LayerConfig>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private LayerConfig _GetParam(int key)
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
	
	private LayerConfig[] _GetParamAll()
	{
		// Produces a fresh array on each call, one slot per Table entry, in enumeration order.
		LayerConfig[] heroTemp = new LayerConfig[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, LayerConfig> item in Table)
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
	public static LayerConfig[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<LayerConfig> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance.ParamList;
	}
	
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
