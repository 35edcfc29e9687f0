/*
 * Loads Table/RewardConfig.txt through ReadTable on the first call to any accessor and caches it
 * three ways. TableStr holds each row's JSON by ID, Table one parsed RewardConfig per ID, and
 * ParamList the same objects in load order. GetParam, GetParamAll and GetParamList return the
 * shared cached objects. GetNewParam parses a fresh object from the stored JSON, so changing it
 * leaves the cache untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardConfigDictionary : Singleton<RewardConfigDictionary>
{
    private List<RewardConfig> ParamList = new List<RewardConfig>();
    private Dictionary<int, RewardConfig> Table = new Dictionary<int, RewardConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static, so once set the accessors stop loading and any further InitDictionary call takes the
    /// rebuild branch.
    /// </summary>
    static bool isInit = false;

    public static RewardConfig GetNewParam(int key)
    {
        if (!isInit)
        {
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<RewardConfigDictionary>.Instance._GetNewParam(key);
    }

    public static RewardConfig GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<RewardConfigDictionary>.Instance._GetParam(key);
    }

    /// <summary>
    /// A second call does not reread the file: it reparses Table and ParamList from TableStr. This
    /// replaces the cached objects and drops changes made to them, while references handed out
    /// earlier keep the old objects.
    /// </summary>
    public void InitDictionary()
    {
        if (!isInit)
        {
            TableStr.Clear();
            Table.Clear();
            ParamList.Clear();
            string[] allContent = ReadTable.ReadAllLinesAndDecode("Table/RewardConfig.txt");
            for (int i = 0; i < allContent.Length; i++)
            {
                if (!string.IsNullOrEmpty(allContent[i]))
                {
                    try
                    {
                        var rewardConfig = JsonUtility.FromJson<RewardConfig>(allContent[i]); ;
                        AddParam(allContent[i], rewardConfig.ID, rewardConfig);
                    }
                    catch
                    {
                        // A row JsonUtility rejects is logged as-is and skipped, and loading goes
                        // on with the next row.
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
                var rewardConfig = JsonUtility.FromJson<RewardConfig>(entry.Value);
                if (Table.ContainsKey(rewardConfig.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:RewardConfig,请及时检查", rewardConfig.ID));
                }
                else
                {
                    Table.Add(rewardConfig.ID, rewardConfig);
                    ParamList.Add(rewardConfig);
                }
            }
        }
        isInit = true;
    }

    private void AddParam(string str, int key, RewardConfig value)
    {
        // The first row with an ID wins. A row is kept only when CanUseVersion is at most
        // Global.version_f: with version_f 1.2, a row at 1.5 is dropped and one at 1.0 kept.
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

    private RewardConfig _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<RewardConfig>(TableStr[key]);
        }
        else
        {
            // Unknown IDs return null after logging, so callers must check the result.
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }


    private RewardConfig _GetParam(int key)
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

    private RewardConfig[] _GetParamAll()
    {
        RewardConfig[] values = new RewardConfig[Table.Count];
        int index = 0;
        foreach (var entry in Table)
        {
            values[index] = entry.Value;
            index++;
        }
        return values;
    }

    public static RewardConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();
        }
        return Singleton<RewardConfigDictionary>.Instance._GetParamAll();
    }

    public static List<RewardConfig> GetParamList()
    {
        if (!isInit)
        {
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();
        }
        // The live list is returned, so adding or removing items changes what every later caller
        // sees.
        return Singleton<RewardConfigDictionary>.Instance.ParamList;
    }

    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();
        }
        List<string> rows = new List<string>();
        foreach (var entry in TableStr)
        {
            rows.Add(entry.Value);
        }
        return rows.ToArray();
    }

}
