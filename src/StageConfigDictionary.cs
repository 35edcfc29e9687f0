/*
 * StageConfig is one row of Table/StageConfig.txt. StageConfigDictionary reads that file through
 * ReadTable the first time any static accessor runs. Each accepted row is kept three ways: its
 * JSON text in TableStr, one shared parsed object in Table, and that object in ParamList.
 * GetParam, GetParamAll and GetParamList expose the shared objects; GetNewParam deserializes a new
 * copy from TableStr each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtility maps JSON keys onto these fields by name; int[] columns such as TavernLimit need a
/// non-basic type in the type row so AppendJson writes the cell, for example [1,3], unquoted.
/// </summary>
[System.Serializable]
public class StageConfig
{
    public int ID;
    /// <summary>
    /// Rows with a value above Global.version_f are skipped by AddParam.
    /// </summary>
    public float CanUseVersion;
    public int FightPrefabCount;
    public int ShopPrefabCount;
    public int TavernPrefabCount;
    public int Event_IslandPrefabCount;
    public int Event_ShipPrefabCount;
    public int LayerCount;
    public int[] TavernLimit;
    public int[] ShopLimit;
    public int[] EventLimit;
    public int TavernAndShopCount;
    public int MaelStromLimit;
    public int MaelStromActionPoint;
    public int[] LayerCheckPointLimit;
    public int ActionPoint;
    public int[] FixedMapIDs;
}

public class StageConfigDictionary : Singleton<StageConfigDictionary>
{
    private List<StageConfig> ParamList = new List<StageConfig>();
    private Dictionary<int, StageConfig> Table = new Dictionary<int, StageConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Per-class static flag: once true the accessors skip InitDictionary, and a direct call takes
    /// the rebuild branch.
    /// </summary>
    static bool isInit = false;

    public static StageConfig GetNewParam(int key)
    {
        if (!isInit)
        {
            Singleton<StageConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<StageConfigDictionary>.Instance._GetNewParam(key);
    }

    public static StageConfig GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<StageConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<StageConfigDictionary>.Instance._GetParam(key);
    }

    /// <summary>
    /// A later call reparses from TableStr without reading the file, so every StageConfig in Table
    /// and ParamList is replaced and edits to the old ones are lost.
    /// </summary>
    public void InitDictionary()
    {
        if (!isInit)
        {
            TableStr.Clear();
            Table.Clear();
            ParamList.Clear();
            string[] allContent = ReadTable.ReadAllLinesAndDecode("Table/StageConfig.txt");
            for (int i = 0; i < allContent.Length; i++)
            {
                if (!string.IsNullOrEmpty(allContent[i]))
                {
                    try
                    {
                        var stageConfig = JsonUtility.FromJson<StageConfig>(allContent[i]); ;
                        AddParam(allContent[i], stageConfig.ID, stageConfig);
                    }
                    catch
                    {
                        // Any exception from parsing or adding logs the raw row; the row is
                        // skipped and loading continues.
                        Debug.LogError(allContent[i]);
                    }
                }
            }
        }
        else
        {
            Table.Clear();
            ParamList.Clear();
            foreach (var entry in TableStr)
            {
                var stageConfig = JsonUtility.FromJson<StageConfig>(entry.Value);
                if (Table.ContainsKey(stageConfig.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:StageConfig,请及时检查", stageConfig.ID));
                }
                else
                {
                    Table.Add(stageConfig.ID, stageConfig);
                    ParamList.Add(stageConfig);
                }
            }
        }
        isInit = true;
    }

    private void AddParam(string str, int key, StageConfig value)
    {
        // Duplicate IDs are logged and the first one kept. For example, with Global.version_f 2.0
        // a row at 2.0 is added and one at 2.1 is not.
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else if (value.CanUseVersion <= Global.version_f)
        {
            Table.Add(key, value);
            TableStr.Add(key, str);
            ParamList.Add(value);
        }
    }

    private StageConfig _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<StageConfig>(TableStr[key]);
        }
        else
        {
            // Returns null for unknown IDs after logging an error.
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }


    private StageConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        else
        {
            //如果配表缺少该ID请及时检查表
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }

    private StageConfig[] _GetParamAll()
    {
        // The array length is fixed from Table.Count before filling, and entries follow Table's
        // enumeration order.
        StageConfig[] values = new StageConfig[Table.Count];
        int index = 0;
        foreach (var entry in Table)
        {
            values[index] = entry.Value;
            index++;
        }
        return values;
    }

    public static StageConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<StageConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<StageConfigDictionary>.Instance._GetParamAll();
    }

    public static List<StageConfig> GetParamList()
    {
        if (!isInit)
        {
            Singleton<StageConfigDictionary>.Instance.InitDictionary();
        }
        // The returned list is the cache itself, not a copy.
        return Singleton<StageConfigDictionary>.Instance.ParamList;
    }

    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Singleton<StageConfigDictionary>.Instance.InitDictionary();
        }
        List<string> rows = new List<string>();
        foreach (var entry in TableStr)
        {
            rows.Add(entry.Value);
        }
        return rows.ToArray();
    }

}
