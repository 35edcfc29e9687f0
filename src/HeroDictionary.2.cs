/*
 * Loads the hero table once, lazily, and serves its rows by integer ID. Each non-empty line of
 * Table/Hero.txt is parsed as JSON into a Hero and handed to AddParam, which keeps the raw line in
 * TableStr and the parsed object in Table and ParamList. Every static accessor runs InitDictionary
 * on first use. GetParam hands out the shared cached object, while GetNewParam parses a fresh copy
 * from the stored line.
 */
using UnityEngine;
using System.Collections.Generic;


public class HeroDictionary : Singleton<HeroDictionary>
{
	/// <summary>
	/// Static, so the file is read once per process; once true, it also sends any later
	/// InitDictionary call down the reload branch.
	/// </summary>
	private static bool isInit = false;
	List<Hero> ParamList = new List<Hero>();
	
	Dictionary<int, Hero> Table = new Dictionary<int, Hero>();
	/// <summary>
	/// 全部的表数据字符
	/// </summary>
	Dictionary<int, string> TableStr = new Dictionary<int, string>();
	
	/// <summary>
	/// Returns an independent Hero, so the caller may change it without touching the cached object
	/// that GetParam gives to everyone else.
	/// </summary>
	public static Hero GetNewParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetNewParam(key);
	}
	
	public static Hero GetParam(int key)
	{
		if(isInit == false)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// A second call does not reread the file. It rebuilds Table and ParamList from the lines
	/// already kept in TableStr, so rows dropped earlier stay dropped, and objects returned before
	/// the reload are no longer the cached ones.
	/// </summary>
	public void InitDictionary()
	{
		if(isInit == false)
		{
			TableStr.Clear();
			Table.Clear ();
			ParamList.Clear();

			string[] lines = ReadTable.ReadAllLinesAndDecode("Table/Hero.txt");
            for( int i = 0; i < lines.Length; ++i )
            {
				if(!string.IsNullOrEmpty(lines[i]))
				{
					try
					{
						Hero param = JsonUtility.FromJson<Hero>(lines[i]);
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
				Hero param = JsonUtility.FromJson<Hero>(temp.Value);
				if(Table.ContainsKey(param.ID) == true)
				{
					Debug.LogError(string.Format("出现了重复key:Hero,请及时检查", param.ID));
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
	
	private void AddParam(string str, int key, Hero value)
	{
		if(Table.ContainsKey(key))
		{
			Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		}
		else
		{
			// Rows newer than the running game are skipped without a log. For example,
			// CanUseVersion 1.2 against version_f 1.1 is left out, while 1.1 is kept.
			if(value.CanUseVersion <= Global.version_f)
			{
				Table.Add(key, value);
				TableStr.Add(key, str);
				ParamList.Add(value);
			}
		}
	}
	
	private Hero _GetNewParam(int key)
	{
		if(TableStr.ContainsKey(key))
		{
			return  JsonUtility.FromJson<Hero>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
			return null;
		}
	}
	
	private Hero _GetParam(int key)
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
	
	private Hero[] _GetParamAll()
	{
		Hero[] heroTemp = new Hero[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, Hero> item in Table)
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
	public static Hero[] GetParamAll()
	{
		if(isInit == false)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetParamAll();
	}
	
	/// <summary>
	/// GetParamList
	/// 仅作编辑器用，游戏中严禁使用
	/// </summary>
	public static List<Hero> GetParamList()
	{
		if(isInit == false)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance.ParamList;
	}
	
	public string[] GetAllTableStr()
	{
		if(isInit == false)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		List<string> strList = new List<string>();
		foreach(KeyValuePair<int, string> item in TableStr)
        {
			strList.Add(item.Value);
        }
		return strList.ToArray();
	}
}

 [System.Serializable]
 public class Hero
 {
        public int ID;
        public float CanUseVersion;
        public int CharacherID;

        public Hero()
        { 
            
        }

 }
