/*
 * Shows one resizable tooltip panel next to a target point on the UI. Awake caches the panel,
 * background image, localized text and arrow, and loads four background sprites. ShowTip opens or
 * reactivates the view, sizes the panel to its text, moves it to the requested side of the target,
 * pulls it back inside the canvas and can place an arrow. Update uses closeCount and canClose for
 * auto-close: a click or touch arms it, and the panel hides a tenth of a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeSizeTipView : ViewBase<FreeSizeTipView>
{
    RectTransform NoTittleTip;
    Image NoTittleImage;
    LocalizationListener NoTittleText;
    Image NoTittleArrow;
    bool autoClose = false;

    Sprite[] tipImages;

    private void Awake()
    {
        NoTittleTip = GetComponent<RectTransform>();
        NoTittleImage = transform.transform.Find("Image").GetComponent<Image>();
        NoTittleText = transform.Find("Image/Text").GetComponent<LocalizationListener>();
        NoTittleArrow = transform.Find("arrow").GetComponent<Image>();
        // The sprites are TipBox_01 to TipBox_04 from "element_big", so ShowTip's imageIndex must
        // be 0 to 3.
        tipImages = new Sprite[4];

        for (int i = 0; i < 4; i++)
        {
            tipImages[i] = AssetbundleLoader.Instance.LoadSprite("element_big", "TipBox_0" + (i + 1));
        }

    }


    public void ShowTip(AnchorDir Dir, int imageIndex, Vector2 targetPos, Vector2 offset, string str, TextAnchor Anchor = TextAnchor.MiddleLeft, bool showArrow = false,bool autoClose = true)
    {
        // Open is used only until the view is initialised; later calls reactivate it and move it
        // to the last sibling so it draws in front.
        if (isInit)
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }
        else
        {
            Open();
        }

        TutorialView.AutoClose();

        NoTittleText.Key = str;
        NoTittleText.SetAnchor(Anchor);
        NoTittleTip.gameObject.SetActive(true);

        NoTittleImage.GetComponent<Image>().sprite = tipImages[imageIndex];
        // The height is the text's preferred height plus 40, clamped to 100..1000, and the width
        // is fixed at 640; text 30 high gives 70, which clamps to 100.
        float height = Mathf.Clamp(NoTittleText.GetText().preferredHeight + 40, 100, 1000);
        float width = 640;
        NoTittleTip.sizeDelta = new Vector2(width, height);
        NoTittleImage.rectTransform.sizeDelta = new Vector2(width, height);


        // The caller's offset enlarges the size before the switch, and offset is then replaced by
        // half of that size. With offset.x = 20 on a 640-wide panel, a LeftTop tip moves 330 to
        // the right, not 320. A Dir with no case keeps the raw caller offset.
        width += offset.x;
        height += offset.y;
        switch (Dir)
        {
            case AnchorDir.LeftTop:
                offset = new Vector2(width * 0.5f, height * -0.5f);
                break;
            case AnchorDir.LeftBottom:
                offset = new Vector2(width * 0.5f, height * 0.5f);
                break;
            case AnchorDir.RightTop:
                offset = new Vector2(width * -0.5f, height * -0.5f);
                break;
            case AnchorDir.RightBottom:
                offset = new Vector2(width * -0.5f, height * 0.5f);
                break;

            case AnchorDir.TopCenter:
                offset = new Vector2(0, height * -0.5f);
                break;
            case AnchorDir.BottomCenter:
                offset = new Vector2(0, height * 0.5f);
                break;
        }
        // The position is applied first so CalUISafePos measures the panel where it will sit, with
        // a (30, 50) margin. When that call returns false, its posOffset is added and the position
        // is set again.
        NoTittleTip.anchoredPosition = offset + targetPos;
        Vector2 posOffset = Vector2.zero;
        if (!Utils_Transform.CalUISafePos(NoTittleTip, Utils_Transform.GetCanvasRectTransform(), new Vector2(30, 50), out posOffset))
        {
            offset += posOffset;
        }
        NoTittleTip.anchoredPosition = offset + targetPos;


        if (showArrow)
        {
            NoTittleArrow.gameObject.SetActive(true);

            Vector2 arrowOffsetPos = Vector3.zero;
            Vector3 arrowEulerAngles = Vector3.zero;

            switch (Dir)
            {
                case AnchorDir.LeftTop:
                case AnchorDir.RightTop:
                case AnchorDir.TopCenter:

                    arrowEulerAngles = new Vector3(0,0,180);
                    // Both groups rotate the arrow 180 degrees and differ only in the sign of y,
                    // which is half the panel height plus half the arrow height. x cancels the
                    // panel's final horizontal shift. Any other Dir leaves the arrow at zero
                    // position and rotation.
                    arrowOffsetPos = new Vector3(-offset.x, (NoTittleImage.rectTransform.sizeDelta.y + NoTittleArrow.rectTransform.sizeDelta.y) / 2);
                    break;

                case AnchorDir.LeftBottom:
                case AnchorDir.RightBottom:
                case AnchorDir.BottomCenter:

                    arrowEulerAngles = new Vector3(0, 0, 180);
                    arrowOffsetPos = new Vector3(-offset.x, -(NoTittleImage.rectTransform.sizeDelta.y + NoTittleArrow.rectTransform.sizeDelta.y) / 2);
                    break;

                default:

                    break;
            }

            NoTittleArrow.transform.localEulerAngles = arrowEulerAngles;
            NoTittleArrow.transform.localPosition = arrowOffsetPos;
        }
        else 
        {
            NoTittleArrow.gameObject.SetActive(false);
        }

        // Resetting canClose and the timestamp stops an earlier click from closing the new tip.
        // With autoClose false, the tip stays up until Hide or HideTip runs.
        canClose = false;
        closeCount = Time.time;
        this.autoClose = autoClose;

    }



    /// <summary>
    /// Works as a selection callback: only a deselect (state false) hides the tip, and gb is not
    /// used.
    /// </summary>
    public static void OnUnselectElement(bool state, GameObject gb)
    {
        if (!state)
        {
            HideTip();
        }

    }

    public static void HideTip()
    {
        if (isInit)
        {
            Instance.Hide();
        }
    }

    float closeCount;
    bool canClose = false;
    private void Update()
    {
        if (autoClose)
        {
            // This check runs before input is read, so the arming click never hides the tip in the
            // same frame, and each new click restarts the 0.1 s delay.
            if (canClose && Time.time > closeCount + 0.1f)
            {
                Hide();
            }

            if (InputHelper.MouseDownOrTouchPoint())
            {
                canClose = true;
                closeCount = Time.time;
            }
        }


    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// This only deactivates the object, so the view stays initialised and the next ShowTip
    /// reactivates it instead of calling Open.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Doback()
    {

        HideTip();
        base.Doback();
    }

}
