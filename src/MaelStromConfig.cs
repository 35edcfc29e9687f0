/*
 * Loads event rows from Table/MaelStromConfig.txt into a singleton cache keyed by ID. Loading runs
 * once through InitDictionary, which each static accessor calls lazily. Rows whose CanUseVersion
 * is newer than Global.version_f, and rows that repeat an earlier ID, never enter the cache.
 * Lookups either return the cached object or reparse its stored JSON into a new one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Field names must match the JSON keys, because JsonUtility maps them by name. A key absent from a
/// line leaves its field at the default, such as 0 for Enable.
/// </summary>
[System.Serializable]
public class MaelStromConfig  {
			
public int ID;
public float CanUseVersion;
public string DescribeReference;
public string Describe;
public string BackgroundName;
public RandomEventOptions[] RandomEventOptions;
public int[] Mode;
public int[] World;
public int[] LevelRange;
public int Enable;
public Determine Determine;
public int Repeat;

}

public class MaelStromConfigDictionary : Singleton<MaelStromConfigDictionary> {
	private static bool isInit = false;
	private List<MaelStromConfig> ParamList = new List<MaelStromConfig>();
	private Dictionary<int, MaelStromConfig> Table = new Dictionary<int, MaelStromConfig>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static MaelStromConfig GetNewParam( int key )
{
    if (!MaelStromConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetNewParam(key);
}

public static MaelStromConfig GetParam( int key )
{
    if (!MaelStromConfigDictionary.isInit)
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
// The lines arrive already decoded, and each non-empty line is parsed as a whole JSON object.
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/MaelStromConfig.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    MaelStromConfig data = JsonUtility.FromJson<MaelStromConfig>(ss[i]);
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
		MaelStromConfig data = JsonUtility.FromJson<MaelStromConfig>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:MaelStromConfig,请及时检查", data.ID));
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

void AddParam( string str,int key, MaelStromConfig value)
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

MaelStromConfig _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		return JsonUtility.FromJson<MaelStromConfig>(TableStr[key]);
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

MaelStromConfig _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

MaelStromConfig[] _GetParamAll()
{
	var retvalue = new MaelStromConfig[Table.Count];
	int id = 0;
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static MaelStromConfig[] GetParamAll()
{
    if (!MaelStromConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<MaelStromConfig> GetParamList()
{
    if (!MaelStromConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    // This returns the live list itself, not a copy, so adding or removing entries changes what
    // every later caller sees.
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!MaelStromConfigDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    // These are the raw JSON lines that passed the version and duplicate checks, in dictionary
    // order. A repeat InitDictionary call leaves these strings untouched.
    List<string> retlist = new List<string>();
    foreach (var data in TableStr)
    {
        retlist.Add(data.Value);
    }
    return retlist.ToArray();
}

}
