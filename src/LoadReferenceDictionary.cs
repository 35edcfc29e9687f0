/*
 * Caches LoadReference rows from Table/LoadReference.txt, keyed by ID. The first call to any
 * static getter runs InitDictionary. InitDictionary parses each non-empty line with JsonUtility,
 * and AddParam keeps a row only if its ID is new and its CanUseVersion is within Global.version_f.
 * Kept rows live in three collections: the original JSON text, the parsed object and an ordered
 * list. Callers pick between the shared object and a freshly parsed copy.
 */
using UnityEngine;
using System.Collections.Generic;


public class LoadReferenceDictionary : Singleton<LoadReferenceDictionary>
{
	private static bool isInit = false;
	List<LoadReference> ParamList = new List<LoadReference>();
	
	Dictionary<int, LoadReference> Table = new Dictionary<int, LoadReference>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	public static LoadReference GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetNewParam(key);
	}
	
	/// <summary>
	/// Returns the cached instance without copying. Arrays such as ForceLoad on it are the same
	/// arrays every other caller sees.
	/// </summary>
	public static LoadReference GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			// Only reached on the first load. Later calls to InitDictionary take the reload branch
			// and never read the file again.
			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/LoadReference.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						LoadReference param = JsonUtility.FromJson<LoadReference>(lines[i]);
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
			// Each stored line is parsed again, so every cached LoadReference is replaced by a new
			// object with the same values.
			foreach(var temp in TableStr)
			{
				LoadReference param = JsonUtility.FromJson<LoadReference>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:LoadReference,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, LoadReference value)
	{
		if(Table.ContainsKey(key))
		{
			Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		}
		else
		{
			// Rows whose CanUseVersion exceeds Global.version_f never enter Table, TableStr or
			// ParamList, so lookups for them log a missing key.
			if(value.CanUseVersion <= Global.version_f)
			{
				Table.Add(key, value);
				TableStr.Add(key, str);
				ParamList.Add(value);
			}
		}
	}
	
	private LoadReference _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<LoadReference>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private LoadReference _GetParam(int key)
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
	
	private LoadReference[] _GetParamAll()
	{
		// Each call allocates a new array of Table.Count elements.
		LoadReference[] heroTemp = new LoadReference[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, LoadReference> item in Table)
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
	public static LoadReference[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<LoadReference> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance.ParamList;
	}
	
	/// <summary>
	/// Builds a new array of the accepted JSON lines, so changing it does not affect TableStr.
	/// </summary>
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
