/*
 * Reads Table/HuntConfig.txt lazily and maps each HuntConfig row to its ID. InitDictionary
 * deserializes every non-empty line and sends it through AddParam, which stores the raw text, the
 * parsed object and a list entry in step. Public static getters initialize on demand. GetParam
 * returns the shared instance, while GetNewParam rebuilds a private copy from the stored text.
 */
using UnityEngine;
using System.Collections.Generic;


public class HuntConfigDictionary : Singleton<HuntConfigDictionary>
{
	private static bool isInit = false;
	List<HuntConfig> ParamList = new List<HuntConfig>();
	
	/// <summary>
	/// Holds the same keys as TableStr, because AddParam adds to both together. That is why the
	/// reload branch can rebuild this map from TableStr alone.
	/// </summary>
	Dictionary<int, HuntConfig> Table = new Dictionary<int, HuntConfig>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	public static HuntConfig GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetNewParam(key);
	}
	
	public static HuntConfig GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/HuntConfig.txt");
            // Empty or null lines are passed over. Any other line that fails JSON parsing is
            // logged and dropped.
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						HuntConfig param = JsonUtility.FromJson<HuntConfig>(lines[i]);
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
			// On reload, these lines have already parsed once, so each is deserialized again into
			// a fresh object, replacing the cached instances.
			foreach(var temp in TableStr)
			{
				HuntConfig param = JsonUtility.FromJson<HuntConfig>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:HuntConfig,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, HuntConfig value)
	{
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
	
	private HuntConfig _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<HuntConfig>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	/// <summary>
	/// A missing key, including one dropped for its version, logs an error and yields null, so
	/// callers must check the result.
	/// </summary>
	private HuntConfig _GetParam(int key)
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
	
	private HuntConfig[] _GetParamAll()
	{
		HuntConfig[] heroTemp = new HuntConfig[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, HuntConfig> item in Table)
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
	public static HuntConfig[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<HuntConfig> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		// Returns the internal list itself, not a copy. A reload clears and refills this same list
		// object, so a held reference sees the new contents.
		return Singleton<HuntConfigDictionary>.Instance.ParamList;
	}
	
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
