/*
 * Keeps process-wide game state in static members: mode, world and session flags, four
 * DataRegister stores, and properties that read and write named keys in SingleDatas.
 * UpdateUnlockData and UpdateBattleData store a keyed value, split the key into a prefix and an
 * ID, and apply the value to the matching config entry. The two PlayerPrefs helpers pair the
 * in-memory store with Unity's persistent prefs. The remaining members are constants for resource
 * paths, effect keys and separator characters.
 */
using System;
using UnityEngine;

public class Global
{
    public static bool Saving = false;
    public static int FoundCount = 0;
    public static bool AtHome = false;
    public static bool InAdventure = false;
    /// <summary>
    /// 是否在战斗
    /// </summary>
    public static bool Inbattle = false;
    /// <summary>
    /// 模式
    /// 1：卡牌2串击索
    /// 2：卡牌4串击索
    /// 3：积分
    /// 4：
    /// </summary>
    public static int Mode = 1;
    /// <summary>
    /// 世界
    /// 1：打野
    /// 2：小镇
    /// 3：城堡
    /// </summary>
    public static int World = 1;
    public const string ItemNotAvailableKey = "UI_Text_NoNetWork";

    /// <summary>
    /// 全局存储变量
    /// </summary>
    public static DataRegister SingleDatas = new DataRegister();
    /// <summary>
    /// 解锁系统
    /// </summary>
    public static DataRegister UnlockDatas = new DataRegister();
    /// <summary>
    /// 冒险数据
    /// </summary>
    public static DataRegister AdventureData = new DataRegister();
    /// <summary>
    /// 战斗数据，用于战斗中的数据统计
    /// </summary>
    public static DataRegister FightData = new DataRegister();

    /// <summary>
    /// 是否能点击到UI
    /// </summary>
    public static bool raycastUI = false;
    public static bool EasyModel = false;
    /// <summary>
    /// 点下一确定选择项之前，不能自动取消选择
    /// </summary>
    public static bool CannotAutoUnselect = false;
    /// <summary>
    /// Setting the skin also writes its ID under SkinID in SingleDatas, so the selection is kept in
    /// that store; the getter only returns the cached object.
    /// </summary>
    public static Skin CurrentSelectSkin
    {
        get { return currentselectSkin; }
        set
        {
            SingleDatas.SetData("SkinID", value.ID);
            currentselectSkin = value;
        }
    }
    private static Skin currentselectSkin;
    public static int PhoneID = 0;//手机信息序列，iphoneX系列是30+序号
    public static string UserInfo = string.Empty;//DeviceID
    public static string deviceInfo = string.Empty;//登录的设备型号
    public static float version_f = 1.25f;
    public const string Str_LocalVersion = "LocalVersion";
    public const string SaveFileName = "save1.sav";
    public const string BackupSaveFileName = "save2.sav";
    public static string version = "1.0";
    public static string OnlineVersion = "0";
    public static string LogIP = "https://logs.example/app_fake_all";
    public static string StreamingAssetsPath = Application.streamingAssetsPath;
    //CK与牌面有关，AK与行动点数有关
    public const int limitDeckNum = 2;
    /// <summary>
    /// Upper bound applied when Repute is stored.
    /// </summary>
    public const int NumMax = 9999;
    public static FringeConfig PhoneFringe;
    public static Vector2 Fringe;
    public static Vector2 ScreenRealSize;
    public static Vector2 ScreenSize;
    public static long CreateDate;
    public static string CreateMachine;

    public static int Gold
    {
        // Gold is stored as given, with no clamping, unlike Repute.
        get { return SingleDatas.GetValue("Gold"); }
        set
        {
            SingleDatas.SetData("Gold", value);
        }
    }

    public static int Repute
    {
        get
        {
            int repute = SingleDatas.GetValue("Repute");
            return repute;
        }
        set
        {
            // The stored value is held between 0 and NumMax: setting 12000 stores 9999 and setting
            // -5 stores 0. The getter returns the stored value unchanged.
            SingleDatas.SetData("Repute", Mathf.Clamp(value, 0, NumMax));
        }
    }

