using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "New achievement / trophy" popup. Unlocks are queued (the queue outlives the panel, which a canvas
/// clear may destroy) and shown one at a time when the home or arena screen opens; the button shows
/// the next one and closes after the last.
/// </summary>
public class AchievementUnlockView : ViewBase<AchievementUnlockView>
{
    private static List<string> unlockImages = new List<string>();

    /// <summary>
    /// Queues an unlocked achievement or trophy by its image; the panel stays hidden until shown.
    /// </summary>
    public void AddUnlockInfo(string image)
    {
        unlockImages.Add(image);
        if (!isInit)
        {
            gameObject.SetActive(false);
        }
    }

    public static void CheckNewAchievementOrTrophyTip()
    {
        if (unlockImages.Count > 0 && !isInit)
        {
            Instance.gameObject.SetActive(true);
            Instance.Open();
        }
    }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            Button button = transform.Find("BodyPanel/Button").GetComponent<Button>();
            button.onClick.AddListener(Next);
        }
        base.Open(OnInit);
    }

    public override void Refresh()
    {
        transform.Find("BodyPanel/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("achievement", unlockImages[0]);
    }

    private void Next()
    {
        unlockImages.RemoveAt(0);
        if (unlockImages.Count > 0)
        {
            Refresh();
        }
        else
        {
            Close();
        }
    }

    public override void Doback()
    {
        Next();
        base.Doback();
    }
}
