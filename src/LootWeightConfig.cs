/*
 * Caches the LootWeightConfig table, read from Table/LootWeightConfig.txt on first use, and hands
 * out its rows by ID. InitDictionary parses each non-empty line as JSON and passes it to AddParam,
 * which keeps the first row for each ID and only rows whose CanUseVersion is at most
 * Global.version_f. GetParam returns the shared cached object. GetNewParam parses a fresh copy
 * from the stored text, so a caller can change that copy without touching the cache.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LootWeightConfig  {
			
public int ID;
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

public class LootWeightConfigDictionary : Singleton<LootWeightConfigDictionary> {
	private static bool isInit = false;
	private List<LootWeightConfig> ParamList = new List<LootWeightConfig>();
	private Dictionary<int, LootWeightConfig> Table = new Dictionary<int, LootWeightConfig>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static LootWeightConfig GetNewParam( int key )
{
    if (!LootWeightConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetNewParam(key);
}

public static LootWeightConfig GetParam( int key )
{
    if (!LootWeightConfigDictionary.isInit)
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
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/LootWeightConfig.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    LootWeightConfig data = JsonUtility.FromJson<LootWeightConfig>(ss[i]);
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
	Table.Clear();
	ParamList.Clear();
	foreach (KeyValuePair<int, string> p in TableStr)
	{
		LootWeightConfig data = JsonUtility.FromJson<LootWeightConfig>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:LootWeightConfig,请及时检查", data.ID));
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

/// <summary>
/// The first row seen for an ID wins; a later row with the same ID is logged and ignored. The
/// object, its JSON text and its list entry are added together, so the three collections stay in
/// step.
/// </summary>
void AddParam( string str,int key, LootWeightConfig value)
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

LootWeightConfig _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		// Each call parses the text again and returns a separate object, so edits to it never
		// reach Table or other callers.
		return JsonUtility.FromJson<LootWeightConfig>(TableStr[key]);
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

LootWeightConfig _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

LootWeightConfig[] _GetParamAll()
{
	// The new array is sized to the table, so callers may reorder it freely, but its elements are
	// the same cached objects that GetParam returns.
	var retvalue = new LootWeightConfig[Table.Count];
	int id = 0;
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static LootWeightConfig[] GetParamAll()
{
    if (!LootWeightConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<LootWeightConfig> GetParamList()
{
    if (!LootWeightConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!LootWeightConfigDictionary.isInit)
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
