/*
 * In-memory table of named integer counters: InitDictionary loads it from tab-separated lines,
 * AddData accumulates, SetData overwrites, and reads return 0 for names never set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 数据存储类（内存），与外部无交互，用于交互相连系
/// </summary>
public class DataRegister
{
    private Dictionary<string, int> Register;
    private bool isInit = false;
    public DataRegister()
    {
        if (!isInit)
        {
            Register = new Dictionary<string, int>();
            isInit = true;
        }
    }

    public void InitDictionary(string[] values)
    {
        Register = new Dictionary<string, int>();
        for (int i = 0; i < values.Length; i++)
        {
            // Each line must be "name<TAB>number"; a line without a tab or with a non-integer
            // value throws here, outside SetData's try, and stops the rest of the load.
            string[] keys = values[i].Split('\t');
            SetData(keys[0], int.Parse(keys[1]));
        }
    }

    public void ClearAll()
    {
        if (isInit)
        {
            Register.Clear();
        }
        else
        {
            Register = new Dictionary<string, int>();
            isInit = true;
        }
    }

    /// <summary>
    /// Adds to an existing count or starts a new one. Example: AddData("kills") twice, then
    /// AddData("kills", 3), leaves 5.
    /// </summary>
    public void AddData(string name, int value = 1)
    {
        if (Register.ContainsKey(name))
        {
            Register[name] += value;
        }
        else
        {
            Register.Add(name, value);
        }
    }

    public void SetData(string name, int value)
    {       
        // Any exception, such as one from a null name, is swallowed and leaves the table
        // unchanged.
        try
        {
            if (Register.ContainsKey(name))
            {
                Register[name] = value;
            }
            else
            {
                Register.Add(name, value);
            }
        }
        catch
        {

        }      
    }

    public int GetValue(string name)
    {
        int value = 0;
        if (Register. ContainsKey(name))
        {
            value = Register[name];
        }
        return value;
    }

    /// <summary>
    /// Reads and clears in one step; a missing name gives 0, like GetValue.
    /// </summary>
    public int GetValueThenRemove(string name)
    {
        int value = 0;
        if (Register.ContainsKey(name))
        {
            value = Register[name];
            Register.Remove(name);
        }
        return value;
    }
    public bool ContainsKey(string name)
    {
        return Register.ContainsKey(name);
    }

    /// <summary>
    /// Copies each pair into a new stringIntKV, in the dictionary's enumeration order.
    /// </summary>
    public List<stringIntKV> ToArray()
    {
        List<stringIntKV> kvList = new List<stringIntKV>();
        foreach (KeyValuePair<string, int>item in Register)
        {
            kvList.Add(new stringIntKV(item.Key,item.Value));
        }
        return kvList;
    }
}
