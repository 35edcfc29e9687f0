/*
 * Shows one status condition as an icon, plus a turn count unless the condition has the
 * AK_BuffNoNumber keyword.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//条件UI
public class ConditionView : MonoBehaviour
{
    public Image conditionImage;
    public Text conditionTurn;
    public HighAction highAction;

    void Awake()
    {
        conditionImage = transform.Find("Image").GetComponent<Image>();
        conditionTurn = transform.Find("Text").GetComponent<Text>();
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    public void SetCondition(HighAction newHighAction)
    {
        highAction = newHighAction;
        conditionImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", highAction.IconName);

        // Called after highAction is replaced, so the keyword check in UpdateCondtion reads the
        // new condition.
        UpdateCondtion(highAction);
    }
    /// <summary>
    /// 设置显示回合
    /// </summary>
    /// <param name="newHighAction"></param>
    public void UpdateCondtion(HighAction newHighAction)
    {
        // The keyword check reads the stored highAction, while the number comes from the argument.
        if (highAction.Keywords.Contains("AK_BuffNoNumber"))
        {
            conditionTurn.gameObject.SetActive(false);
        }
        else
        {
            conditionTurn.text = newHighAction.BuffDuration.ToString();
            conditionTurn.gameObject.SetActive(true);
        }

    }

}
