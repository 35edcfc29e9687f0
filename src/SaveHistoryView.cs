/*
 * Lists the local save and the downloaded cloud saves as selectable entries. Open shows a wait
 * view and starts the cloud download. SetData then closes that wait view, rebuilds the list with
 * the local entry first and the usable cloud saves in reverse order, and sizes the scroll content
 * to fit. Each entry that fails to parse is destroyed instead of being listed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SaveHistoryView : ViewBase<SaveHistoryView>
{
    Image background;

    Button CloseButton;
    Button LoadButton;

    Text TipSync;

    RectTransform contentTrans;

    SelectGroup SelectGroup;

    List<CloudSaveFile> canUseSave;

    /// <summary>
    /// With FoceSync false the close button is hidden, so the list can't be dismissed, and with it
    /// true the sync tip is hidden.
    /// </summary>
    public void Open(bool FoceSync)
    {
        Open(null);
        if (FoceSync == false)
        {
            CloseButton.gameObject.SetActive(false);
        }
        else
        {
            TipSync.gameObject.SetActive(false);
        }
    }

    public override void Open(UnityAction OnInit)
    {
        if (!isInit)
        {
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();

            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            TipSync = transform.Find("BodyPanel/TipSync").GetComponent<Text>();

            CloseButton.onClick.AddListener(Close);

            SelectGroup = gameObject.GetComponent<SelectGroup>();
            // Puts the local save in the list before any cloud data arrives. SetData later clears
            // it and adds it again.
            AnalysisLocalData();
        }

        base.Open(OnInit);

        ViewBase<WaitView>.Instance.Open(null);
        SingletonComponent<Utils_CloudSave>.Instance.DownloadAllCloudSave();
    }

    public void SetData(AllCloudSaveFile allCloudSaveFile)
    {
        ViewBase<WaitView>.Instance.Close();
        SelectGroup.InitComponent(1, 1, null, null);
        Utils_Transform.DeleteAllChild(contentTrans);

        canUseSave = new List<CloudSaveFile>();
        for (int i = 0; i < allCloudSaveFile.allSaveFile.Length; i++)
        {
            CloudSaveFile _save = allCloudSaveFile.allSaveFile[i];
            // Only saves that pass CheckSave are kept, and their indices below refer to positions
            // in canUseSave.
            if (Utils_GameSave.CheckSave(_save.data))
            {
                canUseSave.Add(_save);
            }
        }

        AnalysisLocalData();

        int NotNullSaveCount = canUseSave.Count;

        // Iterates from the last usable save down to the first, so the newest position in the list
        // appears right after the local entry.
        for (int i = NotNullSaveCount; i > 0; i--)
        {
            AnalysisCloudData(i - 1, canUseSave[i - 1].data);
        }

        // Width allows 290 units per entry, counting the local one as +1, minus 1700, clamped to
        // 0..9999; e.g. 3 saves give 290*4-1700 = -540, clamped to 0, and 8 saves give 910.
        contentTrans.sizeDelta = new Vector2(Mathf.Clamp(290 * (NotNullSaveCount + 1) - 1700, 0, 9999), 600);
    }

    void AnalysisLocalData()
    {
        GameObject _saveItem = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/SaveHistoryItem", Vector3.zero, Vector3.one, contentTrans);
        SaveHistoryItem saveHistoryItem = _saveItem.AddComponent<SaveHistoryItem>();
        try
        {
            Save _save = Singleton<Utils_GameSave>.Instance.LoadGame();
            // Index -1 marks the local save, while cloud entries use their position in canUseSave.
            saveHistoryItem.AnalysisCloudData(-1, _save);
            _saveItem.GetComponent<SelectComponent>().canDoubleClick = true;

            SelectGroup.AddElement(_saveItem.GetComponent<SelectComponent>());
        }
        catch
        {
            Destroy(_saveItem);
        }
    }

    void AnalysisCloudData(int index, string saveData)
    {
        GameObject _saveItem = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/SaveHistoryItem", Vector3.zero, Vector3.one, contentTrans);
        SaveHistoryItem saveHistoryItem = _saveItem.AddComponent<SaveHistoryItem>();
        try
        {
            Save _save = Utils_GameSave.ConvertStringToSave(saveData);
            saveHistoryItem.AnalysisCloudData(index, _save);
            _saveItem.GetComponent<SelectComponent>().canDoubleClick = true;

            SelectGroup.AddElement(_saveItem.GetComponent<SelectComponent>());
        }
        catch
        {
            Destroy(_saveItem);
        }
    }

    public override void Doback()
    {
        base.Doback();
    }
}
