using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// Serves game tip rows from Table/GameTipConfig.txt through a singleton that loads the whole file
/// the first time any static accessor runs. InitDictionary turns every usable line into a
/// GameTipConfig. AddParam then decides whether each row is stored, rejecting repeated IDs and rows
/// whose CanUseVersion is above Global.version_f. Kept rows are indexed by ID in Table, listed in
/// file order in ParamList and kept as text in TableStr for later reparsing.
/// </summary>
public class GameTipConfigDictionary : Singleton<GameTipConfigDictionary>
{
    static bool isInit = false;
    private List<GameTipConfig> ParamList = new List<GameTipConfig>();
    private Dictionary<int, GameTipConfig> Table = new Dictionary<int, GameTipConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    public static GameTipConfig GetNewParam(int key)
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }

    /// <summary>
    /// A missing key logs an error and returns null, so callers need a null check rather than a try
    /// block.
    /// </summary>
    public static GameTipConfig GetParam(int key)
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
        string[] allstr = ReadTable.ReadAllLinesAndDecode("Table/GameTipConfig.txt");
           for (int i = 0; i < allstr.Length; i++)
            {
                // IsNullOrEmpty skips blank lines only. A line of spaces still reaches FromJson
                // and, if that throws, ends up in the catch below.
                if (!string.IsNullOrEmpty(allstr[i]))
                {
                    try
                    {
                    GameTipConfig tipConfig = JsonUtility.FromJson<GameTipConfig>(allstr[i]);
                    AddParam(allstr[i],tipConfig.ID, tipConfig);
                    }
                    catch
                    {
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
            GameTipConfig tipConfig = JsonUtility.FromJson<GameTipConfig>(v.Value); ;
                if (Table.ContainsKey(tipConfig.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:GameTipConfig,请及时检查", tipConfig.ID));
                    continue;
                }
            // Rebuilt entries are added in TableStr's enumeration order, which may differ from the
            // file order ParamList had after the first load.
            Table.Add(tipConfig.ID, tipConfig);
            ParamList.Add(tipConfig);
            }
        }
        
        isInit = true;
    }

    private void AddParam(string str,int key, GameTipConfig value)
    {
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查",key));
            return;
        }
        if (value.CanUseVersion > Global.version_f)
            return;
        Table.Add(key, value);
        TableStr.Add(key, str);
        ParamList.Add(value);
    }

    private GameTipConfig _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<GameTipConfig>(TableStr[key]);
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private GameTipConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private GameTipConfig[] _GetParamAll()
    {
        var param = new GameTipConfig[Table.Count];
        int index = 0;
        foreach (var v in Table)
        {
            param[index] = v.Value;
            index++;
        }

        return param;
    }

    public static GameTipConfig[] GetParamAll()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }

    public static List<GameTipConfig> GetParamList()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }

    /// <summary>
    /// This instance method still initialises through the static Instance. It then returns the raw
    /// JSON of every kept row as a new array, matching what GetNewParam would parse.
    /// </summary>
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

 /// <summary>
 /// Each instance is one row of the tip table. World is a JSON array mapped to int[], and any field
 /// whose key is missing from a line keeps its default value.
 /// </summary>
 [System.Serializable]
 public class GameTipConfig
 {
        public int ID;
        public float CanUseVersion;
        public string TipbodyRemark;
        public string Tipbody;
        public int[] World;
        public int IsUsed;

        public GameTipConfig()
        { 
            
        }

 }
