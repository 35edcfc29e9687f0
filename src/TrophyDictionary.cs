/*
 * Trophy is one row of Table/Trophy.txt. TrophyDictionary loads that file through ReadTable on the
 * first call to any static accessor. It stores each accepted row as JSON text in TableStr, as one
 * shared parsed Trophy in Table, and in load order in ParamList. GetParam returns the shared
 * Trophy, while GetNewParam builds a separate one from the stored text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field names must match the table's name row, since JsonUtility pairs JSON keys with public
/// fields by name; missing keys keep their defaults.
/// </summary>
[System.Serializable]
public class Trophy
{
    public int ID;
    /// <summary>
    /// Checked against Global.version_f during loading; higher values keep the row out.
    /// </summary>
    public float CanUseVersion;
    public string Name;
    public string Des;
    public string NameNote;
    public string DesNote;
    public string Image;
    public string DetermineName;
    public int DetermineValue;
    public int CurrentValue;
    public int Enable;
    public int Hide;
}

public class TrophyDictionary : Singleton<TrophyDictionary>
{
    private List<Trophy> ParamList = new List<Trophy>();
    private Dictionary<int, Trophy> Table = new Dictionary<int, Trophy>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static flag: once true the accessors skip loading, and InitDictionary takes its rebuild
    /// path.
    /// </summary>
    static bool isInit = false;

    public static Trophy GetNewParam(int key)
    {
        if (!isInit)
        {
            Singleton<TrophyDictionary>.Instance.InitDictionary();
        }
        return Singleton<TrophyDictionary>.Instance._GetNewParam(key);
    }

    public static Trophy GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<TrophyDictionary>.Instance.InitDictionary();
        }
        return Singleton<TrophyDictionary>.Instance._GetParam(key);
    }

    /// <summary>
    /// The file is read only while isInit is false. Afterwards this method rebuilds Table and
    /// ParamList by reparsing TableStr, so changes made to cached trophies are discarded.
    /// </summary>
    public void InitDictionary()
    {
        if (!isInit)
        {
            TableStr.Clear();
            Table.Clear();
            ParamList.Clear();
            string[] allContent = ReadTable.ReadAllLinesAndDecode("Table/Trophy.txt");
            for (int i = 0; i < allContent.Length; i++)
            {
                if (!string.IsNullOrEmpty(allContent[i]))
                {
                    try
                    {
                        var trophy = JsonUtility.FromJson<Trophy>(allContent[i]); ;
                        AddParam(allContent[i], trophy.ID, trophy);
                    }
                    catch
                    {
                        // Logs the raw row and skips it; the remaining rows still load.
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
                var trophy = JsonUtility.FromJson<Trophy>(entry.Value);
                if (Table.ContainsKey(trophy.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:Trophy,请及时检查", trophy.ID));
                }
                else
                {
                    Table.Add(trophy.ID, trophy);
                    ParamList.Add(trophy);
                }
            }
        }
        isInit = true;
    }

    private void AddParam(string str, int key, Trophy value)
    {
        // A later row reusing an ID is logged and ignored. A row is stored only when its
        // CanUseVersion is at most Global.version_f: with 1.0 a row at 0.9 is kept and one at 1.1
        // dropped.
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

    private Trophy _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            // Parsing anew gives the caller a Trophy it can change freely.
            return JsonUtility.FromJson<Trophy>(TableStr[key]);
        }
        else
        {
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }


    private Trophy _GetParam(int key)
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

    private Trophy[] _GetParamAll()
    {
        // Sized from Table.Count and filled in Table's enumeration order with the shared objects.
        Trophy[] values = new Trophy[Table.Count];
        int index = 0;
        foreach (var entry in Table)
        {
            values[index] = entry.Value;
            index++;
        }
        return values;
    }

    public static Trophy[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<TrophyDictionary>.Instance.InitDictionary();
        }
        return Singleton<TrophyDictionary>.Instance._GetParamAll();
    }

    public static List<Trophy> GetParamList()
    {
        if (!isInit)
        {
            Singleton<TrophyDictionary>.Instance.InitDictionary();
        }
        return Singleton<TrophyDictionary>.Instance.ParamList;
    }

    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Singleton<TrophyDictionary>.Instance.InitDictionary();
        }
        List<string> rows = new List<string>();
        foreach (var entry in TableStr)
        {
            rows.Add(entry.Value);
        }
        return rows.ToArray();
    }

}
