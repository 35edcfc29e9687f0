/*
 * Loads shop item rows from Table/MainShopItemInfo.txt into a singleton cache that is built
 * lazily. Rows with a CanUseVersion above Global.version_f are left out, and only the first row
 * for each ID is kept. GetParam shares one cached object per ID, while GetNewParam reparses the
 * stored JSON so its result can be altered freely. GetParamAll and GetParamList expose the whole
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// JsonUtility fills these public fields by name from one JSON line; keys with no matching field
/// are ignored.
/// </summary>
[System.Serializable]
public class MainShopItemInfo  {
			
public int ID;
public float CanUseVersion;
public string AppleProductID;
public string AppleID;
public string GoogleProductID;
public string GoogleID;
public string NameRemarks;
public string Name;
public string BackgroundSpriteName;
public string SpriteName;
public int Type;
public int ItemID;
public string DesRemarks;
public string Des;
public EventActionTree ItemEffect;
public EventActionTree AdventureEffect;
public string ExtraInfo;
public List<string> KeyWork;
public int Gold;
public float Money;
public int UnlockRepute;
public Determine UnlockDetermine;
public string UnlockDes;
public Determine WorkDetermine;
public int Enable;

}

public class MainShopItemInfoDictionary : Singleton<MainShopItemInfoDictionary> {
	private static bool isInit = false;
	private List<MainShopItemInfo> ParamList = new List<MainShopItemInfo>();
	private Dictionary<int, MainShopItemInfo> Table = new Dictionary<int, MainShopItemInfo>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

public static MainShopItemInfo GetNewParam( int key )
{
    // The lazy load means callers need no set call order: any accessor may run first, and the file
    // is read only while isInit is false.
    if (!MainShopItemInfoDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetNewParam(key);
}

public static MainShopItemInfo GetParam( int key )
{
    if (!MainShopItemInfoDictionary.isInit)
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
string[] ss = ReadTable.ReadAllLinesAndDecode("Table/MainShopItemInfo.txt");
for (int i = 0; i < ss.Length; i++)
{
	if (!string.IsNullOrEmpty(ss[i]))
	{
	    try
	    {
		    // Both the parse and AddParam run inside the try, so an exception from either one
		    // loses only this line, which is then logged whole.
		    MainShopItemInfo data = JsonUtility.FromJson<MainShopItemInfo>(ss[i]);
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
		MainShopItemInfo data = JsonUtility.FromJson<MainShopItemInfo>(p.Value);
		if (Table.ContainsKey(data.ID))
		{
            Debug.LogError(string.Format("出现了重复key:MainShopItemInfo,请及时检查", data.ID));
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

void AddParam( string str,int key, MainShopItemInfo value)
{
	if (Table.ContainsKey(key))
	{
		Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
	}
	else
	{
		// This is a float comparison. With version_f at 2.0, a row marked 2.0 loads and one marked
		// 2.1 does not. An absent CanUseVersion reads as 0, so that row loads whenever version_f
		// is 0 or more.
		if (value.CanUseVersion <= Global.version_f)
		{
			Table.Add(key, value);
			TableStr.Add(key, str);
			ParamList.Add(value);
		}
	}
}

MainShopItemInfo _GetNewParam(int key)
{
	if (TableStr.ContainsKey(key))
	{
		return JsonUtility.FromJson<MainShopItemInfo>(TableStr[key]);
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

MainShopItemInfo _GetParam(int key)
{
	if (Table.ContainsKey(key))
	{
		return Table[key];
	}
	Debug.LogError(string.Format("不存在的key:{0}", key));
	return null;
}

MainShopItemInfo[] _GetParamAll()
{
	var retvalue = new MainShopItemInfo[Table.Count];
	int id = 0;
	// The array is filled by walking Table, so element order follows dictionary enumeration, not
	// file order; ParamList keeps the order in which rows were added.
	foreach(var item in Table)
	{
		retvalue[id] = item.Value;
	    id = id + 1;
	}
    return retvalue;
}

public static MainShopItemInfo[] GetParamAll()
{
    if (!MainShopItemInfoDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance._GetParamAll();
}

public static List<MainShopItemInfo> GetParamList()
{
    if (!MainShopItemInfoDictionary.isInit)
    {
        Instance.InitDictionary();
    }
    return Instance.ParamList;
}

public string[] GetAllTableStr()
{
    if (!MainShopItemInfoDictionary.isInit)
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
