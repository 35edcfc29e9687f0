using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// Provides hero rows by ID from a singleton that lazily loads Table/HeroConfig.txt, where each
/// line is one JSON object parsed into Hero. The first load filters and stores rows through
/// AddParam, keeping shared objects in Table and ParamList and raw text in TableStr. The rebuild
/// path on a later InitDictionary call differs in one respect: it stops at the first repeated ID
/// instead of skipping it.
/// </summary>
public class HeroDictionary : Singleton<HeroDictionary>
{
    static bool isInit = false;
    private List<Hero> ParamList = new List<Hero>();
    private Dictionary<int, Hero> Table = new Dictionary<int, Hero>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    public static Hero GetNewParam(int key)
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }

    public static Hero GetParam(int key)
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
        // The path names HeroConfig.txt although the class is Hero, so renaming one does not
        // rename the other.
        string[] allstr = ReadTable.ReadAllLinesAndDecode("Table/HeroConfig.txt");
           for (int i = 0; i < allstr.Length; i++)
            {
                if (!string.IsNullOrEmpty(allstr[i]))
                {
                    try
                    {
                    Hero temp = JsonUtility.FromJson<Hero>(allstr[i]);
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
            Hero temp = JsonUtility.FromJson<Hero>(v.Value); ;
                if (Table.ContainsKey(temp.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:Hero,请及时检查", temp.ID));
                    // This return leaves InitDictionary at the first repeated ID, so rows later in
                    // TableStr's enumeration are left out of Table and ParamList. isInit is
                    // already true on this branch, so nothing reloads them.
                    return;
                }
            Table.Add(temp.ID, temp);
            ParamList.Add(temp);
            }
        }
        
        isInit = true;
    }

    private void AddParam(string str,int key, Hero value)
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

    /// <summary>
    /// Parses from TableStr, not Table, so it still works after a rebuild that stopped early, as
    /// long as the key was kept on the first load.
    /// </summary>
    private Hero _GetNewParam(int key)
    {
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<Hero>(TableStr[key]);
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private Hero _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }

    private Hero[] _GetParamAll()
    {
        var param = new Hero[Table.Count];
        int index = 0;
        foreach (var v in Table)
        {
            param[index] = v.Value;
            index++;
        }

        return param;
    }

    public static Hero[] GetParamAll()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }

    public static List<Hero> GetParamList()
    {
        if (!isInit)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }

    /// <summary>
    /// Collects the raw JSON of every row stored at the first load into a new array. Rows that a
    /// rebuild left out of Table are still included.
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
