/*
 * Skin is one row of Table/Skin.txt. SkinDictionary loads that file through ReadTable on the first
 * accessor call and keeps raw JSON by ID in TableStr, shared parsed objects by ID in Table, and
 * the same objects in load order in ParamList. GetParam hands out the shared object, while
 * GetNewParam returns a fresh parse of the stored JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtility fills these public fields by matching JSON keys to field names, so the table's name
/// row must spell them exactly. Array fields come from columns whose type is not string, int or
/// float.
/// </summary>
[System.Serializable]
public class Skin
{
    public int ID;
    /// <summary>
    /// Compared with Global.version_f when loading; a row whose value is higher is left out of
    /// every collection.
    /// </summary>
    public float CanUseVersion;
    public int HeroID;
    public string HeroAbilityNameKey;
    public string HeroDesKey;
    public int CharacherID;
    public int maxHealth;
    public int HealthFloat;
    public int StartAmmo;
    public int StartCoins;
    public int[] Cards;
    public EventActionTree[] StartEvent;
}

public class SkinDictionary : Singleton<SkinDictionary>
{
    private List<Skin> ParamList = new List<Skin>();
    private Dictionary<int, Skin> Table = new Dictionary<int, Skin>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static flag: after the first load the accessors skip InitDictionary, and calling it again
    /// rebuilds from TableStr.
    /// </summary>
    static bool isInit = false;

    public static Skin GetNewParam(int key)
    {
        if (!isInit)
        {
            Singleton<SkinDictionary>.Instance.InitDictionary();
        }
        return Singleton<SkinDictionary>.Instance._GetNewParam(key);
    }

    public static Skin GetParam(int key)
    {
        if (!isInit)
        {
            Singleton<SkinDictionary>.Instance.InitDictionary();
        }
        return Singleton<SkinDictionary>.Instance._GetParam(key);
    }

    /// <summary>
    /// Only the first call reads Skin.txt. Later calls reparse Table and ParamList from the stored
    /// strings, replacing cached Skin objects and discarding edits made to them.
    /// </summary>
    public void InitDictionary()
    {
        if (!isInit)
        {
            TableStr.Clear();
            Table.Clear();
            ParamList.Clear();
            string[] allContent = ReadTable.ReadAllLinesAndDecode("Table/Skin.txt");
            for (int i = 0; i < allContent.Length; i++)
            {
                // Null slots from ReadTable and empty lines are skipped before parsing.
                if (!string.IsNullOrEmpty(allContent[i]))
                {
                    try
                    {
                        var skin = JsonUtility.FromJson<Skin>(allContent[i]); ;
                        AddParam(allContent[i], skin.ID, skin);
                    }
                    catch
                    {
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
                var skin = JsonUtility.FromJson<Skin>(entry.Value);
                if (Table.ContainsKey(skin.ID))
                {
                    Debug.LogError(string.Format("出现了重复key:Skin,请及时检查", skin.ID));
                }
                else
                {
                    Table.Add(skin.ID, skin);
                    ParamList.Add(skin);
                }
            }
        }
        isInit = true;
    }

    private void AddParam(string str, int key, Skin value)
    {
        // Keeps the first Skin seen for an ID and logs later duplicates. The version check applies
        // only here, so TableStr never holds a row above Global.version_f and the rebuild branch
        // needs no check.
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

    private Skin _GetNewParam(int key)
    {
        // A fresh Skin per call, so a caller may change Cards or StartEvent without affecting the
        // shared copy in Table.
        if (TableStr.ContainsKey(key))
        {
            return JsonUtility.FromJson<Skin>(TableStr[key]);
        }
        else
        {
            Debug.LogError(string.Format("不存在的key:{0}", key));
            return null;
        }
    }


    private Skin _GetParam(int key)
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

    private Skin[] _GetParamAll()
    {
        // Built anew on each call in Table's enumeration order, but the elements are the cached
        // objects themselves.
        Skin[] values = new Skin[Table.Count];
        int index = 0;
        foreach (var entry in Table)
        {
            values[index] = entry.Value;
            index++;
        }
        return values;
    }

    public static Skin[] GetParamAll()
    {
        if (!isInit)
        {
            Singleton<SkinDictionary>.Instance.InitDictionary();
        }
        return Singleton<SkinDictionary>.Instance._GetParamAll();
    }

    public static List<Skin> GetParamList()
    {
        if (!isInit)
        {
            Singleton<SkinDictionary>.Instance.InitDictionary();
        }
        return Singleton<SkinDictionary>.Instance.ParamList;
    }

    public string[] GetAllTableStr()
    {
        if (!isInit)
        {
            Singleton<SkinDictionary>.Instance.InitDictionary();
        }
        List<string> rows = new List<string>();
        foreach (var entry in TableStr)
        {
            rows.Add(entry.Value);
        }
        return rows.ToArray();
    }

}
