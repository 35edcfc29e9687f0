/*
 * Draws one character's head-top health bar, bosses included, as a UI slider with a lagging damage
 * fill, a health text, an armour icon and two rows of condition icons. InitCharacterStateBar must
 * run first: it sets the slider range and resets the condition history that the list form of
 * OnConditionChange compares against. The health, max-health and armour callbacks only store
 * values. Update then moves the damage fill toward the new health, half a second after the last
 * hit. Conditions become ConditionView children under the top or bottom container, each with a
 * tooltip.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//角色头上的血条
//包含boss
public class CharacterStateBar : MonoBehaviour
{
    /// <summary>
    /// Health that Update copies into the slider and toward which the damage fill moves.
    /// </summary>
    private float targetValue;
    private Slider healthSlider;
    private Image filldamage;
    private Text barText;
    private Image SelectImage;

    private GameObject ArmorIcon;
    private Text ArmorText;

    private Transform conditionBar;
    private Transform conditionBar_Botton;
    private RectTransform FillArea;
    /// <summary>
    /// Time.time of the last SetValue call. Update waits 0.5 seconds after it before moving the
    /// damage fill.
    /// </summary>
    private float damageTime = 0;

    public bool smoothBar = true;
    /// <summary>
    /// Set by SetValue and cleared once the damage fill has reached its target, so Update does
    /// nothing between hits.
    /// </summary>
    private bool canChange = false;
    private float healthLoseSpeed = 2;
    public UnityAction OnHealthZeroEvent;

    /// <summary>
    /// Conditions passed to the previous list-form OnConditionChange call. That call uses them to
    /// tell new conditions from ones already shown.
    /// </summary>
    private List<HighAction> LastConditionlist;
    /// <summary>
    /// Looks up children by fixed path names, so renaming a child in the prefab makes this throw.
    /// The armour icon stays hidden until OnChangeDefendsValue gets a positive value.
    /// </summary>
    void Awake()
    {
        healthSlider = GetComponent<Slider>();
        SelectImage = transform.Find("Select").GetComponent<Image>();
        barText = transform.Find("Text").GetComponent<Text>();

        ArmorIcon = transform.Find("defense").gameObject;
        ArmorText = transform.Find("defense/Text").GetComponent<Text>();
        filldamage = transform.Find("FillArea/Fill_damage").GetComponent<Image>();
        FillArea = transform.Find("FillArea").GetComponent<RectTransform>();
        conditionBar = transform.Find("conditionBar").GetComponent<Transform>();
        conditionBar_Botton = transform.Find("conditionBar_Bottom").GetComponent<Transform>();
        ArmorIcon.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "CharacterStateBar_protect");
        ArmorIcon.SetActive(false);
    }

    public void InitCharacterStateBar(bool isHero, int maxHealth, int health)
    {
        // Clears condition icons left over from an earlier character before the bar is reused.
        Utils_Transform.DeleteAllChild(conditionBar);
        Utils_Transform.DeleteAllChild(conditionBar_Botton);
        // The maximum is set before the value, because the slider clamps the value into its
        // current range.
        healthSlider.maxValue = maxHealth;
        healthSlider.value = maxHealth;
        targetValue = health;
        healthSlider.value = targetValue;
        // The fill is cut to whole hundredths: health 37 of 120 gives 0.3083, then 30, then 0.30.
        // Update uses the same rounding, so both agree on when the fill has arrived.
        filldamage.fillAmount = (int)(targetValue / healthSlider.maxValue * 100) / 100f;

        barText.text = string.Format("{0}/{1}", health, healthSlider.maxValue);
        // Heroes get the armour icon at x = +160 and everyone else at x = -160.
        if (isHero)
        {
            ArmorIcon.transform.localPosition = new Vector3(160, 0, 0);
        }
        else
        {
            ArmorIcon.transform.localPosition = new Vector3(-160, 0, 0);
        }

        // A fresh empty history, so the first list-form OnConditionChange treats every condition
        // as new.
        LastConditionlist = new List<HighAction>();
    }

    public void InitCharacterStateBar(bool isHero, int tempMax, int maxHealth, int health)
    {
        Utils_Transform.DeleteAllChild(conditionBar);
        Utils_Transform.DeleteAllChild(conditionBar_Botton);
        healthSlider.maxValue = maxHealth;
        healthSlider.value = maxHealth;
        targetValue = health;
        healthSlider.value = targetValue;
        filldamage.fillAmount = (int)(targetValue / healthSlider.maxValue * 100) / 100f;

        barText.text = string.Format("{0}/{1}", health, healthSlider.maxValue);
        if (isHero)
        {
            ArmorIcon.transform.localPosition = new Vector3(160, 0, 0);
        }
        else
        {
            ArmorIcon.transform.localPosition = new Vector3(-160, 0, 0);
        }

        LastConditionlist = new List<HighAction>();

        // Shrinks the fill area when tempMax is negative; maxHealth 60 and tempMax -20 give
        // 280*60/80 = 210. tempMax equal to maxHealth keeps the full width.
        int sizeDivisor = -tempMax + maxHealth;
        int sizeX = sizeDivisor == 0 ? 280 : Mathf.Clamp(280 * maxHealth/sizeDivisor,0,280);
        FillArea.sizeDelta = new Vector2(sizeX, 50);
        // Moves the shrunken area left by half the lost width so its left edge stays where it was;
        // sizeX 210 gives (210-280)/2 = -35. If tempMax is above maxHealth the divisor is negative
        // and the clamp gives width 0. For example, 60 and 80 give 280*60/-20 = -840, which
        // becomes 0.
        FillArea.anchoredPosition = new Vector2((sizeX-280)/2, 0);
    }

    /// <summary>
    /// domgame计算伤害转化为血条指示
    /// </summary>
    public void SetValue(int health)
    {
        // Each hit restarts the 0.5 second wait before the damage fill starts to move.
        damageTime = Time.time;
        targetValue = health;
        canChange = true;
        // The text changes at once, while the damage fill catches up later in Update.
        barText.text = string.Format("{0}/{1}", health, healthSlider.maxValue);
    }

    void Update()
    {
        if (canChange)
        {
            // The main slider jumps straight to the new health. Only the damage fill behind it is
            // animated.
            healthSlider.value = targetValue;
            float temp = (int)(targetValue / healthSlider.maxValue * 100) / 100f;
            //表现,平滑数据
            if (Time.time - damageTime > 0.5)
            {
                if (smoothBar)
                {
                    if (filldamage.fillAmount != temp)
                    {
                        float a = Mathf.Abs(filldamage.fillAmount - temp);
                        if (a < 0.02)
                        {
                            canChange = false;
                            filldamage.fillAmount = temp;
                        }
                        else
                        {
                            // The Lerp factor is divided by the remaining gap, so the fill moves
                            // at about healthLoseSpeed per second. From 1.0 toward 0.5 at 60 fps
                            // the factor is 0.016*2/0.5 = 0.064, a step of about 0.032. The fill
                            // snaps once it is within 0.02.
                            filldamage.fillAmount = Mathf.Lerp(filldamage.fillAmount, temp, Time.deltaTime * healthLoseSpeed / a);
                        }
                    }
                }
                else
                {
                    filldamage.fillAmount = temp;
                }
            }
        }
    }

    /// <summary>
    /// The icon shows only for positive armour. The number is written in every case, so it is
    /// already correct the next time the icon appears.
    /// </summary>
    public void OnChangeDefendsValue(int value)
    {
        if (value > 0)
        {
            ArmorIcon.SetActive(true);
        }
        else
        {
            ArmorIcon.SetActive(false);
        }
        ArmorText.text = value.ToString();
    }
    public void OnChangeHealth(int value)
    {
        SetValue(value);
        // The zero-health callback fires only at exactly 0, after the bar has been updated.
        if (value == 0)
        {
            if (OnHealthZeroEvent!=null)
            {
                OnHealthZeroEvent();
            }
        }   
    }
    /// <summary>
    /// Only the slider range changes. The "x/max" text shows the new maximum after the next
    /// SetValue.
    /// </summary>
    public void OnChangeHealthMax(int max)
    {
        healthSlider.maxValue = max;
    }
    public void OnDead()
    {
        GameObject.Destroy(gameObject);
    }

    #region condition list

    /// <summary>
    /// conditionView 列表UI表现 参数格式：20000,2/ 20001,-1 2000 负数表示永久。
    /// </summary>
    public void OnConditionChange(int buffID, int turn)//其实也还是受heroback影响
    {
        List<ConditionView> tempList = new List<ConditionView>(GetComponentsInChildren<ConditionView>());
        HighAction temp = HighActionDictionary.GetParam(buffID);
        if (temp == null)
        {
            return;
        }
        //如果在列表中
        ConditionView cv = tempList.Find(cd => cd.highAction.ID == buffID);
        if (cv != null)
        {
            if (turn == 0)
            {
                GameObject.Destroy(cv.gameObject);
            }
            else if (cv.highAction.BuffDuration != turn)
            {
                temp.BuffDuration = turn;
                cv.SetCondition(temp);
                cv.GetComponent<Animation>().Play();

            }
        }
        else//如果不在列表中
        {
            temp.BuffDuration = turn;
            AddNewCondition(temp);
        }

    }
    /// <summary>
    /// Syncs the icons with the full list: views whose condition is no longer in helist are
    /// destroyed. Conditions not seen last call are added. Known ones are refreshed only when their
    /// positive duration differs from PreBuffDuration. helist itself then becomes the history for
    /// the next call.
    /// </summary>
    public void OnConditionChange(List<HighAction> helist)//这个设计的时候比较多地考虑了随从
    {
        //清理列表
        List<ConditionView> conditionlist = new List<ConditionView>(GetComponentsInChildren<ConditionView>());
        //清理不在heroBack的conditionView
        foreach (ConditionView cond in conditionlist)
        {
            if (!helist.Contains(cond.highAction))
            {
                GameObject.Destroy(cond.gameObject);
            }
        }
        //再刷新剩下的conditionView
        conditionlist = new List<ConditionView>(GetComponentsInChildren<ConditionView>());
        foreach (HighAction he in helist)
        {
            if (LastConditionlist.Contains(he))
            {
                if (he.BuffDuration > 0 && he.BuffDuration.ToString() != he.PreBuffDuration)
                {
                    ConditionView hconview = conditionlist.Find(x => x.highAction.ID == he.ID);
                    // If a condition from the last list has no view, for example because it was
                    // removed by ID, it is created again instead of refreshed.
                    if (hconview != null && he != null)
                    {
                        hconview.SetCondition(he);
                        he.PreBuffDuration = he.BuffDuration.ToString();
                        hconview.GetComponent<Animation>().Play();
                    }
                    else
                    {
                        AddNewCondition(he);
                    }
                }
            }
            else
            {
                AddNewCondition(he);
            }
        }
        LastConditionlist = helist;
    }

    public void AddNewCondition(HighAction highAction)
    {
        // Worked out before PreBuffDuration is overwritten at the end, so the animation plays only
        // for a positive duration that has actually changed.
        bool playAnim = (highAction.BuffDuration > 0 && highAction.BuffDuration.ToString() != highAction.PreBuffDuration);
        // The debug MultBuff switch sends every condition to the top row. Conditions that pass
        // neither check get no view but still record their duration below.
        if (CharacterInBattleModel.CheckTopBuff(highAction) || SingletonComponent<Test_Debug>.Instance.MultBuff)
        {
            GameObject prefab = SingletonComponent<PrefabManager>.Instance
                .GetConditionPrefab(Vector2.zero, Vector3.one, conditionBar);
            prefab.AddComponent<ConditionView>().SetCondition(highAction);

            // Adds up the local positions of the bar, the new icon and its container to get where
            // the tooltip is anchored.
            Vector2 v1 = transform.localPosition + prefab.transform.localPosition + conditionBar.transform.localPosition;
            Vector2 v2 = new Vector2(600, 200);


            // The 600x200 tooltip opens 400 to the right and 150 below the top-row icon. The
            // bottom row below uses +150 instead.
            prefab.AddComponent<TipViewHelper>().Init(highAction.Name, highAction.Description, v2, v1 + new Vector2(400, -150), Vector2.zero, 5);
            // Relies on BattleHelper finding the CharacterView that owns this bar.
            prefab.GetComponent<TipViewHelper>().CharacterInBattleModel = BattleHelper.GetCharacterViewByStateBar(this).characterInBattleModel;
            if (playAnim)
            {
                prefab.GetComponent<Animation>().Play();
            }
        }
        else if (CharacterInBattleModel.CheckBottomBuff(highAction))
        {
            GameObject prefab = SingletonComponent<PrefabManager>.Instance
                .GetConditionPrefab(Vector2.zero, Vector3.one, conditionBar_Botton);
            prefab.AddComponent<ConditionView>().SetCondition(highAction);

            Vector2 v1 = transform.localPosition + prefab.transform.localPosition + conditionBar_Botton.transform.localPosition;
            Vector2 v2 = new Vector2(600, 200);

            prefab.AddComponent<TipViewHelper>().Init(highAction.Name, highAction.Description, v2, v1 + new Vector2(400, 150), Vector2.zero, 6);
            prefab.GetComponent<TipViewHelper>().CharacterInBattleModel = BattleHelper.GetCharacterViewByStateBar(this).characterInBattleModel;
            if (playAnim)
            {
                prefab.GetComponent<Animation>().Play();
            }
        }


        highAction.PreBuffDuration = highAction.BuffDuration.ToString();
    }
    #endregion


    public void SetSelectState(bool state)
    {
        SelectImage.gameObject.SetActive(state);
    }
}
