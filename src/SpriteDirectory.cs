/*
 * Maps sprite names to the AssetBundle that holds them, read from the tab-separated
 * Table/SpriteDirectory.txt on the first lookup. AssetbundleLoader.LoadSprite uses it to pick
 * which bundle to load, and an unknown sprite maps to an empty string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteDirectory : Singleton<SpriteDirectory>
{
    private Dictionary<string, string> Table;

    public SpriteDirectory()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        string[] values = null;
        string path = "Table/SpriteDirectory.txt";
        values = Utils_File.ReadStreamingAssetAllLines(path); 
        InitDictionary(values);
    }

    /// <summary>
    /// 根据配置初始化字典
    /// </summary>
    /// <param name="values"></param>
    private void InitDictionary(string[] values)
    {
        // Lines are "sprite<TAB>bundle"; a line without a tab throws inside the try and is logged
        // and skipped, and for a duplicate sprite name the first bundle is kept.
        Table = new Dictionary<string, string>();
        for (int i = 0; i < values.Length; i++)
        {
            string[] keys = values[i].Split('\t');
            try
            {
                AddParam(keys[0], keys[1]);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
    }

    private void AddParam(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
            Table.Add(key, value);
        }
    }

    private string _GetParam(string key)
    {
        if (key != null && key.Trim() != string.Empty && Table.ContainsKey(key))
        {
            return Table[key];
        }  
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 获取图片所在的assetbundle名称
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetParam(string key)
    {
        // Table stays null until the first lookup, which triggers the file read.
        if (Table==null)
        {
            Init();
        }
        return _GetParam(key);
    }

    /// <summary>
    /// 获取所有对应的assetbundle（去重）
    /// </summary>
    /// <param name="images"></param>
    /// <returns></returns>
    public List<string> GetImagesPackageNames(string[] images)
    {
        // First-seen order is kept and duplicates are dropped. Example: sprites a and b in bundle
        // cards plus an unlisted c give ["cards", ""].
        List<string> packageList = new List<string>();       
        for (int i = 0; i < images.Length; i++)
        {
            string packageName = GetParam(images[i]);
            if (!packageList.Contains(packageName))
            {
                packageList.Add(packageName);
            }
        }
        return packageList;
    }
}
