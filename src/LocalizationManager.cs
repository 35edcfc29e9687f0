/*
 * Loads a tab-separated key/text table for one language and serves lookups by key, returning the
 * key itself when no text exists. The language comes from PlayerPrefs, or from the device language
 * when the stored value is 0, and the resolved id is written back for the next launch.
 * LocalizationListener components register here: AddListener pushes the current text at once, and
 * SetLanguage pushes new text to each listener whose key is in the new table. The static GetParam
 * and AddListener load a language on first use while isInit is unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocalizationManager : SingletonComponent<LocalizationManager>
{
    /// <summary>
    /// 语言数量
    /// </summary>
    public const int LanguageCount = 9;
    /// <summary>
    /// 语言表
    /// </summary>
    private Dictionary<string, string> Table;
    /// <summary>
    /// 最终语言ID
    /// </summary>
    public static int lastLanguageID = -1;
    /// <summary>
    /// 监听器
    /// </summary>
    public List<LocalizationListener> localizationListeners = new List<LocalizationListener>();
    public LocalizationManager()
    {

    }

    void Awake()
    {
        lastLanguageID = -1;
        // Resetting lastLanguageID first keeps SetLanguage from treating the stored id as already
        // loaded.
        int languageID = PlayerPrefs.GetInt("langeuageID", 0);
        SetLanguage(languageID);
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    /// <param name="languageID">0.自动匹配语言      1.中文      2.英文      3.德语      4.俄语      5.西班牙语      6.韩语      7.法语      8.日语      9.繁体中文</param>
    public int SetLanguage(int languageID)
    {
        // Requesting the language already loaded returns without reloading or notifying listeners.
        if (languageID == lastLanguageID)
        {
            return lastLanguageID;
        }

        // Id 0 means follow the device language; an unmatched device language leaves it at 0,
        // which the switch below loads as English.
        if (languageID == 0)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese: { languageID = 1; } break;
                case SystemLanguage.ChineseSimplified: { languageID = 1; } break;
                case SystemLanguage.ChineseTraditional: { languageID = 9; } break;
                case SystemLanguage.English: { languageID = 2; } break;
                case SystemLanguage.French: { languageID = 7; } break;
                case SystemLanguage.German: { languageID = 3; } break;
                case SystemLanguage.Japanese: { languageID = 8; } break;
                //===========================
                case SystemLanguage.Afrikaans: break;              //南非语
                case SystemLanguage.Arabic: break;                //阿拉伯语           
                case SystemLanguage.Basque: break;                //巴斯克语
                case SystemLanguage.Belarusian: break;            //白俄罗斯语
                case SystemLanguage.Bulgarian: break;             //保加利亚语
                case SystemLanguage.Catalan: break;               //加泰隆语
                case SystemLanguage.Czech: break;                 //捷克语
                case SystemLanguage.Danish: break;                //丹麦语
                case SystemLanguage.Dutch: break;                 //荷兰语
                case SystemLanguage.Estonian: break;              //爱沙尼亚语
                case SystemLanguage.Faroese: break;               //法罗群岛语
                case SystemLanguage.Finnish: break;               //芬兰语
                case SystemLanguage.Greek: break;                 //希腊语
               
                case SystemLanguage.Hebrew: break;                //希伯来语
                case SystemLanguage.Icelandic: break;             //冰岛语
                case SystemLanguage.Indonesian: break;            //印度尼西亚语
                case SystemLanguage.Italian: break;               //意大利语
                
                case SystemLanguage.Korean: languageID = 6; break;  //韩语
                case SystemLanguage.Latvian: break;               //拉脱维亚语
                case SystemLanguage.Lithuanian: break;            //立陶宛
                case SystemLanguage.Norwegian: break;             //挪威语
                case SystemLanguage.Polish: break;                //波兰语
                case SystemLanguage.Portuguese: break;            //葡萄牙
                case SystemLanguage.Romanian: break;              //罗马尼亚
                case SystemLanguage.Russian: languageID = 4; break;            //俄罗斯
                case SystemLanguage.SerboCroatian: break;         //塞尔维亚科罗地亚语
                case SystemLanguage.Slovak: break;                //斯洛伐克语
                case SystemLanguage.Slovenian: break;             //斯洛凡尼亚语
                case SystemLanguage.Spanish: languageID = 5; break;            //西班牙语
                case SystemLanguage.Swedish: break;               //瑞典语
                case SystemLanguage.Thai: break;                  //泰国
                case SystemLanguage.Turkish: break;               //土耳其语
                case SystemLanguage.Ukrainian: break;             //乌克兰
                case SystemLanguage.Vietnamese: break;            //越南
            }
        }
        // Ids above 9 are clamped to 9; negative ids fall to the default case below.
        if (languageID > 9)
        {
            languageID = 9;
        }

        // currLanguageID is the id of the file actually loaded. Example: device language Italian
        // keeps id 0, loads English and returns 2, but 0 is saved, so the next launch detects the
        // device language again; French resolves to 7, loads the French file and saves 7.
        int currLanguageID = 0;
        switch (languageID)
        {
            case 1: currLanguageID = 1;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_Chinese.txt")); break;
            case 2: currLanguageID = 2;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_English.txt")); break;
            case 3: currLanguageID = 3;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_German.txt")); break;
            case 4: currLanguageID = 4;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_Russian.txt")); break;
            case 5: currLanguageID = 5;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_Spanish.txt")); break;            
            case 6: currLanguageID = 6;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_Korean.txt")); break;
            case 7: currLanguageID = 7;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_French.txt")); break;
            case 8: currLanguageID = 8;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_Japanese.txt")); break;
            case 9: currLanguageID = 9;SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_ChineseTraditional.txt")); break;
            default: currLanguageID = 2; SingletonComponent<LocalizationManager>.Instance.InitDictionary(ReadLanguage("Localization/Localization_English.txt")); break;
        }

        // Only listeners with a nonblank key found in the new table are updated; the others keep
        // their previous text.
        for (int i = 0; i < localizationListeners.Count; i++)
        {
            if (localizationListeners[i].Key != null && localizationListeners[i].Key.Trim() != string.Empty)
            {
                if (Table.ContainsKey(localizationListeners[i].Key))
                {
                    localizationListeners[i].UpdateText(GetParam(localizationListeners[i].Key));
                }
            }
        }
        lastLanguageID = languageID;
        PlayerPrefs.SetInt("langeuageID", lastLanguageID);
        return currLanguageID;
    }


    /// <summary>
    /// Maps the loaded language id to a short code; only ids 1, 6 and 8 get their own code, and
    /// every other id, including -1 before any load, gives "EN".
    /// </summary>
    public static string GetCurrentLanguageCode()
    {
        string currCode = "EN";
        switch (lastLanguageID)
        {
            case 1:currCode = "CN";break;
            case 2:currCode = "EN"; break;
            case 3:currCode = "EN"; break;
            case 4:currCode = "EN"; break;
            case 5:currCode = "EN"; break;
            case 6:currCode = "KR"; break;
            case 7:currCode = "EN"; break;
            case 8:currCode = "JP"; break;
            case 9: currCode = "EN"; break;
            default:currCode =  "EN";break;

        }
        return currCode;
    }
    /// <summary>
    /// 根据配置初始化字典
    /// </summary>
    /// <param name="values"></param>
    private void InitDictionary(string[] values)
    {
        // Each call replaces the whole table. Lines are "key<TAB>text": a backslash followed by n
        // in the text becomes a real line break, columns past the second are ignored, and a line
        // without a tab throws inside the try and is logged with its index.
        Table = new Dictionary<string, string>();
        for (int i = 0; i < values.Length; i++)
        {
            string[] keys = values[i].Split('\t');
            try
            {
                keys[1] = keys[1].Replace("\\n", "\n");
                AddParam(keys[0], keys[1]);
            }
            catch (Exception e)
            {
                Debug.Log(e + "line:" + i + "-" + values[i]);
            }
        }
    }

    private void AddParam(string key, string value)
    {
        // Blank keys are ignored; for a duplicate key the first text is kept and an error is
        // logged.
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
        if (key != null && key.Trim()!= string.Empty && Table.ContainsKey(key))
        {
            return Table[key];
        }

        // A missing or blank key is returned unchanged, so an untranslated key shows as itself; a
        // null key returns null.
        return key;
    }

    /// <summary>
    /// 根据关键字获取内容
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetParam(string key)
    {
        if (!isInit)
        {
            // On first use before Awake, no language is loaded yet, so this picks the language
            // from the system setting.
            SingletonComponent<LocalizationManager>.Instance.SetLanguage(Math.Max(lastLanguageID, 0));
            isInit = true;
        }
        return SingletonComponent<LocalizationManager>.Instance._GetParam(key);
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    /// <param name="listener"></param>
    public bool AddListener(LocalizationListener listener)
    {
        if (!isInit)
        {
            // The same lazy load as GetParam, so a listener that registers before this component's
            // Awake still receives text.
            SingletonComponent<LocalizationManager>.Instance.SetLanguage(Math.Max(lastLanguageID, 0));
            isInit = true;
        }
        if (!localizationListeners.Contains(listener))
        {
            localizationListeners.Add(listener);
        }
        // Pushes the current text right away; the result is false whether or not the listener was
        // already registered.
        listener.UpdateText(GetParam(listener.Key));
        return false;
    }
    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="listener"></param>
    /// <returns></returns>
    public bool RemoveListener(LocalizationListener listener)
    {
        bool result = false;
        if (localizationListeners.Contains(listener))
        {
            result = localizationListeners.Remove(listener);
        }
        return result;
    }

    public static string[] ReadLanguage(string path)
    {
        string[] values = null;
        // GameManager.Instance.UseDecrypt chooses which Utils_File reader handles the path; both
        // return the file's lines.
        if (GameManager.Instance.UseDecrypt)
        {
            values = Utils_File.ReadStreamingAssetAllLinesDecrypeWhitByte(path);
        }
        else
        {
            values = Utils_File.ReadStreamingAssetAllLines(path);
        }

        return values;
    }
}
