/*
 * Builds an ID lookup for high-action rows read from Table/HighAction.txt, one JSON object per
 * line. The first use of any static accessor triggers InitDictionary, which parses each line and
 * passes it to AddParam. AddParam filters by version and duplicate ID, then stores the row in
 * three parallel collections. Lookups then either share the cached HighAction or deserialize a new
 * one from its kept source line.
 */
using UnityEngine;
using System.Collections.Generic;


public class HighActionDictionary : Singleton<HighActionDictionary>
{
	private static bool isInit = false;
	List<HighAction> ParamList = new List<HighAction>();
	
	Dictionary<int, HighAction> Table = new Dictionary<int, HighAction>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	/// <summary>
	/// A caller that writes per-use fields such as currentWordActionValue or SourceCard on the
	/// result leaves the shared cached instance untouched.
	/// </summary>
	public static HighAction GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetNewParam(key);
	}
	
	public static HighAction GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/HighAction.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					// A line that throws while parsing or adding is logged in full and skipped,
					// and the loop goes on with the next line.
					try
					{
						HighAction param = JsonUtility.FromJson<HighAction>(lines[i]);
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
				HighAction param = JsonUtility.FromJson<HighAction>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:HighAction,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, HighAction value)
	{
		// On a repeated ID, the first row read wins and each later one only produces an error log.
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
	
	private HighAction _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<HighAction>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private HighAction _GetParam(int key)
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
	
	private HighAction[] _GetParamAll()
	{
		// Allocates a new array on every call, sized to Table.Count, and fills it in the
		// dictionary's enumeration order.
		HighAction[] heroTemp = new HighAction[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, HighAction> item in Table)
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
	public static HighAction[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<HighAction> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance.ParamList;
	}
	
	/// <summary>
	/// Copies the accepted raw JSON lines into a new array. Lines skipped for version or duplicates
	/// are not included.
	/// </summary>
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}
