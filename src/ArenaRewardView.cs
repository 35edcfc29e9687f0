/*
 * Shows one reward package per string in the list, with that string as the package's gold amount.
 * Tapping a package plays its "Open" animation and increases a counter. Once the counter reaches
 * the list length, the confirm button appears, and pressing it closes the view, hides any tip and
 * runs the optional close callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArenaRewardView : ViewBase<ArenaRewardView>
{
    Button submitButton;
    UnityAction CloseEvent;
    Transform group;
    int count;

    List<string> goldRewardList;
    public void Open(List<string> goldRewardList, UnityAction OnInit = null, UnityAction CloseEvent = null)
    {
        this.CloseEvent = CloseEvent;
        this.goldRewardList = goldRewardList;
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        count = 0;
        // Packages are created only on the first open. Later opens reuse them with their earlier
        // labels, while the counter is compared against the newly passed list.
        if (!isInit)
        {
            group = this.transform.Find("Horizontal");
            submitButton = transform.Find("Button").GetComponent<Button>();
            submitButton.onClick.AddListener(Close);
            submitButton.gameObject.SetActive(false);
            for (int i = 0; i < goldRewardList.Count; i++)
            {
                GameObject package =
                    SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Reward_Arena_Package", Vector3.zero, Vector3.one, group);
                package.GetComponent<Button>().onClick.AddListener(() =>
                {
                    package.GetComponent<Animator>().SetTrigger("Open");
                    ShowSubmitButton();
                }
                                                                  );
                package.transform.Find("Gold/Num").GetComponent<Text>().text = goldRewardList[i];

            }
        }
        HeroStateView.StaticRefresh();
        base.Open(OnInit);
    }

    void ShowSubmitButton()
    {
        // Each tap counts, including repeated taps on the same package.
        count++;
        if (count == goldRewardList.Count)
        {
            submitButton.gameObject.SetActive(true);
        }
    }
    public override void Close()
    {
        TipView.HideTip();
        if (CloseEvent != null)
        {
            CloseEvent();
        }
        base.Close();
    }
}