    public const int ExtraDamage = 3;
    public const int MaelStromActionPoint = 20;
    public const int ArenaMaxLevel = 100;
    /// <summary>
    /// Stores the value under the key first, then expects keys shaped Prefix_Number, such as
    /// FoundCard_12, which splits into FoundCard and 12. The found and unlock prefixes check that
    /// the ID exists in its dictionary. When it does not, the key just stored is removed again, so
    /// unknown IDs do not stay in UnlockDatas.
    /// </summary>
    public static void UpdateUnlockData(string key, int value)
    {
        UnlockDatas.SetData(key, value);
        string[] ss = key.Split('_');
        // A key with no underscore or with a non-numeric second part throws here and is ignored,
        // leaving the value stored but not applied.
        try
        {
            int intNum = int.Parse(ss[1]);
            // The prefix picks which dictionary entry receives the value.
            switch (ss[0])
            {
                case "FoundCard":
                    if (CardDictionary.GetParam(intNum) != null)
                    {
                        // Only IDs from 1 to 8999 add to FoundCount; higher IDs stay in
                        // UnlockDatas without counting.
                        if (intNum > 0 && intNum < 9000) {
                            FoundCount++;
                        }
                    }
                    else
                        UnlockDatas.GetValueThenRemove(key);
                    break;
                case "FoundRelics":
                    if (RelicsDictionary.GetParam(intNum) != null)
                    {
                        if (intNum > 0 && intNum < 9000) {
                            FoundCount++;
                        }
                    }
                    else
                        UnlockDatas.GetValueThenRemove(key);
                    break;
                case "UnlockRelics":
                    // UnlockState takes the stored value as is.
                    Relics r = RelicsDictionary.GetParam(intNum);
                    if (r != null)
                    {
                        RelicsDictionary.GetParam(intNum).UnlockState = value;
                    }
                    else
                        UnlockDatas.GetValueThenRemove(key);
                    break;
                case "UnlockCard":
                    if (CardDictionary.GetParam(intNum) != null)
                    {
                        // The ID is checked against CardDictionary, but the state is written on
                        // the CardsFallDictionary entry with the same ID.
                        if (intNum > 0 && intNum < 9000) {
                            CardsFallDictionary.GetParam(intNum).UnlockState = value;
                        }
                    }
                    else
                        UnlockDatas.GetValueThenRemove(key);
                    break;
                // These prefixes are kept in UnlockDatas with no further effect.
                case "UnlockHunt":
                    break;
                case "Shop":
                    break;
                case "Hero":
                    break;
                case "World":
                    break;
                case "GameTip":
                    // Marks the tip as used with the stored value.
                    GameTipConfigDictionary.GetParam(intNum).IsUsed = value;
                    break;
            }
        }
        catch (Exception e)
        { }
    }

