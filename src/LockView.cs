/*
 * Shows a shop item's lock overlay. Init caches four children, and Refresh turns them all on, then
 * hides some of them based on the code returned by MainShopHelper.CaculateLockDetermine.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockView : MonoBehaviour
{
    private Image lockImage;
    private Image conditionImage;
    private LocalizationListener longText;
    private Text shortText;

    /// <summary>
    /// Must run before Refresh, which uses these cached references.
    /// </summary>
    public void Init()
    {
        lockImage = transform.Find("LockImage").GetComponent<Image>();
        conditionImage = transform.Find("ConditionImage").GetComponent<Image>();
        shortText = transform.Find("ShortText").GetComponent<Text>();
        longText = transform.Find("LongText").GetComponent<LocalizationListener>();
    }

    private int state;

    public void Refresh(MainShopItemInfo itemInfo)
    {
        gameObject.SetActive(true);

        lockImage.gameObject.SetActive(true);
        conditionImage.gameObject.SetActive(true);
        shortText.gameObject.SetActive(true);
        longText.gameObject.SetActive(true);

        state = MainShopHelper.CaculateLockDetermine(itemInfo);

        // Codes 200 and 500 hide the whole overlay. Codes 401 and 201 show the UnlockRepute
        // number, and codes 402 and 202 show the localized UnlockDes; the 20x codes also hide the
        // lock image. Any other code leaves all four children visible.
        switch (state)
        {
            case 200:
            case 500:
                gameObject.SetActive(false);
                break;
            case 401:
                longText.gameObject.SetActive(false);
                shortText.text = itemInfo.UnlockRepute.ToString();
                break;
            case 201:
                lockImage.gameObject.SetActive(false);
                longText.gameObject.SetActive(false);
                shortText.text = itemInfo.UnlockRepute.ToString();
                break;
            case 402:
                conditionImage.gameObject.SetActive(false);
                shortText.gameObject.SetActive(false);
                longText.Key = itemInfo.UnlockDes;
                break;
            case 202:
                lockImage.gameObject.SetActive(false);
                conditionImage.gameObject.SetActive(false);
                shortText.gameObject.SetActive(false);
                longText.Key = itemInfo.UnlockDes;
                break;
        }

    }
}
