/*
 * Loads achievement rows from a table file, one JSON object per line, and serves them by integer
 * ID through static accessors on a singleton. Every static accessor first calls InitDictionary
 * when the shared isInit flag is unset, so the file is read on first use. Each admitted row is
 * kept three ways: the raw line text for making fresh copies, one parsed object per ID that all
 * callers share, and a list in file order. A row is admitted only if its ID is new and its
 * CanUseVersion does not exceed Global.version_f.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Field names are the keys JsonUtility matches in each table line; a key missing from a line
/// leaves that field at its default value.
/// </summary>
[Serializable]
public class Achievement
{
	public int ID;
	public float CanUseVersion;
	public string Name;
	public string Des;
	public string NameNote;
	public string DesNote;
	public string Image;
	public string DetermineName;
	public int DetermineValue;
    public int CurrentValue;
	public int Enable;
	public int Hide;
}

public class AchievementDictionary : Singleton<AchievementDictionary>
{
	/// <summary>
	/// Static while the collections are instance fields, so it governs whichever object Instance
	/// returns.
	/// </summary>
	private static bool isInit = false;
	/// <summary>
	/// 临时存储table的string数据
	/// </summary>
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	/// <summary>
	/// _GetParam hands out these same objects, so a change a caller makes to one is seen by every
	/// later GetParam until the next InitDictionary.
	/// </summary>
	private Dictionary<int, Achievement> Table = new Dictionary<int, Achievement>();

	/// <summary>
	/// 参数列表
	/// </summary>
	private List<Achievement> ParamList = new List<Achievement>();

	/// <summary>
	/// 获取新的参数实例
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static Achievement GetNewParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}

		return Instance._GetNewParam(key);
	}

	/// <summary>
	/// 获取参数实例
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static Achievement GetParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}

		return Instance._GetParam(key);
	}

	/// <summary>
	/// 初始化Table数据
	/// </summary>
	public void InitDictionary()
	{
		// First load reads and decodes the file; blank lines are skipped, and a line that fails to
		// parse is logged and skipped so the remaining rows still load.
		if (!isInit)
		{
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			var strs = ReadTable.ReadAllLinesAndDecode("Table/Achievement.txt");
			for (int i = 0; i < strs.Length; i++)
			{
				if (!string.IsNullOrEmpty(strs[i]))
				{
					try
					{
						var param = JsonUtility.FromJson<Achievement>(strs[i]);
						AddParam(strs[i], param.ID, param);
					}
					catch
					{
						 Debug.LogError(strs[i]);
					}
				}
			}
		}
		else
		{
			// A later call rebuilds Table and ParamList from TableStr without rereading the file,
			// replacing the shared objects with freshly parsed ones; only rows that passed the
			// version filter on first load come back.
			Table.Clear();
			ParamList.Clear();
			foreach (var t in TableStr)
			{
				var param = JsonUtility.FromJson<Achievement>(t.Value);
				if (Table.ContainsKey(param.ID))
				{
					Debug.LogError(string.Format("出现了重复key:Achievement,请及时检查", param.ID));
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

	private void AddParam(string str, int key, Achievement value)
	{
		if (Table.ContainsKey(key))
		{
			// Duplicate IDs keep the first row seen.
			Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		}
		else
		{
			// Rows for a newer build are dropped without a log, e.g. CanUseVersion 1.2 with
			// version_f 1.1 is left out.
			if (value.CanUseVersion <= Global.version_f)
            {
                Table.Add(key, value);
                TableStr.Add(key, str);
                ParamList.Add(value);
            }
		}
	}

	private Achievement _GetNewParam(int key)
	{
		// Parses the stored line again, so each call returns a new object that is independent of
		// Table.
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<Achievement>(TableStr[key]);
		}

		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	private Achievement _GetParam(int key)
	{
		if (Table.ContainsKey(key))
		{
			return Table[key];
		}

		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 用于编辑器的接口
	/// </summary>
	/// <returns></returns>
	private Achievement[] _GetParamAll()
	{
		// Filled in dictionary enumeration order, which need not match file order; GetParamList
		// keeps file order.
		var Params = new Achievement[Table.Count];
		var count = 0;
		foreach (var pair in Table)
		{
			Params[count] = pair.Value;
			count++;
		}

		return Params;
	}

	/// <summary>
	/// 用于编辑器的接口
	/// </summary>
	/// <returns></returns>
	public static Achievement[] GetParamAll()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetParamAll();
	}

	/// <summary>
	/// 获取参数列表
	/// </summary>
	/// <returns></returns>
	public static List<Achievement> GetParamList()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}

		// Returns the live cached list, not a copy.
		return Instance.ParamList;
	}

	public string[] GetAllTableStr()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}

		var temp = new List<string>();
		foreach (var pair in TableStr)
		{
			temp.Add(pair.Value);
		}

		return temp.ToArray();
	}
}
