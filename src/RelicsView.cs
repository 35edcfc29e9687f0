/*
 * Shows one relic in a UI slot. SetRelices records the relic as found during an adventure, looks
 * up the child image and name text, and fills them from the relic's sprite and name key;
 * OnSelected enlarges the slot by 10% while it is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

public class RelicsView : MonoBehaviour
{
    private Relics m_relics;

    private Image RelicsImage;
    private LocalizationListener RelicsNameText;

    private bool isSelect = false;
    public Relics Relics { get => m_relics; set => m_relics = value; }

    private void ViewInit()
    {
        RelicsImage = transform.Find("Image").GetComponent<Image>();
        RelicsNameText = transform.Find("RelicsNameText").GetComponent<LocalizationListener>();
    }

    public void SetRelices(Relics relics)
    {
        if (Global.InAdventure && Global.UnlockDatas.GetValue("FoundRelics_" + relics.ID) < 1)
        {
            Global.UnlockDatas.SetData("FoundRelics_" + relics.ID, 1);
        }
        // Child lookups run on each call, so SetRelices does not depend on Awake having run.
        ViewInit();
        this.Relics = relics;
        try
        {
            this.RelicsImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("relics", relics.Image);
            this.RelicsImage.rectTransform.sizeDelta = new Vector2(200, 200);
            RelicsNameText.Key = relics.name;
        }
        catch
        {
            // Any exception from loading the sprite or setting the name key stops here, leaving
            // the slot partly filled and logging only the relic ID.
            Debug.Log(relics.ID);
        }
    }

    public void OnSelected(bool state)
    {
        isSelect = state;
        if (state)
        {
            this.transform.localScale = Vector3.one * 1.10f;
        }
        else
        {
            this.transform.localScale = Vector3.one;
        }
    }
}
