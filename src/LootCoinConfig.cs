/*
 * Loads the LootCoinConfig table once, on first use, and serves its rows by ID. Each non-empty
 * line read from Table/LootCoinConfig.txt is parsed as one JSON object and kept only if its
 * CanUseVersion is at most Global.version_f. A kept row is stored three ways: the parsed object by
 * ID, its raw JSON text by ID, and the parsed objects in load order. Every public static accessor
 * first runs InitDictionary if the shared isInit flag is unset, then reads from the singleton
 * Instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LootCoinConfig  {
			
public int ID;
/// <summary>
/// Rows whose value exceeds Global.version_f are dropped at load. For example, with a running
/// version of 1.1, a row marked 1.2 is dropped and a row marked 1.1 or 1.0 is kept.
/// </summary>
public float CanUseVersion;
public int Layer;
public int CardAndRelics;
public int Card;
public int Relics;
public int Cure1;
public int Cure2;
public int Cure3;
public int Upgrade1;
public int Upgrade2;
public int Upgrade3;
public int Remove1;
public int Remove2;
public int Remove3;
public int Remove4;
public int Tavern;
public int Market;
public int Coin1;
public int Coin2;
public int Coin3;
public int Other1;
public int Other2;
public int Other3;

}

public class LootCoinConfigDictionary : Singleton<LootCoinConfigDictionary> {
	/// <summary>
	/// This flag is static, so every instance shares it; once it is set, later accessors skip
	/// loading.
	/// </summary>
	private static bool isInit = false;
	private List<LootCoinConfig> ParamList = new List<LootCoinConfig>();
	private Dictionary<int, LootCoinConfig> Table = new Dictionary<int, LootCoinConfig>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static LootCoinConfig GetNewParam( int key )
{
    if (!LootCoinConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetNewParam(key);
}

public static LootCoinConfig GetParam( int key )
{
    if (!LootCoinConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParam(key);
}

public void InitDictionary()
{
if (!isInit)
{

TableStr.Clear();
Table.Clear();
ParamList.Clear();
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/LootCoinConfig.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    // A line that fails to parse is caught below, logged in full and skipped, so one bad
		    // row does not stop the rest from loading.
		    LootCoinConfig data = JsonUtility.FromJson<LootCoinConfig>(ss[i]);
		    AddParam(ss[i], data.ID, data);
	     }catch
	    {
		    Debug.LogError(ss[i]);
	    }
	}

}

}
else
{
	// On a repeat call this rebuilds the parsed objects from the stored JSON text instead of
	// rereading the file, so the cache gets fresh objects and changes made to earlier returned
	// ones no longer show through GetParam.
	Table.Clear();
	ParamList.Clear();
	foreach (KeyValuePair<int, string> p in TableStr)
	{
		LootCoinConfig data = JsonUtility.FromJson<LootCoinConfig>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:LootCoinConfig,请及时检查", data.ID));
		}
		else
		{
			Table.Add(data.ID, data);
			ParamList.Add(data);
		}
	}

}

isInit = true;
}

void AddParam( string str,int key, LootCoinConfig value)
{
	if (Table.ContainsKey(key))
	{
		Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
	}
	else
	{
		if (value.CanUseVersion <= Global.version_f)
		{
			Table.Add(key, value);
			TableStr.Add(key, str);
			ParamList.Add(value);
		}
	}
}

LootCoinConfig _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		return JsonUtility.FromJson<LootCoinConfig>(TableStr[key]);
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

LootCoinConfig _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

LootCoinConfig[] _GetParamAll()
{
	var retvalue = new LootCoinConfig[Table.Count];
	int id = 0;
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static LootCoinConfig[] GetParamAll()
{
    if (!LootCoinConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<LootCoinConfig> GetParamList()
{
    if (!LootCoinConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!LootCoinConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    List<string> retlist = new List<string>();
    foreach (var data in TableStr)
    {
        retlist.Add(data.Value);
    }
    return retlist.ToArray();
}

}
