/*
 * Shows a tutorial hint panel with a localized text key and a positioned arrow, and runs an
 * optional callback when its bottom button is clicked. The three open methods share the same
 * first-time component lookups. They differ only in whether the full-screen mask is shown and
 * whether a click also closes the panel. The static AutoClose dismisses an initialized panel as if
 * clicked, but only while the "Tutorial_AllFinish" value is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialView :ViewBase<TutorialView>
{
    private Button clickBtn;
    private LocalizationListener toturialText;
    /// <summary>
    /// Holds the callback from the most recent Open call; each Open replaces it, so only the latest
    /// caller is notified.
    /// </summary>
    private UnityEngine.Events.UnityAction CallBack;
    private Image ArrowImage;

    public void Open(string Text,Vector2 arrowPos,UnityEngine.Events.UnityAction CallBack=null)
    {
        // Components are looked up only before the view is initialized. Each Open variant repeats
        // the same lookups, so any of them can be the first call.
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            toturialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage= transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        transform.Find("MaskImage").gameObject.SetActive(true);
        // Clearing listeners first keeps exactly one click handler across repeated opens, and lets
        // each variant choose between OnClick and OnClickNoClose.
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClick);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        this.CallBack = CallBack;
        toturialText.Key = Text;
    }

    public void OpenNoClose(string Text, Vector2 arrowPos, UnityEngine.Events.UnityAction CallBack = null)
    {
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            toturialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage = transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        transform.Find("MaskImage").gameObject.SetActive(true);
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClickNoClose);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        this.CallBack = CallBack;
        toturialText.Key = Text;
    }

    /// <summary>
    /// When arrowPos is left as default, it is (0,0), which places the arrow on its anchor point.
    /// </summary>
    public void OpenNoMask(string Text, Vector2 arrowPos = default(Vector2), UnityEngine.Events.UnityAction CallBack = null)
    {
        if (!isInit)
        {
            clickBtn = transform.Find("BottomPanel/Button").GetComponent<Button>();
            toturialText = transform.Find("BottomPanel/Text").GetComponent<LocalizationListener>();
            ArrowImage = transform.Find("BottomPanel/Arrow").GetComponent<Image>();
        }
        transform.Find("MaskImage").gameObject.SetActive(false);
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(OnClick);
        base.Open();
        ArrowImage.rectTransform.anchoredPosition = arrowPos;
        this.CallBack = CallBack;
        toturialText.Key = Text;
    }

    /// <summary>
    /// Does nothing once "Tutorial_AllFinish" is nonzero or while the view has never been
    /// initialized; otherwise it behaves like a button click on the shared instance.
    /// </summary>
    public static void AutoClose()
    {
        if(Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (isInit)
            {
                Instance.OnClick();
            }
        }
    }

    /// <summary>
    /// The callback runs before Close, so the panel is still open while the callback executes.
    /// </summary>
    public void OnClick()
    {
        CallBack?.Invoke();
        Close();
    }

    /// <summary>
    /// The panel and its listener stay in place, so every further click runs the same callback
    /// again until another Open replaces it.
    /// </summary>
    public void OnClickNoClose()
    {
        CallBack?.Invoke();
    }
}
