/*
 * Builds the Relics lookup from Table/Relics.txt on first access and keeps it for the rest of the
 * run. InitDictionary reads the lines, and AddParam applies the version and duplicate rules. The
 * static getters return either shared objects from Table or fresh copies parsed from TableStr.
 * Calling InitDictionary again refreshes the parsed objects from the kept text without reading the
 * file.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Worlds is a List&lt;int&gt;, which JsonUtility can fill from a JSON array. Degree, Buy, Sell and
/// the other int fields default to 0 when a line omits them.
/// </summary>
[System.Serializable]
public class Relics  {
			
public int ID;
public float CanUseVersion;
public string Image;
public string nameRemarks;
public string DescriptionRemarks;
public string name;
public string Description;
public int Degree;
public int GetByEnemy;
public int GetByEvent;
public int GetByShop;
public EventActionTree[] GetEvents;
public EventActionTree[] RemoveEvents;
public HighAction[] FightAction;
public EventActionTree[] GlobalEventActionss;
public GlobalBuff[] GlobalBuffs;
public int Buy;
public int Sell;
public int canRemove;
public int UnlockState;
public List<int> Worlds;
public int Filter;

}

public class RelicsDictionary : Singleton<RelicsDictionary> {
	private static bool isInit = false;
	private List<Relics> ParamList = new List<Relics>();
	private Dictionary<int, Relics> Table = new Dictionary<int, Relics>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static Relics GetNewParam( int key )
{
    if (!RelicsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    // Prefer this over GetParam when the result will be modified, since each call returns an
    // object that no other caller holds.
    return Instance._GetNewParam(key);
}

public static Relics GetParam( int key )
{
    if (!RelicsDictionary.isInit)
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
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/Relics.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    Relics data = JsonUtility.FromJson<Relics>(ss[i]);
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
	// This loop iterates the kept JSON rather than the file, so the version filter is not rerun,
	// but every string here already passed it.
	foreach (KeyValuePair<int, string> p in TableStr)
	{
		Relics data = JsonUtility.FromJson<Relics>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:Relics,请及时检查", data.ID));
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

void AddParam( string str,int key, Relics value)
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

Relics _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		return JsonUtility.FromJson<Relics>(TableStr[key]);
	}
	// This branch is also reached for an ID that CanUseVersion filtered out, since such rows never
	// enter TableStr.
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

Relics _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

Relics[] _GetParamAll()
{
	var retvalue = new Relics[Table.Count];
	int id = 0;
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static Relics[] GetParamAll()
{
    if (!RelicsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<Relics> GetParamList()
{
    if (!RelicsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    // This returns the shared list. After a repeat InitDictionary it holds the newly parsed
    // objects, not the ones handed out before.
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!RelicsDictionary.isInit)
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
