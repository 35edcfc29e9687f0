using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// Provides FixedMap rows by ID from a singleton that fills itself on first access from
/// Table/FixedMap.txt. Each static accessor follows the same order: it makes sure InitDictionary
/// has run, then forwards to a private instance method. Parsed rows live in Table and ParamList,
/// and their source JSON lines live in TableStr. AddParam fills all three together, so after the
/// first load they hold the same IDs.
/// </summary>
public class FixedMapDictionary : Singleton<FixedMapDictionary>
{
    static bool isInit = false;
    private List<FixedMap> ParamList = new List<FixedMap>();
    private Dictionary<int, FixedMap> Table = new Dictionary<int, FixedMap>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    public static FixedMap GetNewParam(int key)
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }

    public static FixedMap GetParam(int key)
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
        // Each entry of the returned array is parsed as one JSON object; empty entries are skipped
        // before parsing.
        string[] allstr = ReadTable.ReadAllLinesAndDecode("Table/FixedMap.txt");
           for (int i = 0; i < allstr.Length; i++)
            {
                if (!string.IsNullOrEmpty(allstr[i]))
                {
                    try
                    {
                    FixedMap temp = JsonUtility.FromJson<FixedMap>(allstr[i]);
                    AddParam(allstr[i],temp.ID, temp);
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
            FixedMap temp = JsonUtility.FromJson<FixedMap>(v.Value); ;
                if (Table.ContainsKey(temp.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:FixedMap,请及时检查", temp.ID));
                    continue;
                }
            Table.Add(temp.ID, temp);
            ParamList.Add(temp);
            }
        }
        
        isInit = true;
    }

    private void AddParam(string str,int key, FixedMap value)
    {
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查",key));
            return;
        }
        // Skipped rows are not logged, so a row that is missing at runtime may simply have a
        // CanUseVersion above Global.version_f.
        if (value.CanUseVersion > Global.version_f)
            return;
        Table.Add(key, value);
        TableStr.Add(key, str);
        ParamList.Add(value);
    }

    private FixedMap _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<FixedMap>(TableStr[key]);
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    /// <summary>
    /// Returns the cached instance itself, so edits made by one caller are seen by all others until
    /// InitDictionary rebuilds the table.
    /// </summary>
    private FixedMap _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    /// <summary>
    /// Copies the current Table values into a new array sized to Table.Count. The array belongs to
    /// the caller, but its elements are the same shared objects, in dictionary enumeration order.
    /// </summary>
    private FixedMap[] _GetParamAll()
    {
        var param = new FixedMap[Table.Count];
        int index = 0;
        foreach (var v in Table)
        {
            param[index] = v.Value;
            index++;
        }

        return param;
    }

    public static FixedMap[] GetParamAll()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }

    public static List<FixedMap> GetParamList()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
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

 /// <summary>
 /// JsonUtility fills these public fields by matching JSON keys to field names, so renaming a field
 /// stops it from reading the existing table data.
 /// </summary>
 [System.Serializable]
 public class FixedMap
 {
        public int ID;
        public float CanUseVersion;
        public string Tag;
        public List<Layer> LayerGroup;

        public FixedMap()
        { 
            
        }

 }
