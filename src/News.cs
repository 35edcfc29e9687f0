/*
 * Keeps the News table in a singleton cache that fills itself from Table/News.txt the first time
 * any accessor runs. Each JSON line becomes a News object stored by ID, alongside its source text
 * and in an ordered list. A line is kept only if its CanUseVersion does not exceed
 * Global.version_f and its ID has not been seen before.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class News  {
			
public int ID;
public float CanUseVersion;
public string Name;
public string PrefabName;
public int priority;
public string TitleText;
public string DesText;
public string ButtonText;
public string ButtonEvent;
public Determine Determine;
public int Enable;

}

public class NewsDictionary : Singleton<NewsDictionary> {
	/// <summary>
	/// AddParam fills ParamList, Table and TableStr together, so they must stay consistent. A
	/// repeat InitDictionary clears and rebuilds Table and ParamList but leaves TableStr as it is.
	/// </summary>
	private static bool isInit = false;
	private List<News> ParamList = new List<News>();
	private Dictionary<int, News> Table = new Dictionary<int, News>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static News GetNewParam( int key )
{
    if (!NewsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetNewParam(key);
}

public static News GetParam( int key )
{
    if (!NewsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParam(key);
}

public void InitDictionary()
{
if (!isInit)
{

// Clearing first makes the load start empty even if the collections were touched before isInit was
// set.
TableStr.Clear();
Table.Clear();
ParamList.Clear();
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/News.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    News data = JsonUtility.FromJson<News>(ss[i]);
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
		News data = JsonUtility.FromJson<News>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:News,请及时检查", data.ID));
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

void AddParam( string str,int key, News value)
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

News _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		return JsonUtility.FromJson<News>(TableStr[key]);
	}
	// Unknown keys are logged and return null rather than throwing, so an unchecked lookup of an
	// absent ID surfaces later as a null reference.
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

News _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

News[] _GetParamAll()
{
	var retvalue = new News[Table.Count];
	int id = 0;
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static News[] GetParamAll()
{
    if (!NewsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<News> GetParamList()
{
    if (!NewsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!NewsDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    // The stored JSON values are copied into a new array, so the caller can alter the array
    // without affecting the cache.
    List<string> retlist = new List<string>();
    foreach (var data in TableStr)
    {
        retlist.Add(data.Value);
    }
    return retlist.ToArray();
}

}
