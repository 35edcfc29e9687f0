/*
 * Shows one floating tooltip at a time in one of three layouts: a plain localized tip, a titled
 * tip, or a titled tip with an upgrade panel beneath it that can carry ammo and condition icons.
 * Awake caches the child widgets by path and loads the background sprites. Each ShowTip overload
 * opens or reactivates the view, switches panels, sizes the panel to its sprite, pulls it back on
 * screen and places the arrow. Every overload then arms the close state that Update reads, so with
 * auto close on the view hides 0.1 s after the next click or touch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The static isInit and Instance inherited from ViewBase&lt;TipView&gt; decide whether a show
/// reactivates the existing object or calls Open, and let the static hide helpers reach the live
/// view.
/// </summary>
public class TipView : ViewBase<TipView>
{
    // regular ui element tips
    RectTransform NoTittleTip;
    Image NoTittleImage;
    LocalizationListener NoTittleText;
    Image NoTittleArrow;

    RectTransform HaveTittleTip;
    Image HaveTittleImage;
    Text HaveTittleTitle;
    Text HaveTittle_Right;
	Text HaveTittleText;
    Image HaveTittleArrow;

    // there are two tips combined for upgrades
    RectTransform HaveTittleUpgradeTransform;
    Image HaveTittleUpgradeImage;
    Text HaveTittleUpgradeTitle;
    /// <summary>
    /// Body text of the upgrade panel, taken from HaveTittleTip_Upgrade/Image/Text.
    /// </summary>
    Text HaveTittle;

    /// <summary>
    /// When true, Update closes the tip on the next click or touch; each ShowTip call sets it from
    /// its last argument.
    /// </summary>
    bool autoClose;

    /// <summary>
    /// Background sprites; index i holds "TipBox_0" + (i + 1) from the "element_big" bundle, so
    /// imageIndex must be 0 to 3 or the lookup throws IndexOutOfRangeException.
    /// </summary>
    Sprite[] tipImages;

    /// <summary>
    /// Time.time of the last show, or of the click that armed closing; Update hides once more than
    /// 0.1 s has passed since the click.
    /// </summary>
    float closeCount = 0;
    /// <summary>
    /// Set by the first click after a show and cleared by every show and by Hide, so an armed close
    /// from an earlier tip cannot hide a newly shown one.
    /// </summary>
    bool canClose = false;

    /// <summary>
    /// While positive, each click is swallowed and decrements it instead of arming the close.
    /// </summary>
    int ignoreClick = 0;

    /// <summary>
    /// Resolves widgets by fixed child paths, so renaming a child in the prefab makes GetComponent
    /// run on a null Find result and throw here.
    /// </summary>
    void Awake()
    {
        NoTittleTip = transform.Find("NoTittleTip").GetComponent<RectTransform>();
        NoTittleImage = NoTittleTip.transform.Find("Image").GetComponent<Image>();
        NoTittleText = NoTittleTip.transform.Find("Image/Text").GetComponent<LocalizationListener>();
        NoTittleArrow = NoTittleTip.transform.Find("arrow").GetComponent<Image>();

        HaveTittleTip = transform.Find("HaveTittleTip").GetComponent<RectTransform>();
        HaveTittleImage = HaveTittleTip.transform.Find("Image").GetComponent<Image>();
        HaveTittleTitle = HaveTittleTip.transform.Find("Image/Text_Tittle").GetComponent<Text>();
        HaveTittleText = HaveTittleTip.transform.Find("Image/Text").GetComponent<Text>();
        HaveTittleArrow = HaveTittleTip.transform.Find("arrow").GetComponent<Image>();
        HaveTittle_Right = HaveTittleTip.transform.Find("Image/Text_Tittle_Right").GetComponent<Text>();

        HaveTittleUpgradeTransform = transform.Find("HaveTittleTip_Upgrade").GetComponent<RectTransform>();
        HaveTittleUpgradeImage = HaveTittleUpgradeTransform.transform.Find("Image").GetComponent<Image>();
        HaveTittleUpgradeTitle = HaveTittleUpgradeTransform.Find("Image/Text_Tittle").GetComponent<Text>();
        HaveTittle = HaveTittleUpgradeTransform.Find("Image/Text").GetComponent<Text>();

        // Four sprites are loaded; tipImages[2] is also the fixed background of the upgrade panel.
        tipImages = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            tipImages[i] = AssetbundleLoader.Instance.LoadSprite("element_big", "TipBox_0" + (i + 1));
        }
    }

    /// <summary>
    /// Shows a tip with no title and with auto close with mouse click
    /// </summary>
    /// <param name="TriggerPos">Trigger UI postion</param>
    /// <param name="imageIndex">sprite index</param>
    /// <param name="pos">Tip UI position</param>
    /// <param name="arrowPos">arrow UI position</param>
    /// <param name="str">text display</param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string str, bool autoClose = true)
    {
        // An initialised view is only reactivated and moved to last sibling so it draws above the
        // other UI under the same parent; otherwise Open is called.
        if (isInit)
        {
            gameObject.SetActive(true);
            this.transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }

        // Called before the tip is filled in.
        TutorialView.AutoClose();
        // Clears the right-hand title so text left by the four-argument titled overload does not
        // linger.
        HaveTittle_Right.text = string.Empty;
        HaveTittleTip.gameObject.SetActive(false);
        HaveTittleUpgradeTransform.gameObject.SetActive(false);
        NoTittleTip.gameObject.SetActive(true);
        // The panel's sizeDelta is copied from the image after SetNativeSize so the on-screen
        // check below measures the real sprite size.
        NoTittleImage.GetComponent<Image>().sprite = tipImages[imageIndex];
        NoTittleImage.SetNativeSize();
        NoTittleTip.sizeDelta = NoTittleImage.rectTransform.sizeDelta;
        // Placed at the requested spot first so CalUISafePos checks that spot.
        NoTittleTip.anchoredPosition = pos;
        // The string goes to the LocalizationListener as a key, not as display text.
        NoTittleText.Key = str;


        Vector2 modify = Vector2.zero;
        // A false result means the tip would cross the canvas edge with the (20, 50) margin;
        // modify is then the shift that brings it back, added to pos.
        if (!Utils_Transform.CalUISafePos(NoTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out modify))
        {
            pos += modify;
        }
        NoTittleTip.anchoredPosition = pos;

        // A zero arrowPos means no arrow.
        if (arrowPos == Vector2.zero)
        {
            NoTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            NoTittleArrow.gameObject.SetActive(true);
            // The arrow is a child of the tip, so subtracting the shift keeps it at the same
            // canvas spot; with modify (30, 0) and arrowPos (0, -80) it sits at (-30, -80)
            // locally.
            NoTittleArrow.transform.localPosition = arrowPos - modify;
            // An arrow above the tip's centre is turned 180 degrees so it points the other way.
            if (arrowPos.y > 0)
                NoTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            else
                NoTittleArrow.transform.localEulerAngles = Vector3.zero;
        }
        // Reset last so any close armed for a previous tip is cancelled.
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }

    /// <summary>
    /// Shows a tip with title and with auto close with mouse click
    /// </summary>
    /// <param name="TriggerPos">Trigger UI postion</param>
    /// <param name="imageIndex">sprite index</param>
    /// <param name="pos">Tip UI position</param>
    /// <param name="arrowPos">arrow UI position</param>
    /// <param name="titleText">title text display</param>
    /// <param name="str">text display</param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string titleText, string str, string upgradeTitleText, string upgradeStr, bool autoClose = true)
    {
        if (isInit)
        {
            gameObject.SetActive(true);
            this.transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }
        TutorialView.AutoClose();
        HaveTittleTip.gameObject.SetActive(true);
        NoTittleTip.gameObject.SetActive(false);
        // InfoIcons is hidden because only the unit overload fills it, and its icons would
        // otherwise remain from an earlier unit tip.
        Transform infoIcons = HaveTittleTip.transform.Find("Image/InfoIcons");
        infoIcons.gameObject.SetActive(false);

        HaveTittleImage.sprite = tipImages[imageIndex];
        HaveTittleImage.SetNativeSize();
        HaveTittleTip.sizeDelta = HaveTittleImage.rectTransform.sizeDelta;
        HaveTittleTip.anchoredPosition = pos;

        HaveTittleTitle.text = titleText;
        HaveTittle_Right.text = string.Empty;
        HaveTittleText.text = str;

        Vector2 modify = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(HaveTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out modify))
        {
            pos += modify;
        }
        HaveTittleTip.anchoredPosition = pos;

        if (arrowPos == Vector2.zero)
        {
            HaveTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            HaveTittleArrow.gameObject.SetActive(true);
            HaveTittleArrow.transform.localPosition = arrowPos - modify;
            if (arrowPos.y > 0)
                HaveTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            else
                HaveTittleArrow.transform.localEulerAngles = Vector3.zero;
        }

        // A null upgradeStr hides the upgrade panel; a non-null one, even if empty, shows it.
        if (upgradeStr != null)
        {
            HaveTittleUpgradeTitle.text = upgradeTitleText;
            HaveTittle.text = upgradeStr;
            HaveTittleUpgradeImage.sprite = tipImages[2];
            HaveTittleUpgradeImage.SetNativeSize();
            HaveTittleUpgradeTransform.gameObject.SetActive(true);
            // Here the upgrade panel goes to a fixed position that does not depend on pos: the
            // height of tipImages[2] plus 20 below the origin.
            HaveTittleUpgradeTransform.anchoredPosition = new Vector2(0, -tipImages[2].rect.height - 20);
        }
        else
        {
            HaveTittleUpgradeTransform.gameObject.SetActive(false);
        }
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }

    /// <summary>
    /// Same as the titled overload above, but also fills the right-hand title text.
    /// </summary>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string tltleRightText,  string titleText, string str, string upgradeTitleText, string upgradeStr, bool autoClose = true)
    {
        if (isInit)
        {
            gameObject.SetActive(true);
            this.transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }
        TutorialView.AutoClose();
        HaveTittleTip.gameObject.SetActive(true);
        NoTittleTip.gameObject.SetActive(false);
        Transform infoIcons = HaveTittleTip.transform.Find("Image/InfoIcons");
        infoIcons.gameObject.SetActive(false);

        HaveTittleImage.sprite = tipImages[imageIndex];
        HaveTittleImage.SetNativeSize();
        HaveTittleTip.sizeDelta = HaveTittleImage.rectTransform.sizeDelta;
        HaveTittleTip.anchoredPosition = pos;

        HaveTittleTitle.text = titleText;
        HaveTittle_Right.text = tltleRightText;
        HaveTittleText.text = str;

        Vector2 modify = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(HaveTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out modify))
        {
            pos += modify;
        }
        HaveTittleTip.anchoredPosition = pos;

        if (arrowPos == Vector2.zero)
        {
            HaveTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            HaveTittleArrow.gameObject.SetActive(true);
            HaveTittleArrow.transform.localPosition = arrowPos - modify;
            if (arrowPos.y > 0)
                HaveTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            else
                HaveTittleArrow.transform.localEulerAngles = Vector3.zero;
        }

        if (upgradeStr != null)
        {
            HaveTittleUpgradeTitle.text = upgradeTitleText;
            HaveTittle.text = upgradeStr;
            HaveTittleUpgradeImage.sprite = tipImages[2];
            HaveTittleUpgradeImage.SetNativeSize();
            HaveTittleUpgradeTransform.gameObject.SetActive(true);
            HaveTittleUpgradeTransform.anchoredPosition = new Vector2(0, -tipImages[2].rect.height - 20);
        }
        else
        {
            HaveTittleUpgradeTransform.gameObject.SetActive(false);
        }
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }


    /// <summary>
    /// Shows a unit info tip with title and with auto close with mouse click
    /// </summary>
    /// <param name="TriggerPos">Trigger UI postion</param>
    /// <param name="imageIndex">sprite index</param>
    /// <param name="pos">Tip UI position</param>
    /// <param name="arrowPos">arrow UI position</param>
    /// <param name="titleText">title text display</param>
    /// <param name="str">text display</param>
    public void ShowTip(Vector2 TriggerPos, int imageIndex, Vector2 pos, Vector2 arrowPos, string titleText, string str, int ammo, int[] highactioIDs, string upgradeTitleText, string upgradeStr, int upgradeAmmo, int[] upgradehighactioIDs, bool autoClose = true)
    {
        if (isInit)
        {
            gameObject.SetActive(true);
            this.transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }
        TutorialView.AutoClose();
        HaveTittleTip.gameObject.SetActive(true);
        NoTittleTip.gameObject.SetActive(false);

        // Clears the right-hand title, since this layout does not use it.
        HaveTittle_Right.text = string.Empty;

        HaveTittleImage.sprite = tipImages[imageIndex];
        HaveTittleImage.SetNativeSize();
        HaveTittleTip.sizeDelta = HaveTittleImage.rectTransform.sizeDelta;
        HaveTittleTip.anchoredPosition = pos;

        HaveTittleTitle.text = titleText;
        HaveTittleText.text = str;

        Vector2 modify = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(HaveTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(20, 50), out modify))
        {
            pos += modify;
        }
        HaveTittleTip.anchoredPosition = pos;

        if (arrowPos == Vector2.zero)
        {
            HaveTittleArrow.gameObject.SetActive(false);
        }
        else
        {
            HaveTittleArrow.gameObject.SetActive(true);
            HaveTittleArrow.transform.localPosition = arrowPos - modify;
            if (arrowPos.y > 0)
                HaveTittleArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            else
                HaveTittleArrow.transform.localEulerAngles = Vector3.zero;
        }

        // Button children of InfoIcons are taken as icons from an earlier call and destroyed; the
        // list is gathered before any new icon is added, so new icons are not affected.
        Transform infoIcons = HaveTittleTip.Find("Image/InfoIcons");
        infoIcons.gameObject.SetActive(true);
        Transform ammoObj = infoIcons.Find("ammoSlot");
        Button[] icons = infoIcons.GetComponentsInChildren<Button>();
        foreach (var icon in icons)
        {
            Destroy(icon.gameObject);
        }
        // An ammo of -1 or 0 hides the slot.
        if (ammo == -1 || ammo == 0)
        {
            ammoObj.gameObject.SetActive(false);
        }
        else
        {
            ammoObj.gameObject.SetActive(true);
            // 99 is shown as "X"; any other value is shown as its number.
            string ammoText = ammo == 99 ? "X" : ammo.ToString();
            ammoObj.transform.Find("Text").GetComponent<Text>().text = ammoText;
        }
        if (highactioIDs != null && highactioIDs.Length > 0)
        {
            foreach (var highActionId in highactioIDs)
            {
                // One condition icon per ID is created under InfoIcons, given the sprite named by
                // that ID's IconName from the "icons" bundle, and has its text hidden.
                var conditionIcon = SingletonComponent<PrefabManager>.Instance.GetConditionPrefab(Vector3.zero, Vector3.one, infoIcons);
                conditionIcon.transform.Find("Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("icons", HighActionDictionary.GetParam(highActionId).IconName);
                conditionIcon.transform.Find("Text").gameObject.SetActive(false);
            }
        }

        if (upgradeStr != null)
        {
            HaveTittleUpgradeTitle.text = upgradeTitleText;
            HaveTittle.text = upgradeStr;
            HaveTittleUpgradeImage.sprite = tipImages[2];
            HaveTittleUpgradeImage.SetNativeSize();
            HaveTittleUpgradeTransform.gameObject.SetActive(true);
            // Unlike the other titled overloads, the offset is added to the adjusted pos: with pos
            // (100, 50) and a sprite 200 high it lands at (100, -170).
            HaveTittleUpgradeTransform.anchoredPosition = pos + new Vector2(0, -tipImages[2].rect.height - 20);

            // The upgrade panel's icons are cleared and rebuilt in the same way as the main
            // panel's.
            Transform upginfoIcons = HaveTittleUpgradeTransform.Find("Image/InfoIcons");
            Transform upammoObj = upginfoIcons.Find("ammoSlot");

            Button[] upicons = upginfoIcons.GetComponentsInChildren<Button>();
            foreach (var icon in upicons)
            {
                Destroy(icon.gameObject);
            }
            // The upgrade slot is hidden when upgradeAmmo is -1, and 99 is shown as "X". It is
            // also hidden when both the base and upgrade ammo are 0.
            if (upgradeAmmo == -1 || (upgradeAmmo == 0 && ammo == 0))
            {
                upammoObj.gameObject.SetActive(false);
            }
            else
            {
                upammoObj.gameObject.SetActive(true);

                string ammoText = upgradeAmmo == 99 ? "X" : upgradeAmmo.ToString();
                upammoObj.transform.Find("Text").GetComponent<Text>().text = ammoText;
                if (upgradeAmmo != ammo)
                    upammoObj.transform.Find("Text").GetComponent<Text>().color = Utils_Color.Black_Text;
                else
                    upammoObj.transform.Find("Text").GetComponent<Text>().color = Utils_Color.Black_Text;
            }
            // Upgrade condition icons are built like the base ones, but under the upgrade panel's
            // InfoIcons.
            if (upgradehighactioIDs != null && upgradehighactioIDs.Length > 0)
            {
                foreach (var highActionId in upgradehighactioIDs)
                {
                    var conditionIcon = SingletonComponent<PrefabManager>.Instance.GetConditionPrefab(Vector3.zero, Vector3.one, upginfoIcons);
                    conditionIcon.transform.Find("Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("icons", HighActionDictionary.GetParam(highActionId).IconName);
                    conditionIcon.transform.Find("Text").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            HaveTittleUpgradeTransform.gameObject.SetActive(false);
        }
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;
    }
    /// <summary>
    /// Hides the tip only when state is false; the GameObject argument is not read.
    /// </summary>
    public static void OnUnselectElement(bool state, GameObject gb)
    {
        if (!state)
        {
            HideTip();
        }
    }
    /// <summary>
    /// Does nothing if the view has not been initialised, so it is harmless to call before any tip
    /// is shown.
    /// </summary>
    public static void HideTip()
    {
        if (isInit)
        {
            Instance.Hide();
        }
    }

    /// <summary>
    /// Hides the tip before the base back handling runs.
    /// </summary>
    public override void Doback()
    {
        HideTip();
        base.Doback();
    }

    /// <summary>
    /// Update stops while the object is inactive, so this logic runs only while a tip is visible.
    /// </summary>
    void Update()
    {
        if (autoClose)
        {
            // Only the first click after a show counts, because canClose is then true and later
            // clicks skip this block.
            if (InputHelper.MouseDownOrTouchPoint() && !canClose)
            {
                if (ignoreClick > 0)
                {
                    ignoreClick--;
                    return;
                }
                closeCount = Time.time;
                canClose = true;
            }
            // The 0.1 s delay lets the click finish before the tip disappears.
            if (canClose && Time.time > closeCount + 0.1f)
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Puts the titled tip's arrow at its anchor origin; TriggerPos is not read.
    /// </summary>
    public void CalArrowPos(Vector2 TriggerPos)
    {
        HaveTittleArrow.rectTransform.anchoredPosition = Vector2.zero;
    }

    public override void Close()
    {
        base.Close();
    }
    /// <summary>
    /// Clears canClose as well as deactivating, so the next show starts without an armed close.
    /// </summary>
    public void Hide()
    {
        canClose = false;
        gameObject.SetActive(false);
    }
}
