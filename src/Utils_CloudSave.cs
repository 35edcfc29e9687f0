/*
 * Tracks whether cloud saving can run through three state codes: a persisted on/off switch,
 * platform login (init) and save sync. It drives the Android cloud calls and takes their results
 * back as strings through the *Back methods. InitCloudSave waits two seconds and logs in, and
 * CloudInitBack on "success" chains into DownloadCloudSave. CloudDownloadBack then compares the
 * cloud save with the local one and sets SyncState. UploadCloudSave only sends data once SyncState
 * is SyncOn. CheckCloudWorkState folds the three codes into the one code that every entry point
 * switches on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

/// <summary>
/// JsonUtility cannot parse a top-level JSON array, so the list of cloud saves is read into this
/// wrapper; the JSON key must match the field name allSaveFile.
/// </summary>
[System.Serializable]
public class AllCloudSaveFile
{
    public CloudSaveFile[] allSaveFile;
}
[System.Serializable]
public class CloudSaveFile
{
    /// <summary>
    /// Each field is filled by name from one entry of the cloud save list.
    /// </summary>
    public string name;
    public string device;
    public string date;
    public string data;
}
public class Utils_CloudSave : SingletonComponent<Utils_CloudSave>
{
    /// <summary>
    /// Codes are grouped by thousands (1000s switch, 2000s init, 3000s sync), and
    /// DownloadAllCloudSave relies on that order: "&gt; SyncOff" matches only SyncOn (3001) and
    /// SyncFail (3002).
    /// </summary>
    public const int SwitchOff = 1000;
    public const int SwitchOn = 1001;
    public const int InitOff = 2000;
    public const int InitOn = 2001;
    public const int InitFail = 2002;
    public const int SyncOff = 3000;
    public const int SyncOn = 3001;
    public const int SyncFail = 3002;

    /// <summary>
    /// Cached code for the persisted switch; CheckCloudWorkState returns it only when the switch
    /// reads as off.
    /// </summary>
    int cloudSwitch = SwitchOff; //總開關
    public int InitState = InitOff;//初始化狀態
    public int SyncState = SyncOff;//同步狀態



    public bool CloudSwitch//使用雲端狀態
    {
        get
        {
            // The setter stores 1 for on and 2 for off, and a missing key reads as 1 here, so
            // cloud saving counts as on until it is explicitly turned off.
            int first = PlayerPrefs.GetInt("CloudSwitch",1);


            if (first == 1)
            {
                cloudSwitch = SwitchOn;
                return true;
            }
            else
            {
                // Reading the switch as off also resets both init and sync to their Off codes, so
                // turning it back on later starts again from login.
                cloudSwitch = SwitchOff;

                InitState = InitOff;
                SyncState = SyncOff;
                return false;
            }
        }
        set
        {
            // Off is stored as 2 rather than 0 so CheckFirstUseCloud can tell an explicit off
            // apart from a key that was never written, which reads as 0.
            PlayerPrefs.SetInt("CloudSwitch", value ? 1 : 2);

            if (value)
            {
                cloudSwitch = SwitchOn;
            }
            else
            {
                cloudSwitch = SwitchOff;


            }
        }
    }

    /// <summary>
    /// With the switch off this returns SwitchOff; with it on, it returns InitState until login has
    /// succeeded, then SyncState. Example: switch on, InitOn, SyncFail gives 3002. Each call
    /// rereads PlayerPrefs through CloudSwitch.
    /// </summary>
    public int CheckCloudWorkState()//检查雲端狀態
    {
        int temp = 0;

        if (CloudSwitch)
        {
            if (InitState == InitOn)
            {
                temp = SyncState;
            }
            else
            {
                temp = InitState;
            }
        }
        else
        {
            temp = cloudSwitch;
        }

        return temp;
    }

    /// <summary>
    /// The Fail codes stop InitCloudSave from retrying, and they remain until the switch getter
    /// reads off and resets them.
    /// </summary>
    public void TemporaryCloseCloud()
    {
        InitState = InitFail;
        SyncState = SyncFail;
    }

    /// <summary>
    /// GetInt without a default returns 0 only for a never-written key. On first use the player
    /// confirms a prompt, which turns the switch on before downloading.
    /// </summary>
    public void CheckFirstUseCloud()
    {
        int first = PlayerPrefs.GetInt("CloudSwitch");

        if (PlayerPrefs.GetInt("CloudSwitch") == 0)
        {
            ViewBase<WaitView>.Instance.Open(100);
            MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_AutoOpenCloudSaveForYou"), 0, () =>
            {
                CloudSwitch = true;
                DownloadCloudSave();
            });
        }
        else
        {
            DownloadCloudSave();
        }
    }

    /// <summary>
    /// Runs only when the game allows cloud saving, the player is at home, login has not failed,
    /// and the combined code is InitOff (switch on, not logged in). The login result arrives in
    /// CloudInitBack.
    /// </summary>
    public void InitCloudSave()//初始化雲端
    {
        if (!SingletonComponent<GameManager>.Instance.UseCloudSave || !Global.AtHome || InitState == InitFail)
            return;

        //雲端功能總開闢為啟用，並且在家的情況
        if (CheckCloudWorkState() == InitOff)
        {
            ViewBase<WaitView>.Instance.Open(10);
            StartCoroutine(IE_InitCloudSave());
        }
    }

    IEnumerator IE_InitCloudSave()
    {
        ViewBase<WaitView>.Instance.Open(20);
        // The login call starts two seconds after the wait view opens.
        yield return new WaitForSeconds(2);
        AndroidSdkHelper.CloudLogin("save1.sav");
    }

    /// <summary>
    /// Downloads only after login, when sync is off or failed. Otherwise InitOff starts the login,
    /// whose success leads back here, and InitFail stores the switch as on while InitState stays
    /// InitFail. The result arrives in CloudDownloadBack.
    /// </summary>
    public void DownloadCloudSave()//下載雲端
    {
        if (CheckCloudWorkState() == SyncOff || CheckCloudWorkState() == SyncFail)
        {
            AndroidSdkHelper.CloudDownload();
        }
        else
        {
            switch (CheckCloudWorkState())
            {
                case SwitchOff:
                    break;
                case SyncOn:
                    break;
                case InitOff:
                    InitCloudSave();
                    break;

                case InitFail:
                    CloudSwitch = true;
                    break;
            }
        }





    }

    /// <summary>
    /// Example: SyncOn (3001) or SyncFail (3002) request all saves, while SwitchOff (1000) or any
    /// 2000 code does nothing. The result arrives in AllCloudDownloadBack.
    /// </summary>
    public void DownloadAllCloudSave()//下載雲端所有存檔
    {
        if (CheckCloudWorkState() > SyncOff)
        {
            AndroidSdkHelper.AllCloudDownload();
        }
    }

    public void UploadCloudSave()//上傳雲端
    {
        if (CheckCloudWorkState() == SyncOn)
        {
            // The current game data is serialized to JSON, DES-encrypted to Base64 and sent under
            // its save date. The upload result arrives in CloudUploadBack.
            Save sv = new Save();
            sv.SetGameDataToSave();
            string str = JsonUtility.ToJson(sv);
            string CloudData = Utils_Decrypt.Encrypt(str, Utils_Decrypt.GetKeyInString(string.Empty));
            // A fixed marker is appended after the Base64 text of the encrypted save.
            CloudData += "DrareFen";
            string name = sv.SaveDate.ToString();

            AndroidSdkHelper.CloudUpload(name,CloudData);

        }
        else
        {
            switch (CheckCloudWorkState())
            {
                case SwitchOff:
                    break;
                case SyncOff:
                    // When not yet synced, a download is attempted first, but only once ModeView
                    // exists.
                    if (ViewBase<ModeView>.isInit)
                    {
                        DownloadCloudSave();
                    }
                    break;
                case InitOff:
                    InitCloudSave();
                    break;
                case InitFail:
                    CloudSwitch = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Login results are ignored while in an adventure. "Fail7" and "Fail" are handled the same
    /// way: close the wait view, mark init and sync failed so InitCloudSave stops retrying, and
    /// offer a help button that opens a FAQ page. Any other string changes nothing.
    /// </summary>
    public void CloudInitBack(string str)
    {
        if (Global.InAdventure)
            return;

        switch (str)
        {
            case "success":
                InitState = InitOn;
                ViewBase<PlayerStateView>.Instance.Syncing();
                ViewBase<WaitView>.Instance.Open(20);
                DownloadCloudSave();
                break;
            case "Fail7":
                ViewBase<WaitView>.TryClose();

                TemporaryCloseCloud();
                ViewBase<MessageView_ConfirmCancelClose>.Instance.Open(LocalizationManager.GetParam("UI_Text_TemporaryClosureOfInitFail"), "UI_Text_Confirm", "UI_Text_Help",
                    () =>
                    {
                        ViewBase<MessageView_ConfirmCancelClose>.Instance.Close();
                    },
                    () =>
                    {
                        Utils_NetWork.JunpToURL("https://drarefen.com/faq/en");
                    }, null);
                break;
            case "Fail":
                ViewBase<WaitView>.TryClose();
                TemporaryCloseCloud();
                ViewBase<MessageView_ConfirmCancelClose>.Instance.Open(LocalizationManager.GetParam("UI_Text_TemporaryClosureOfInitFail"), "UI_Text_Confirm", "UI_Text_Help",
                    () =>
                    {
                        ViewBase<MessageView_ConfirmCancelClose>.Instance.Close();
                    },
                    () =>
                    {
                        Utils_NetWork.JunpToURL("https://drarefen.com/faq/en");
                    }, null);
                break;
        }
    }



    public void CloudDownloadBack(string str)//下載回傳
    {

        if (Global.InAdventure)
            return;
        // The first "2" ever received sets a persisted flag and retries the download three seconds
        // later; every later "2" just marks the sync done.
        if (str == "2")//遊戲準備中
        {
            int towUse = PlayerPrefs.GetInt("FirstUseCloud", 0);
            if (towUse == 0)
            {
                PlayerPrefs.SetInt("FirstUseCloud", 1);
                StartCoroutine(Utils_Coroutine.WaitTime(3, DownloadCloudSave));
                // Returning here skips the status and wait-view updates below, which the retried
                // download's callback performs.
                return;
            }
            else
            {
                SyncState = SyncOn;
            }
        }
        else if (str == "Fail")//喚醒遊戲失敗
        {

        }
        else
        {

            // Any other reply is treated as save data. An unreadable save still counts as synced,
            // so uploads can resume and will overwrite it.
            if (Utils_GameSave.CheckSave(str))
            {
                try
                {
                    Save savetest = Utils_GameSave.ConvertStringToSave(str);//從字串轉到Save
                    Save localSave = new Save();
                    localSave.SetGameDataToSave();
                    bool savecompare = Save.ComparedSave(localSave, savetest);
                    if (savecompare)//如果是完全相同
                    {
                        SyncState = SyncOn;
                    }
                    else
                    {
                        //可能存檔不一樣
                        //看存檔新舊
                        if (float.Parse(savetest.SaveVersion, CultureInfo.InvariantCulture) > float.Parse(localSave.SaveVersion, CultureInfo.InvariantCulture))
                        {
                            // Versions are compared as invariant-culture floats, so "1.2" counts
                            // as newer than "1.10" (1.1). A newer cloud version fails the sync and
                            // turns the switch off.
                            MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_CloudVersionHigherThanLocal"), 0, null);
                            SyncState = SyncFail;
                            // Setting false stores 2, so cloud saving stays off after restart
                            // until it is turned back on.
                            CloudSwitch = false;
                        }
                        else
                        {

                            ShowMessageToSelectOneSave(localSave, savetest);
                            //因為可能是網路慢的關係，遊戲先關閉了自動，然後同步結果才出現
                            SyncState = SyncOn;
                        }
                    }
                }
                catch
                {
                    // Any exception while parsing or comparing saves also counts as synced.
                    SyncState = SyncOn;
                }
            }
            else
            {
                MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_CloudSaveisBroken"), 0, null);
                SyncState = SyncOn;
            }


        }

        // "Fail" leaves SyncState unchanged, so the view shows whatever state it already had.
        if (SyncState == SyncOn)
        {
            if (ViewBase<PlayerStateView>.isInit)
            {
                ViewBase<PlayerStateView>.Instance.SyncSuccess();
            }
        }
        else
        {
            if (ViewBase<PlayerStateView>.isInit)
            {
                ViewBase<PlayerStateView>.Instance.SyncFailed();
            }
        }

        if (ViewBase<SetView>.isInit)
        {
            ViewBase<SetView>.Instance.RefreshCloudButton();
        }
        ViewBase<WaitView>.TryClose();

    }
    /// <summary>
    /// The reply is expected as JSON with an allSaveFile array, and it reaches the history view
    /// only if that view has been created.
    /// </summary>
    public void AllCloudDownloadBack(string str)//下載雲端上全部存檔回傳
    {
        if (Global.InAdventure)
            return;

        //把回應存到陣列裡
        AllCloudSaveFile allsavefile = JsonUtility.FromJson<AllCloudSaveFile>(str);
        if (ViewBase<SaveHistoryView>.isInit)
        {
            ViewBase<SaveHistoryView>.Instance.SetData(allsavefile);            
        }
    }

    /// <summary>
    /// "1" means success and "0" failure; any other reply only closes the wait view. Unlike the
    /// other callbacks, this one also runs during an adventure.
    /// </summary>
    public void CloudUploadBack(string str)//上傳回傳
    {
        if (str == "1")
        {
            if (ViewBase<PlayerStateView>.isInit)
            {
                ViewBase<PlayerStateView>.Instance.UploadSuccess();
            }

        }
        else if (str == "0")
        {
            if (ViewBase<PlayerStateView>.isInit)
            {
                ViewBase<PlayerStateView>.Instance.UploadFailed();
            }
        }
        ViewBase<WaitView>.TryClose();
    }

    public void ShowMessageToSelectOneSave(Save local, Save cloud)
    {
        // The title is wrapped in rich-text colour and size tags, followed by the choose-save
        // prompt on a new line.
        ViewBase<MessageView_AskSyncSave>.Instance.Open("<color=#FAC470><size=50>" + LocalizationManager.GetParam("UI_Text_CloudSaveConflict") + "</size></color>\n" + LocalizationManager.GetParam("UI_Text_ChooseSave"), 0,
            null
            );

    }

    /// <summary>
    /// Writes the chosen save to save1.sav and restarts the game so the written data is loaded.
    /// </summary>
    public void UseCloud(Save save)//使用雲端存檔
    {
        SyncState = SyncOn;

        Utils_GameSave.Instance.SaveGame(save, "save1.sav");
        SingletonComponent<GameManager>.Instance.ReStartGame();
    }
    /// <summary>
    /// Keeps the data already in memory and only marks the sync done.
    /// </summary>
    public void UseLocal()//使用本地存檔
    {
        SyncState = SyncOn;

        if (ViewBase<SetView>.isInit)
        {
            ViewBase<SetView>.Instance.RefreshCloudButton();
        }
    }



}
