/*
 * Caches WorldConfig records from Table/WorldConfig.txt, one JSON object per line, keyed by ID.
 * Only records whose CanUseVersion does not exceed Global.version_f are kept, and the raw JSON of
 * each kept record is stored as well. GetParam and GetParamList hand out the shared cached
 * objects, while GetNewParam deserializes a fresh copy from the stored JSON. Each static accessor
 * loads the table on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldConfigDictionary : Singleton<WorldConfigDictionary>
{
    /// <summary>
    /// Static, so the loaded state is shared by all accessors; the first InitDictionary call reads
    /// the file, and later calls rebuild from the stored JSON.
    /// </summary>
    private static bool isInit=false;
    private List<WorldConfig> ParamList = new List<WorldConfig>();
    private Dictionary<int, WorldConfig> Table=new Dictionary<int, WorldConfig>();
    private Dictionary<int, string> TableStr=new Dictionary<int, string> ();

    public WorldConfigDictionary()
    {
    }
    /// <summary>
    ///根据Key值获取新对象实体 
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static WorldConfig GetNewParam(int key)
    {
        if (!isInit)
        {
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<WorldConfigDictionary>.Instance._GetNewParam(key);
    }
    /// <summary>
    /// 根据Key值获取内存字典里的对象单例（注意不能改动对象属性，以防止数据错误）
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static WorldConfig GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<WorldConfigDictionary>.Instance._GetParam(key);
    }


    public void InitDictionary()
    {
        if (!isInit)
        {
            TableStr.Clear ();
            Table.Clear();
			ParamList.Clear();
			string[] values = ReadTable.ReadAllLinesAndDecode("Table/WorldConfig.txt"); 
			for (int i = 0; i < values.Length; i++)
            {
                // Blank lines are skipped; a line that fails to parse is logged and left out.
                if (!string.IsNullOrEmpty(values[i]))
				try{
                    WorldConfig JsonObject = JsonUtility.FromJson<WorldConfig>(values[i]);   
                    AddParam(values[i], JsonObject.ID, JsonObject);
				}
					catch {
                    Debug.LogError(values[i]);
                }
            }
        }
        else
        {
            // Later calls rebuild the objects from the stored JSON without rereading the file, so
            // the table again matches the JSON even if callers changed the objects handed out
            // before.
            Table.Clear();
            ParamList.Clear();
            foreach (KeyValuePair<int, string> item in TableStr)
            {
                WorldConfig JsonObject = JsonUtility.FromJson<WorldConfig>(item.Value);                
                if (Table.ContainsKey(JsonObject.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:WorldConfig,请及时检查", JsonObject.ID));
                }
                else
                {
                    Table.Add(JsonObject.ID, JsonObject);
                    ParamList.Add(JsonObject);
                }
            }
        }
        isInit = true;
    }

    private void AddParam(string str, int key, WorldConfig value)
    {
        // A repeated ID keeps the first record; a record above the current version is dropped
        // without a log.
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

    private WorldConfig _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            // A new object on each call, so changes to it do not reach the cached one.
            return JsonUtility.FromJson<WorldConfig>(TableStr[key]);
        }
        else
        {
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }

    /// <summary>
    /// Returns the cached object itself; an unknown key logs an error and gives null.
    /// </summary>
    private WorldConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        else
        {
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }

    private WorldConfig[] _GetParamAll()
    {
        // Copies the cached objects into a new array in dictionary enumeration order; the objects
        // themselves stay shared.
        WorldConfig[] paramList = new WorldConfig[Table.Count];
        int index = 0;
        foreach (KeyValuePair<int, WorldConfig> keyValue in Table)
        {
            paramList[index] = keyValue.Value;
            index++;
        }
        return paramList;
    }

    public static WorldConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<WorldConfigDictionary>.Instance._GetParamAll();
    }

    /// <summary>
    /// 获取静态表的List 数据，仅加载可使用版本的Config
    /// </summary>
    /// <returns></returns>
    public static List<WorldConfig> GetParamList()
    {
        if (!isInit)
        {
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();
        }
        // Returns the internal list, so adding or removing items changes the cache.
        return Singleton<WorldConfigDictionary>.Instance.ParamList;
    }

    /// <summary>
    /// 获取所有的配置数据
    /// </summary>
    /// <returns></returns>
    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();
        }
        // Collects the stored JSON lines, which exist only for records that passed the version
        // check.
        List<string> valueList = new List<string>();
        foreach (KeyValuePair<int, string> keyValue in TableStr)
        {
            valueList.Add(keyValue.Value);
        }
        return valueList.ToArray();
    }
}