    /// <summary>
    /// Writes into UnlockDatas like UpdateUnlockData, then applies the value by prefix without
    /// existence checks. Relics and Card set an unlock state, Event sets whether the event is
    /// enabled, and HideRelics is only stored.
    /// </summary>
    public static void UpdateBattleData(string key, int value)
    {
        UnlockDatas.SetData(key, value);
        string[] ss = key.Split('_');
        int intNum = int.Parse(ss[1]);
        try
        {
            switch (ss[0])
            {
                case "Relics":
                    RelicsDictionary.GetParam(intNum).UnlockState = value;
                    break;
                case "Card":
                    CardsFallDictionary.GetParam(intNum).UnlockState = value;
                    break;
                case "HideRelics":
                    break;
                case "Event":
                    EventConfigDictionary.GetParam(intNum).Enable = value;
                    break;
            }
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// 将指定值存入内存和本地
    /// </summary>
    public static void SetDataToSingleDatasAndPlayerPrefs(string name, int value)
    {
        // Writes memory and PlayerPrefs under the same name, so
        // GetValueFromSingleDatasAndPlayerPrefs finds the value in either store.
        SingleDatas.SetData(name, value);
        PlayerPrefs.SetInt(name, value);
    }

    /// <summary>
    /// Reads memory first. On a miss it falls back to PlayerPrefs with 0 as the default and caches
    /// the result, so later reads skip PlayerPrefs. TrophyControl pairs this with
    /// SetDataToSingleDatasAndPlayerPrefs for its all-trophies flag.
    /// </summary>
    public static int GetValueFromSingleDatasAndPlayerPrefs(string name)
    {
        int value = 0;
        if (SingleDatas.ContainsKey(name))
        {
            value = SingleDatas.GetValue(name);
        }
        else
        {
            value = PlayerPrefs.GetInt(name, 0);
            SingleDatas.SetData(name, value);
        }
        return value;
    }

    #region 读写设置

    public static int SoundVolume
    {
        get
        {
            // Stored under the key SoundsVolume, which differs from the property name; readers of
            // the store must use that spelling.
            return SingleDatas.GetValue("SoundsVolume");
        }
        set
        {
            SingleDatas.SetData("SoundsVolume", value);
        }
    }

    public static int BgmVolume
    {
        get
        {
            return SingleDatas.GetValue("BgmVolume");
        }
        set
        {
            SingleDatas.SetData("BgmVolume", value);
        }
    }
    #endregion

    #region 特殊词条所用字符
    /// <summary>
    /// Resource folder prefixes; the trailing slash lets a prefab name be appended directly.
    /// </summary>
    public const string ViewPath = "Prefab/View/";
    public const string ViewElementPath = "Prefab/ViewElement/";

    public const string World1Path = "Prefab/Map/World1";
    public const string World2Path = "Prefab/Map/World2";
    public const string World3Path = "Prefab/Map/World3";

    #endregion

    public const string MS_Promotion = "MS_Promotion";//角色进阶音效包

    /// <summary>
    /// 角色行为-无边框
    /// </summary>
    public const string AK_AloneBuff = "AK_AloneBuff";
    public const string AK_Buff = "AK_Buff";//@⑦
    public const string AK_TopBuff = "AK_TopBuff";//☥⑦
    public const string AK_BottomBuff = "AK_BottomBuff";//⑦☥
    public const string AK_Crit = "AK_Crit";//暴击
    public const string AK_CrackShot =  "AK_CrackShot";//击溃
    public const string AK_Miss = "AK_Miss";
    public const string AK_TrueDamage = "AK_TrueDamage";//真实伤害
    public const string AK_BuffNoNumber = "AK_BuffNoNumber";//不显示数字的效果特效

    /// <summary>
    /// 卡牌行为-有边框
    /// </summary>
    public const string CK_Crit = "CK_Crit";//暴击
    public const string CK_CrackShot = "CK_CrackShot";//击溃
    public const string CK_CannotUse = "CK_CannotUse";//无法使用行为
    public const string CK_Consume = "CK_Consume";//强制消耗行为
    public const string CK_Remove = "CK_Remove";//强制摧毁行为
    public const string CK_AUTOConsume = "CK_AUTOConsume";//消耗行为
    public const string CK_AUTORemove = "CK_AUTORemove";//摧毁行为
    public const string CK_CannotConsume = "CK_CannotConsume";//无法消耗行为
    public const string CK_CannotRemove = "CK_CannotRemove";//无法摧毁行为
    public const string CK_CannotAutoDrop = "CK_CannotAutoDrop";//无法自动弃置到行为
    public const string CK_FirstTurnInHand = "CK_FirstTurnInHand";//每战斗第一回合入手行为
    public const string CK_Wait = "CK_Wait";//等待行为
    public const string CK_Crit250 = "CK_Crit250";//2.5倍字体
    public const string CK_Crit300 = "CK_Crit300";//3.0倍字体
    public const string CK_Crit400 = "CK_Crit400";//4.0倍字体
    public const string CK_AmmoRandom = "CK_AmmoRandom";//随机改变牌面文字行为

    public const string CK_AttackRandomInBattle = "CK_AttackRandomInBattle";//每战斗初随机改变牌面攻击值
    public const string CK_AttackRandomWithOutBattle = "CK_AttackRandomWithOutBattle";//每回合随机改变牌面攻击值
    public const string CK_WorkTimeRandomInBattle = "CK_WorkTimeRandomInBattle";//每战斗初随机改变牌面行为段数
    public const string CK_WorkTimeRandomWithOutBattle = "CK_WorkTimeRandomWithOutBattle";//每回合随机改变牌面行为段数

    //字符
    public const char MulitHighActionSplitChar = '&';
    public const char BuildHighActionTreeSplitChar = '|';
    public const char HighActionBuildSplitChar = ',';
    public const char HighActionBaseValueSplitChar = '!';
    public const char AttributeValuesSplitChar = ':';
}
