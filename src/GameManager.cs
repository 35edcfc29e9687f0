/*
 * Runs game startup and the return to the home screen. Awake starts a splash coroutine that loads
 * the first asset bundles and shows a logo for the current language. The splash is padded so
 * LoadData starts about two seconds after the coroutine began. LoadData resets global state
 * through CleanData, applies the save and picks the current skin. It then resumes a saved
 * adventure, starts the tutorial or opens a home view. The restart and give-up coroutines share
 * the static IsLoadGame flag, so a call made while one is running does nothing, and static helpers
 * handle game tips, version checks and shop purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Scene singleton; the static helpers reach the live instance through
/// SingletonComponent&lt;GameManager&gt;.Instance, for example to start coroutines.
/// </summary>
public class GameManager : SingletonComponent<GameManager>
{
    #region Values


    public bool UseCloudSave;
    public bool UseTest;
    public bool UseDecrypt;

    /// <summary>
    /// Guard shared by IE_ReStartGame, IE_ReStartGameAndDoSomeThing and IE_GiveUpGame. It is set
    /// before their first yield and cleared at the end, so a second request made during the waits
    /// skips its whole body.
    /// </summary>
    public static bool IsLoadGame = false;

    /// <summary>
    /// Read only by UpdateScreenSize, so it must be assigned on the scene object before that method
    /// is called.
    /// </summary>
    public CameraScale CameraScale;
    public CanvasScale CanvasScale;

    /// <summary>
    /// Holds the splash background that CleanSplash destroys. It is reassigned when the logo splash
    /// replaces the studio background.
    /// </summary>
    private GameObject splashGO;
    #endregion

    #region Awake
    private void Awake()
    {
        // Keeps the player loop and coroutines running while the application is not focused.
        Application.runInBackground = true;
        PreLoad();
    }
    #endregion

    #region PreLoad
    private void PreLoad()
    {
        StartCoroutine(IE_StartSplash());
    }

    private IEnumerator IE_StartSplash()
    {
        SDKHelper.Instance.GET_BUILD();

        Global.StreamingAssetsPath = Application.streamingAssetsPath;

      

        // Times the localization lookup and the studio background load, so the wait below only
        // pads what remains of one second.
        var time = Utils_Time.GetCurrentTime();
        LocalizationManager.GetParam("a");
        splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Name("BackGround_Studio");
        float timeoff = (float)(Utils_Time.GetCurrentTime() - time).TotalMilliseconds;

        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("icons", true);
        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("cards0", true);

        // Example: if the loading above took 300 ms, the coroutine waits (1000 - 300) / 1000 = 0.7
        // s, so the studio screen stays up for about one second.
        if (timeoff < 1000)
        {
            float waitTime = (1000 - timeoff) / 1000;
            yield return new WaitForSeconds(waitTime);
        }

        // Read after the first wait and before the logo splash, from the size of the root canvas
        // RectTransform.
        Global.ScreenRealSize = Utils_Transform.GetCanvas().GetComponent<RectTransform>().sizeDelta;

        // Language CN gets its own logo; every other language uses the other logo with the
        // splash text hidden.
        if (LocalizationManager.lastLanguageID == (int)LanguageType.CN)
        {
             splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Splash("backgrounds_images", "Chapter1_Image", "logo_cn");
        }
        else
        {
            splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Splash("backgrounds_images", "Chapter1_Image", "logo_en");
            splashGO.transform.Find("Text").gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.1f);

        // Measured from the same start time as before, so it includes the first padding wait and
        // the 0.1 s yield.
        timeoff = (float)(Utils_Time.GetCurrentTime() - time).TotalMilliseconds;

        CardDictionary.GetParamAll();
        SDKHelper.Instance.InitSDK();

        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("element", false);
        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("hero", false);

        // Example: 1250 ms elapsed gives a 0.75 s wait, so LoadData starts about two seconds after
        // the coroutine began; past 2000 ms there is no wait.
        if (timeoff < 2000)
        {
            yield return new WaitForSeconds((2000 - timeoff)/1000);
        }

        LoadData();
    }
    #endregion

    #region LoadData
    /// <summary>
    /// Rebuilds all game state from the save and decides the first screen. It is called at the end
    /// of the splash and again by both restart coroutines.
    /// </summary>
    private void LoadData()
    {
        // Registers and dictionaries are reset first, so the saved values are applied onto clean
        // state rather than merged with the previous session.
        CleanData();

        Save save = Singleton<Utils_GameSave>.Instance.LoadGame();
        save.SetSaveDataToGame();

        // A value of 0 means no skin was stored; the fallback is element 1 of the full skin list.
        int SkinID = Global.SingleDatas.GetValue("LastSkin");

        if (SkinID == 0)
        {
            Global.CurrentSelectSkin = SkinDictionary.GetParamAll()[1];
        }
        else
        {
            var skin = SkinDictionary.GetParam(SkinID);
            // A stored skin is only accepted if both the skin and its hero still exist in the
            // dictionaries; otherwise skin 1001 is used.
            if (skin != null && HeroDictionary.GetParam(skin.HeroID) != null)
            {
                Global.CurrentSelectSkin = skin;
            }
            else
            {
                Global.CurrentSelectSkin = SkinDictionary.GetParam(1001);
            }
        }

        SingletonComponent<AchievementControl>.Instance.LoadAllAchievement();
        SingletonComponent<TrophyControl>.Instance.LoadAllTrophies();

        // A saved adventure is resumed only when the battle data has more than one entry and its
        // first entry is InAdventure with value 1.
        if (save.BattleDatas != null && save.BattleDatas.Count > 1 && save.BattleDatas[0].name == "InAdventure" && save.BattleDatas[0].value == 1)
        {
            // Restores the saved random state so the resumed run continues from the same random
            // values.
            Utils_Mathf.randomRet = save.RandomData;
            Utils_Mathf.randomRewardRet = save.RandomRewardData;

            var BattleDatas = new DataRegister();

            // The battle entries are copied into a fresh register that is handed to LoadAdventure;
            // the adventure entries go into the global register.
            foreach (var data in save.BattleDatas)
            {
                BattleDatas.SetData(data.name, data.value);
            }

            foreach (var data in save.AdventureDatas)
            {
                Global.AdventureData.SetData(data.name, data.value);
            }

            Global.FightData = new DataRegister();

            Global.InAdventure = true;

            Global.Mode = BattleDatas.GetValue("Mode");
            Global.World = BattleDatas.GetValue("World");

            SingletonComponent<AdventureControl>.Instance.LoadAdventure(BattleDatas);

            // Returning here skips the version gift and the tutorial check, so a resumed adventure
            // never opens a home view.
            CleanSplash();
            return;
        }

        // A save written by a different version grants every free shop item once on this load.
        if (save.SaveVersion != Global.version)
        {
            GetFreeItem();
        }

        // When the tutorial is finished, the splash is left to BackToModeView, which removes it
        // one second later. Otherwise it is removed at once.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 1)
        {
            BackToModeView();
        }
        else
        {
            CleanSplash();

            // HasSave is read from PlayerPrefs, not from the save file, so a device that has saved
            // before skips the tutorial even if its flag is unfinished.
            if (PlayerPrefs.GetInt("HasSave") == 1)
            {
                BackToModeView();
                Debug.Log("BackToModeView");
            }
            else
            {
                StartTutorial();

                Debug.Log("Tutorial_AllFinish");
            }
        }
    }

    /// <summary>
    /// Puts mode, world, the global registers and the config dictionaries back to their initial
    /// state; the achievement unlock counter is set back to 0.
    /// </summary>
    public void CleanData()
    {
        AdventureData.ResetAllData();

        Global.FoundCount = 0;

        Global.Mode = (int)Mode.Adventure;
        Global.World = 1;

        Global.AdventureData.ClearAll();
        Global.FightData.ClearAll();
        Global.SingleDatas.ClearAll();
        Global.UnlockDatas.ClearAll();

        EventConfigDictionary.Instance.InitDictionary();
        EventOptionConfigDictionary.Instance.InitDictionary();
        RelicsDictionary.Instance.InitDictionary();
        CardDictionary.Instance.InitDictionary();
        CardsFallDictionary.Instance.InitDictionary();
        AchievementDictionary.Instance.InitDictionary();

        SingletonComponent<AchievementControl>.Instance.UnlockCount = 0;
        EnemyTeamDictionary.Instance.InitDictionary();
    }

    #endregion
    #region BackToModeView
    /// <summary>
    /// Opens the home view last used, read from PlayerPrefs LastMode with 1 as the default. The
    /// shop and hero prefabs are fetched, and the asynchronous assets listed in load reference 0
    /// are queued before the view opens.
    /// </summary>
    public void BackToModeView()
    {
        int Mode = PlayerPrefs.GetInt("LastMode", 1);

        var view = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/View/MainShopView");
        var item = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/View/MainShopItem");
        var anItem = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/View/HeroSelectView");

        var loadRes = LoadReferenceDictionary.GetParam(0);

        for (int i = 0; i < loadRes.AsyncLoad.Length; i++)
        {
            SingletonComponent<AssetbundleLoader>.Instance.LoadAsset(loadRes.AsyncLoad[i], true);
        }

        Global.AtHome = true;
        Global.InAdventure = false;
        switch (Mode)
        {
            // The default label shares case 1, so any unknown stored mode opens ModeView.
            default:
            case 1://ModeView
                ViewBase<ModeView>.Instance.Open();
                break;
            case 2://ArenaView
                ViewBase<ArenaMainView>.Instance.Open();
                break;
        }
        // The splash is destroyed one second later, covering the view while it opens.
        Invoke("CleanSplash", 1);
    }

    public void ModeViewOpen()
    {      
        ViewBase<ModeView>.Instance.Open();
    }
    #endregion

    public void CleanSplash()
    {
        if (splashGO != null)
            Destroy(splashGO);
    }
    #region StartGame
    /// <summary>
    /// Marks the player as away from home and in an adventure, and turns off raycastUI. It also
    /// counts a played game, closes the player state view and hands the skin and stage IDs to
    /// AdventureControl.
    /// </summary>
    public void StartAdventure(int mode, int world, int[] stages, int skinID)
    {
        Global.SingleDatas.AddData("PlayGames", 1);

        Global.Mode = mode;
        Global.World = world;

        Global.AtHome = false;

        Global.InAdventure = true;

        Global.raycastUI = false;

        ViewBase<PlayerStateView>.Instance.Close();
        SingletonComponent<AdventureControl>.Instance.CreateNewAdventrue(skinID, stages);
    }

    public void StartTutorial()
    {
        // Clears every child of the canvas before the tutorial flags are reset and the tutorial
        // run starts.
        Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());

        Global.SingleDatas.SetData("Tutorial_AllFinish", 0);
        Global.SingleDatas.SetData("Tutorial_Battle", 0);
        Global.SingleDatas.SetData("Tutorial_Boss", 0);
        Global.SingleDatas.SetData("Tutorial_EndTurn", 0);
        Global.SingleDatas.SetData("Tutorial_PlayCard", 0);
        Global.SingleDatas.SetData("Tutorial_Map", 0);
        Global.SingleDatas.SetData("Tutorial_Reward", 0);
        Global.SingleDatas.SetData("Tutorial_Shop", 0);
        Global.SingleDatas.SetData("Tutorial_Shop_Upgrade", 0);
        Global.SingleDatas.SetData("Tutorial_Tavern", 0);
        Global.SingleDatas.SetData("Tutorial_Tavern_Remove", 0);
        Global.SingleDatas.SetData("Tutorial_FirstEvent", 0);

        Global.Mode = (int)Mode.Adventure;
        Global.World = 1;

        // The tutorial is a one-stage adventure: mode 1, world 1, stage 1000, skin 1000.
        StartAdventure(1, 1, new int[1] { 1000 }, 1000);
    }
    #endregion
    #region RestartGame
    public void ReStartGame()
    {
        StartCoroutine(IE_ReStartGame());
    }

    private IEnumerator IE_ReStartGame()
    {
        if (!IsLoadGame)
        {
            IsLoadGame = true;

            Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());

            // The loading view covers the 0.3 s of waits after the canvas is cleared; LoadData
            // then rebuilds the state and picks the screen.
            ViewBase<LoadingView>.Instance.LoadingHome();
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.2f);
            ViewBase<LoadingView>.Instance.Close();

            LoadData();

            IsLoadGame = false;
        }
    }

    public void ReStartGameAndDoSomeThing(UnityAction unityAction)
    {
        StartCoroutine(IE_ReStartGameAndDoSomeThing(unityAction));
    }

    private IEnumerator IE_ReStartGameAndDoSomeThing(UnityAction unityAction)
    {
        if (!IsLoadGame)
        {
            IsLoadGame = true;

            Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());


            ViewBase<LoadingView>.Instance.LoadingHome();
            yield return new WaitForSeconds(0.2f);
            // The action runs while the loading view is shown and before LoadData. Any global
            // register values it changes are cleared by CleanData before the save is applied
            // again.
            if (unityAction != null)
            {
                unityAction.Invoke();
            }
            yield return new WaitForSeconds(0.2f);
            ViewBase<LoadingView>.Instance.Close();

            LoadData();

            IsLoadGame = false;
        }
    }

    public void GiveUpGame()
    {
        StartCoroutine(IE_GiveUpGame());
    }

    private IEnumerator IE_GiveUpGame()
    {
        if (!IsLoadGame)
        {
            // The background color comes from the current world's config, so Global.World must
            // still hold a valid world here.
            SingletonComponent<BackgroundManager>.Instance.LoadSingleColorBackGround(WorldConfigDictionary.GetParam(Global.World).mainColor);
            IsLoadGame = true;

            Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());

            // In battle, the battle coroutines are stopped and the hero and enemy views destroyed
            // before the adventure ends. Exceptions from this cleanup, such as an empty hero view
            // list, are swallowed.
            if (Global.Inbattle)
            {
                SingletonComponent<BattleControl>.Instance.StopAllCoroutines();

                try
                {
                    Destroy(SingletonComponent<BattleControl>.Instance._battleHeroViews[0].gameObject);

                    foreach (var enemyView in SingletonComponent<BattleControl>.Instance._battleEnemyViews)
                    {
                        Destroy(enemyView.gameObject);
                    }
                }
                catch { }
            }

            yield return new WaitForSeconds(0.2f);

            // Ends the adventure with win state 0 and no follow-up action.
            SingletonComponent<AdventureControl>.Instance.EndGame(0, null);

            IsLoadGame = false;
        }
    }
    #endregion

    #region OtherMethod


    /// <summary>
    /// Picks a random tip for the current world, preferring tips not yet shown, and records the
    /// pick in the unlock data as GameTip_&lt;ID&gt; = 1.
    /// </summary>
    public static string GetOneGameTip()
    {
        string body = null;

        List<GameTipConfig> canUseTip = new List<GameTipConfig>();

        var tipConfigs= GameTipConfigDictionary.GetParamAll();

        for (int i = 0; i < tipConfigs.Length; i++)
        {
            for (int j = 0; j < tipConfigs[i].World.Length; j++)
            {
                if (tipConfigs[i].World[j] == Global.World)
                {
                    if (tipConfigs[i].IsUsed == 0)
                    {
                        canUseTip.Add(tipConfigs[i]);
                    }
                }
            }
        }

        // When every tip for the world has been shown, all of them are marked unused again, in
        // both the config and the unlock data, and all become candidates. Example: three tips, all
        // shown, means all three are reset and one is picked.
        if (canUseTip.Count == 0)
        {
            for (int i = 0; i < tipConfigs.Length; i++)
            {
                for (int j = 0; j < tipConfigs[i].World.Length; j++)
                {
                    if (tipConfigs[i].World[j] == Global.World)
                    {
                        tipConfigs[i].IsUsed = 0;
                        Global.UpdateUnlockData("GameTip_" + tipConfigs[i].ID, 0);
                        canUseTip.Add(tipConfigs[i]);
                    }
                }
            }
        }

        var currentTip = canUseTip[Utils_Mathf.Range(0, canUseTip.Count)];

        Global.UpdateUnlockData("GameTip_" + currentTip.ID, 1);

        body = currentTip.Tipbody;

        return body;
    }

    public static void CheckVersion()
    {
        // No comparison is made when the online version is null, empty, "1.0" or "0".
        if (Global.OnlineVersion != null && Global.OnlineVersion != string.Empty&& Global.OnlineVersion != "1.0" && Global.OnlineVersion != "0")
        {
            try
            {
                // Dots and a leading V or v are stripped and the digits are compared as numbers.
                // Example: online "V1.2.3" becomes 123, local "1.2.0" becomes 120, so 123 > 120
                // marks a new version.
                string onlineV = Global.OnlineVersion.Replace(".", string.Empty);
                onlineV=onlineV.Replace("V",string.Empty);
                onlineV = onlineV.Replace("v", string.Empty);
                float onlineVersion = float.Parse(onlineV);
                float localVersion = float.Parse(Global.version.Replace(".", string.Empty));
                Debug.Log("VersinInfo:" + onlineVersion + "--" + localVersion);
                if (onlineVersion > localVersion)
                {
                    Debug.Log("版本有更新");

                    Global.SingleDatas.SetData("HasNewVersion", 1);
                    Global.UnlockDatas.SetData("RemoveNews_5", 0);//去除旧版新闻

                    // The important-news message is shown once per online version, tracked by the
                    // key NewVersion_<number>.
                    if (Global.SingleDatas.GetValue("NewVersion_" + onlineVersion) == 0)
                    {
                        Global.SingleDatas.SetData("NewVersion_" + onlineVersion , 1);
                        MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_News_Important"));
                    }
                }
                else
                {
                    Global.SingleDatas.SetData("HasNewVersion", 0);
                }
            }
            catch
            {
                Debug.Log("版本检测出错");
            }
        }
    }

    /// <summary>
    /// Reports the purchase, then applies the item's effects with the hero data. When the effects
    /// finish, the caller's callback runs first, followed by achievement and trophy refreshes, a
    /// quick save and, if it exists, the player state refresh. CallBack may be null, because += on
    /// a null delegate simply starts a new one.
    /// </summary>
    public static void BuyItem(MainShopItemInfo mainShopItemInfo, UnityAction CallBack)
    {
        SDKHelper.Event_BuyItem(mainShopItemInfo.ID.ToString(), 1, mainShopItemInfo.Gold);

        CallBack += delegate
        {
            SingletonComponent<AchievementControl>.Instance.RefreshAllAchievement(true);
        };
        CallBack += delegate
        {
            SingletonComponent<TrophyControl>.Instance.RefreshAllTrophies(true);
        };
        CallBack += Singleton<Utils_GameSave>.Instance.QuickSave;
        if (ViewBase<PlayerStateView>.isInit)
        {
            CallBack += ViewBase<PlayerStateView>.Instance.Refresh;
        }

        SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(mainShopItemInfo.ItemEffect.baseActions, BattleHelper.GetHeroData(), null, CallBack));
        // The success tip is shown at once and does not wait for the effect coroutine to finish.
        ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 0, Vector2.zero, Vector2.zero, "UI_Text_BuySuccess", true);
    }

    /// <summary>
    /// Applies the effects of every shop item whose Gold and Money prices are both 0, with no hero
    /// data or callback. LoadData calls it when the save version differs.
    /// </summary>
    public static void GetFreeItem()
    {
        var allItem = MainShopItemInfoDictionary.GetParamList();

        foreach (var item in allItem)
        {
            if (item.Gold == 0 && item.Money == 0)
            {
                SingletonComponent<GameManager>.Instance.StartCoroutine(SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect(item.ItemEffect.baseActions, null, null, null));
            }
        }
    }

    /// <summary>
    /// Gold is subtracted unconditionally before the purchase, so the caller must check the balance
    /// first.
    /// </summary>
    public static void BuyItembyGold(MainShopItemInfo mainShopItemInfo, UnityAction CallBack)
    {
        Global.Gold -= mainShopItemInfo.Gold;

        BuyItem(mainShopItemInfo, CallBack);
    }

    public static void UpdateScreenSize()
    {
        SingletonComponent<GameManager>.Instance.CameraScale.ReSetCameraSize();
        SingletonComponent<GameManager>.Instance.CanvasScale.UpdateScreenInfo();
    }

    #endregion
}
