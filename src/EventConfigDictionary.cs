/*
 * Loads the event config table once and serves its rows by ID from a singleton cache.
 * InitDictionary reads every decoded line of Table/EventConfig.txt, parses each non-empty line
 * with JsonUtility and hands it to AddParam. AddParam keeps the parsed object in Table and
 * ParamList and the raw JSON text in TableStr. Every static getter first checks the static isInit
 * flag, so the first lookup of any kind triggers the load and later lookups reuse it. GetParam
 * returns the shared cached object, while GetNewParam parses the stored text again and returns a
 * separate object the caller may change freely.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class EventConfigDictionary : Singleton<EventConfigDictionary>
{
    /// <summary>
    /// Static, so it belongs to this class and not to one instance; once it is true, a further
    /// InitDictionary call takes the rebuild branch instead of reading the file again.
    /// </summary>
    static bool isInit = false;
    private List<EventConfig> ParamList = new List<EventConfig>();
    private Dictionary<int, EventConfig> Table = new Dictionary<int, EventConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    public static EventConfig GetNewParam(int key)
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }

    public static EventConfig GetParam(int key)
    {
        if (!isInit)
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
        string[] allstr = ReadTable.ReadAllLinesAndDecode("Table/EventConfig.txt");
           for (int i = 0; i < allstr.Length; i++)
            {
                if (!string.IsNullOrEmpty(allstr[i]))
                {
                    try
                    {
                    EventConfig temp = JsonUtility.FromJson<EventConfig>(allstr[i]);
                    AddParam(allstr[i],temp.ID, temp);
                    }
                    catch
                    {
                    // Any exception while parsing or adding a line is logged with the line itself,
                    // and the loop moves on, so one bad row does not stop the rest of the table
                    // from loading.
                    Debug.LogError(allstr[i]);
                    }
                }
            }
        }
        else
        {
        Table.Clear();
        ParamList.Clear();
        foreach(var v in TableStr)
            {
            EventConfig temp = JsonUtility.FromJson<EventConfig>(v.Value); ;
                if (Table.ContainsKey(temp.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:EventConfig,请及时检查", temp.ID));
                    continue;
                }
            Table.Add(temp.ID, temp);
            ParamList.Add(temp);
            }
        }
        
        isInit = true;
    }

    private void AddParam(string str,int key, EventConfig value)
    {
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查",key));
            return;
        }
        // Rows meant for a later build are dropped after the duplicate check. With
        // Global.version_f at 1.1, a row with CanUseVersion 1.2 is skipped and a row with 1.1 is
        // kept, since only a strictly greater value is rejected.
        if (value.CanUseVersion > Global.version_f)
            return;
        Table.Add(key, value);
        TableStr.Add(key, str);
        ParamList.Add(value);
    }

    private EventConfig _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<EventConfig>(TableStr[key]);
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private EventConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private EventConfig[] _GetParamAll()
    {
        var param = new EventConfig[Table.Count];
        int index = 0;
        foreach (var v in Table)
        {
            param[index] = v.Value;
            index++;
        }

        return param;
    }

    public static EventConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }

    public static List<EventConfig> GetParamList()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        // Hands back the live list, not a copy, so a caller that adds or removes items changes
        // what every later caller sees.
        return Instance.ParamList;
    }

    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        var list = new List<string>();
        foreach (var v in TableStr)
        {
            list.Add(v.Value);
        }
        return list.ToArray();
    }
}

 [System.Serializable]
 public class EventConfig
 {
        public int ID;
        public float CanUseVersion;
        
        public string DescribeReference;
        public string Describe;
        public string EventIcon;
        public string BackgroundName;
        public RandomEventOptions[] RandomEventOptions;
        public int[] Mode;
        public int[] World;
        public int[] LevelRange;
        public int Enable;
        public Determine Determine;
        public int Repeat;

        public EventConfig()
        { 
            
        }

 }
