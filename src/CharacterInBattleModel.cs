/*
 * Holds one character's battle state: health and armor attributes, stat modifiers, and a list of
 * active conditions (HighAction) that drive those modifiers. Damage is taken from armor first and
 * then from health. Losses on characters whose Race is not "hero" are added to the adventure's
 * DamgeCount, and in battle each loss raises an event that conditions can react to. Adding,
 * triggering or expiring a condition ends in RefreshConditions, which rebuilds the modifiers from
 * the condition list and pushes the list to the bound view callbacks. Conditions count down on
 * their cost trigger and are removed at zero, which fires a RemoveCondition event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;


public class CharacterInBattleModel
{
    public Character Character;
    public CharacterAttribute health;
    public CharacterAttribute armor;
    public int FreeAmmo;
    /// <summary>
    /// MeleeAttackbase and RangeAttackbase are kept across RefreshFactor, while the Temporary and
    /// Factor fields are rebuilt from conditions on each refresh.
    /// </summary>
    public int MeleeAttackbase = 0;
    public int MeleeAttackTemporary = 0;
    /// <summary>
    /// Factors are percentages: 100 leaves a value unchanged and 150 multiplies it by 1.5 in the
    /// Get...Num methods.
    /// </summary>
    public int MeleeAttackFactor = 100;
    public int RangeAttackbase = 0;
    public int RangeAttackTemporary = 0;
    public int RangeAttackFactor = 100;
    /// <summary>
    /// Unlike the attack base fields, Armorbase and Healthbase are reset to 0 on every refresh and
    /// rebuilt from conditions.
    /// </summary>
    public int Armorbase = 0;
    public int ArmorFactor = 100;
    public int Healthbase = 0;
    public int HealthFactor = 100;
    /// <summary>
    /// The crit flags are only ever set to true by condition actions, and each refresh clears them
    /// first.
    /// </summary>
    public bool CritAttack = false;
    public bool CritMeleeAttack = false;
    public bool CritRangeAttack = false;
    public bool CanMove = true;
    public bool isDead = false;
    /// <summary>
    /// Invoked only in battle, when a health loss brings health from above zero down to zero or
    /// below.
    /// </summary>
    public UnityAction OnHealthZeroEvent;

    /// <summary>
    /// Entries are merged by ID in AddListener, so the same ID is never stored twice through that
    /// path.
    /// </summary>
    public List<HighAction> list_CharacterCondition;
    /// <summary>
    /// Both view callbacks run from RefreshConditions, and only when a CharacterView exists for
    /// this model.
    /// </summary>
    public UnityAction UpdateActionView;
    public UnityAction<List<HighAction>> UpdataConditionView;


    /// <summary>
    /// A MaxHealthValue of 0 becomes 1, and a currentHealth of zero or below starts the character
    /// at full health. Armor starts at 0 with a ceiling of 9999.
    /// </summary>
    public CharacterInBattleModel(Character _character, int currentHealth, int MaxHealthValue)
    {
        isDead = false;
        this.Character = _character;
        if (MaxHealthValue == 0)
        {
            MaxHealthValue = Mathf.Clamp(MaxHealthValue, 1, 9999);
        }

        //MaxHealth
        if (currentHealth <= 0)
        {
            currentHealth = MaxHealthValue;
        }
        health = new CharacterAttribute(MaxHealthValue, currentHealth, null, null);
        //Armor
        armor = new CharacterAttribute(9999, 0, null, null);
        CanMove = true;
        list_CharacterCondition = new List<HighAction>();

        // The condition list is still empty here, so this only sets every modifier to its default.
        this.RefreshFactor();
    }

    /// <summary>
    /// Armor absorbs the hit first. For example, with armor 5 and a value of 8, armor drops by 5 to
    /// 0 and health loses 3. When armor equals the value, armor is emptied and health changes by 0.
    /// </summary>
    public void Damage(int value)
    {
        //伤害
        int defends = armor.GetValue();
        if (defends > value)
        {
            ChangeArmor(-value);
        }
        else
        {
            ChangeArmor(-defends);
            value -= defends;
            ChangeHealth(-value);
        }
    }

    /// <summary>
    /// Skips armor but still goes through ChangeHealth, so the damage counter and the loss events
    /// still apply.
    /// </summary>
    public void Damage_True(int value)
    {
        //直接穿透伤害
        ChangeHealth(-value);
    }

    public void ChangeHealth(int value)
    {
        int curValue = health.GetValue();
        // The counted loss is capped at the health actually left. For example, with health 3 and a
        // value of -10, 3 is added to DamgeCount.
        if (value < 0 && Character.Race != "hero")
        {
            int healthLoss = value;
            if (curValue + healthLoss < 0)
            {
                healthLoss = curValue;
            }
            Global.AdventureData.AddData("DamgeCount", Mathf.Abs(healthLoss));
        }
        health.ChangeValue(value);
        // curValue was read before the change, so a hit on a character already at zero raises no
        // event and no health-zero callback.
        if (value < 0 && curValue > 0)
        {
            HighAction highAction = new HighAction();
            highAction.currentWordActionValue = Mathf.Abs(value);
            if (Global.Inbattle)
            {
                // The character is both source and target, and highAction carries the absolute
                // loss so that conditions can read it.
                EventListener(EventTriggerEnum.AnyLoseHealth, BattleHelper.GetCharacterViewByModel(this), BattleHelper.GetCharacterViewByModel(this), null, highAction);
                if (health.GetValue() <= 0)
                {
                    if (OnHealthZeroEvent != null)
                    {
                        OnHealthZeroEvent();
                    }
                }
            }
        }
    }

    //用于排除护盾上限bug
    public void ChangeArmor(int value)
    {
        // Counted the same way as health: the loss is capped at the armor that remains.
        if (value < 0 && this.Character.Race != "hero")
        {
            int armorLoss = value;
            if (armor.GetValue() + armorLoss < 0)
            {
                armorLoss = armor.GetValue();
            }
            Global.AdventureData.AddData("DamgeCount", Mathf.Abs(armorLoss));
        }
        if (value != 0)
        {
            // A hero's armor gain is limited so that armor does not go past max health. For
            // example, with max health 50, armor 45 and a value of +10, the value becomes 5.
            if (value > 0 && Character.Race == "hero" && armor.GetValue() + value > health.GetMaxValue())
            {
                value = health.GetMaxValue() - armor.GetValue();
            }
            armor.ChangeValue(value);
            HighAction highAction = new HighAction();
            highAction.currentWordActionValue = Mathf.Abs(value);
            // Raised for gains and losses alike; currentWordActionValue holds the absolute change.
            if (Global.Inbattle)
            {
                EventListener(EventTriggerEnum.ArmorChange, BattleHelper.GetCharacterViewByModel(this), BattleHelper.GetCharacterViewByModel(this), null, highAction);
            }
        }
    }

    /// <summary>
    /// Computes (value + MeleeAttackbase + MeleeAttackTemporary) * MeleeAttackFactor, then divides
    /// by 100 and adds 1 when the remainder is 50 or more. For example, 7 with factor 150 gives
    /// 1050, remainder 50, so the result is 11. The result is then clamped to 0..9999, so negative
    /// totals give 0.
    /// </summary>
    public int GetMeleeAttackNum(int value)
    {
        //四舍五入
        value = (value + MeleeAttackbase + MeleeAttackTemporary) * MeleeAttackFactor;
        value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
        value = Mathf.Clamp(value, 0, 9999);

        return value;
    }

    /// <summary>
    /// Uses the same formula as the melee version with the range fields. For example, 3 + 2 with
    /// factor 110 gives 550, remainder 50, so the result is 6.
    /// </summary>
    public int GetRangeAttackNum(int value)
    {
        //四舍五入
        value = (value + RangeAttackbase + RangeAttackTemporary) * RangeAttackFactor;
        value = value % 100 >= 50 ? value / 100 + 1 : value / 100;
        value = Mathf.Clamp(value, 0, 9999);

        return value;
    }

    /// <summary>
    /// Uses the same remainder test with Armorbase and ArmorFactor and has no temporary term. For
    /// example, 4 + 1 with factor 90 gives 450, remainder 50, so the result is 5.
    /// </summary>
    public int GetArmorNum(int value)
    {

        value = ((value + Armorbase) * ArmorFactor) % 100 >= 50 ? ((value + Armorbase) * ArmorFactor) / 100 + 1 : ((value + Armorbase) * ArmorFactor) / 100;
        value = Mathf.Clamp(value, 0, 9999);

        return value;
    }

    /// <summary>
    /// Health counterpart of GetArmorNum, using Healthbase and HealthFactor.
    /// </summary>
    public int GetHealthNum(int value)
    {
        value = ((value + Healthbase) * HealthFactor) % 100 >= 50 ? ((value + Healthbase) * HealthFactor) / 100 + 1 : ((value + Healthbase) * HealthFactor) / 100;
        value = Mathf.Clamp(value, 0, 9999);

        return value;
    }

    /// <summary>
    /// Assigns rather than adds, so calling this with no arguments clears all three callbacks.
    /// </summary>
    public void bindEvent(UnityAction<int> MaxHealthChange = null, UnityAction<int> HealthChange = null, UnityAction<int> DefendsChange = null)
    {
        health.OnMaxValueChange = MaxHealthChange;
        health.OnValueChange = HealthChange;
        armor.OnValueChange = DefendsChange;
    }

    //更新属性
    void RefreshFactor()
    {
        // Every derived modifier returns to its default before the conditions are reapplied, so
        // repeated refreshes never stack effects.
        FreeAmmo = 0;
        MeleeAttackTemporary = 0;
        MeleeAttackFactor = 100;
        RangeAttackTemporary = 0;
        RangeAttackFactor = 100;
        Armorbase = 0;
        ArmorFactor = 100;
        Healthbase = 0;
        HealthFactor = 100;
        CritAttack = false;
        CritMeleeAttack = false;
        CritRangeAttack = false;

        // Iterates over a copy because RemoveCondition below removes entries from the list.
        var high = list_CharacterCondition.ToArray();
        foreach (var highAction in high)
        {
            // Only conditions with the Duration trigger and turns left contribute. BaseAction1 is
            // used when Determine evaluates true, and BaseAction2 otherwise.
            if (highAction.WorkTriggerName == EventTriggerEnum.Duration.ToString() && (highAction.BuffDuration > 0))
            {
                //条件判断后结果
                BaseAction[] realBaseActions = DetermineInterPreter.InterPreter(highAction.Determine, this, this, null, null) ? highAction.BaseAction1 : highAction.BaseAction2;
                for (int i = 0; i < realBaseActions.Length; i++)
                {
                    // Only the first entry of values is read, and it is evaluated with this
                    // character as both source and target.
                    int value = AttributeInterPreter.ConvorStringToInt(realBaseActions[i].values[0], this, this, null, highAction);
                    // Names not matched here are ignored. The crit cases set their flag whatever
                    // the value is.
                    switch (realBaseActions[i].name)
                    {
                        //属性写在这里
                        case "TB_AttackTemporary":
                            MeleeAttackTemporary += value;
                            RangeAttackTemporary += value;
                            break;
                        case "TB_AddAttackFactor":
                            MeleeAttackFactor += value;
                            RangeAttackFactor += value;
                            break;
                        case "TB_RangeAttackTemporary":
                            RangeAttackTemporary += value;
                            break;
                        case "TB_RangeAttacFactor":
                            RangeAttackFactor += value;
                            break;
                        case "TB_MeleeAttackTemporary":
                            MeleeAttackTemporary += value;
                            break;
                        case "TB_MeleeAttackFactor":
                            MeleeAttackFactor += value;
                            break;
                        case "TB_AddArmorbase":
                            Armorbase += value;
                            break;
                        case "TB_AddArmorFactor":
                            ArmorFactor += value;
                            break;
                        case "TB_CritAttack":
                            CritAttack = true;
                            break;
                        case "TB_CritMeleeAttack":
                            CritMeleeAttack = true;
                            break;
                        case "TB_CritRanleAttack":
                            CritRangeAttack = true;
                            break;
                        case "TB_AddHealthbase":
                            Healthbase += value;
                            break;
                        case "TB_AddHealthFactor":
                            HealthFactor += value;
                            break;
                        case "TH_FreeAmmo":
                            FreeAmmo += value;
                            break;
                    }
                }
            }
            // An expired condition is removed during the refresh, and that removal fires its
            // RemoveCondition event.
            if (highAction.BuffDuration <= 0)
            {
                RemoveCondition(highAction);
            }
        }
    }

    //检查buff是否存在
    public bool HasHighaction(int id)
    {
        // Matches by ID only and ignores Name or source card.
        return (list_CharacterCondition.Find(x => x.ID == id) != null);
    }

    public void RefreshConditions()
    {
        RefreshFactor();
        // The modifiers are always recomputed, but the view callbacks are skipped when the model
        // has no view.
        if (BattleHelper.GetCharacterViewByModel(this) == null)
        {
            return;
        }
        if (UpdataConditionView != null)
        {
            UpdataConditionView(list_CharacterCondition);
        }
        if (UpdateActionView != null)
        {
            UpdateActionView();
        }
    }

    public HighAction GetCondition(int id)
    {
        return list_CharacterCondition.Find(x => x.ID == id);
    }

    /// <summary>
    /// Empties the list without going through RemoveCondition, so no RemoveCondition events fire
    /// and no attached effects are destroyed.
    /// </summary>
    public void ClearCharacterConditons()
    {
        list_CharacterCondition.Clear();
        RefreshConditions();
    }

    /// <summary>
    /// Adds a condition, or extends an existing one that has the same ID. A new TopBuff also pushes
    /// out an existing TopBuff. The refresh at the end runs in every case.
    /// </summary>
    public void AddListener(HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card, UnityAction CallBack = null)
    {
        //默认新增不存在
        bool isExist = false;
        CharacterView target = BattleHelper.GetCharacterViewByModel(this);
        // This changes the passed object's ID, so an alone-buff applied from different cards or
        // deck copies is stored separately.
        if (CheckAloneBuff(highAction) && card != null)
        {
            //设置独立id=卡牌ID+DeckID*100000+highactionID
            highAction.ID = card.Card.ID + card.DeckID * 100000 + highAction.ID;
            highAction.SourceCard = card.Card.ID + "_" + card.DeckID;
        }
        if (highAction != null)
        {
            // The preheat effect plays on every add, including merges, and the string "null"
            // counts as having no effect.
            if (highAction.PreheatingVfx != null && highAction.PreheatingVfx != "null")
            {
                if (target != null && !string.IsNullOrEmpty(highAction.PreheatingVfx))
                {
                    // The effect is placed above the character by the sprite rect height divided
                    // by 200 and moved to z -1.
                    Vector3 pos = target.transform.position + new Vector3(0, (target.CharacterImage.sprite.rect.height / 200), -1);
                    EffectManager.CreateEffect(highAction.PreheatingVfx, pos, Quaternion.identity);
                }
            }
        }
        // Only TopBuffs raise AddCondition, and they do so before they are in the list.
        if (CheckTopBuff(highAction))
        {
            EventListener(EventTriggerEnum.AddCondition, sourceCharacter, targetCharacter, card, highAction);
        }

        // A condition with an empty Name is never stored, though its preheat effect and event
        // above have already happened.
        if (!string.IsNullOrEmpty(highAction.Name))
        {
            //buff增加提示
            if (target != null && CheckTopBuff(highAction))
            {
                AdventureControl.ShowAddCondition(highAction.IconName, BattleHelper.GetCharacterViewByModel(this));
            }

            //存在刷新数据
            foreach (var condition in list_CharacterCondition)
            {
                //id相同增加持续回合数\卡牌来源
                if (condition.ID == highAction.ID)
                {
                    isExist = true;
                    condition.BuffDuration += highAction.BuffDuration;
                    condition.SourceCard = highAction.SourceCard;
                }
            }
            if (!isExist)
            {
                //如果有TopBuff,清除
                if (list_CharacterCondition.Count > 0 && CheckTopBuff(highAction))
                {
                    HighAction removeA = null;
                    foreach (var item in list_CharacterCondition)
                    {
                        if (CheckTopBuff(item))
                        {
                            removeA = item;
                        }
                    }
                    if (removeA != null)
                    {
                        RemoveCondition(removeA);
                    }
                }

                if (target != null && !string.IsNullOrEmpty(highAction.BuffOnVfx))
                {
                    Vector3 pos = target.transform.position + new Vector3(0, (target.CharacterImage.sprite.rect.height / 200), -1);
                    // The effect is parented to the character so that RemoveCondition can later
                    // find it as a child by name.
                    EffectManager.CreateEffect(highAction.BuffOnVfx, pos, Quaternion.identity, target.transform);
                }

                // Marks the condition as newly added. EventListener later overwrites this with the
                // duration before each tick.
                highAction.PreBuffDuration = "new";
                list_CharacterCondition.Add(highAction);
            }
        }

        // The callback runs before the final refresh.
        if (CallBack != null)
        {
            CallBack();
        }
        RefreshConditions();
    }

    /// <summary>
    /// First runs every condition whose WorkTriggerName matches through BattleControl, then ticks
    /// the durations of conditions whose CostTriggerName matches.
    /// </summary>
    public void EventListener(EventTriggerEnum eventTrigger, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card, HighAction highAction = null, UnityAction CallBack = null )
    {
        string triggerName = eventTrigger.ToString();
        HighAction[] highActions = list_CharacterCondition.ToArray();
        bool isBuffTriggerWork = false;
        int listenerCount = 0;
        if(highActions.Length > 0)
        {
            listenerCount = list_CharacterCondition.FindAll(x => x.WorkTriggerName == triggerName).Count;
            // The handle receives the caller's callback and the listener count. Each matching
            // condition is interpreted with UpdateNum in place of the original callback.
            WaitAllFinishHandle waitAllFinishHandle = new WaitAllFinishHandle(CallBack, listenerCount, 0);
            for (int i = 0; i < highActions.Length; i++)
            {
                if (highActions[i].WorkTriggerName == triggerName)
                {
                    CallBack = waitAllFinishHandle.UpdateNum;
                    SingletonComponent<BattleControl>.Instance.InterPreterHighAction(highActions[i], sourceCharacter, targetCharacter, card, CallBack, highAction);
                    isBuffTriggerWork = true;
                }
            }
        }
      
        // With no matching listener, the caller's callback runs immediately.
        if(!isBuffTriggerWork && CallBack != null)
        {
            CallBack();
        }

        //回合更新
        bool isCostTriggerWork = false;
        // A new copy is taken after the triggers have run, so the tick sees the list as they left
        // it and can remove entries while looping.
        var hs = list_CharacterCondition.ToArray();
        for (int i = 0; i < hs.Length; i++)
        {
            if (hs[i].CostTriggerName == triggerName)
            {
                // The old duration is saved as a string before the decrement. For example, a
                // duration of 2 gives PreBuffDuration "2" and BuffDuration 1.
                hs[i].PreBuffDuration = hs[i].BuffDuration.ToString();
                isCostTriggerWork = true;
                hs[i].BuffDuration--;
            }
            // Any condition at zero or below is removed here, whether or not it matched the cost
            // trigger.
            if (hs[i].BuffDuration <= 0)
            {
                RemoveCondition(hs[i]);
            }
        }

        // Refreshes only when some duration ticked; removals alone do not trigger a refresh here.
        if (isCostTriggerWork)
        {
            RefreshConditions();
        }
    }

    //目前得消失方式为回合过后
    public void RemoveConditionAndRefresh(HighAction highAction)
    {
        // Removes the entry directly, so the RemoveCondition event and effect cleanup in
        // RemoveCondition do not happen.
        list_CharacterCondition.Remove(highAction);
        RefreshConditions();
    }

    public void RemoveCondition(HighAction highAction)
    {
        // A condition that is not in the list returns here, so removing it a second time raises
        // nothing.
        if (!list_CharacterCondition.Remove(highAction))
        {
            return;
        }

        //处理一触发消失时
        EventListener(EventTriggerEnum.RemoveCondition, BattleHelper.GetCharacterViewByModel(this), BattleHelper.GetCharacterViewByModel(this), null, highAction);

        // The RemoveCondition event above runs before the view cleanup and can tick and remove
        // other conditions, which re-enters this method.
        CharacterView target = BattleHelper.GetCharacterViewByModel(this);
        if (target != null)
        {
            //删除上buff挂接Vfx
            //buff消失时将上得layer vfx消失
            if (highAction.BuffOnVfx != null && highAction.BuffOnVfx.Length > 0)
            {
                Transform targetTransform = BattleHelper.GetCharacterViewByModel(this).gameObject.transform;
                //得到名字
                string[] names = highAction.BuffOnVfx.Split('/');
                string name = names[names.Length - 1];
                Transform buffOnVfx = targetTransform.Find(name);
                if (buffOnVfx != null)
                {
                    Utils_Transform.DestroyGameObject(buffOnVfx.gameObject);
                }
            }
            //解除状态特效
            if (highAction.Keywords.Contains("HaveRemoveVFX"))
            {
                Vector3 pos = new Vector3(0, BattleHelper.GetCharacterViewByModel(this).CharacterImage.sprite.rect.height / 200, -1);
                GameObject breakEffect = EffectManager.CreateEffectAndReturnEffect("Skill/Skill_Condition_break", BattleHelper.GetCharacterViewByModel(this).transform.position + pos);
                Sprite sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "VFX_Condition_" + highAction.IconName);
                breakEffect.GetComponent<Renderer>().material.mainTexture = sprite.texture;
            }
        }
    }

    /// <summary>
    /// Each of these helpers tests for one keyword in the condition's Keywords.
    /// </summary>
    public static bool CheckBuff(HighAction highAction)
    {
        if (highAction == null) return false;
        return highAction.Keywords.Contains("AK_Buff");
    }
    public static bool CheckAloneBuff(HighAction highAction)
    {
        if (highAction == null) return false;
        return highAction.Keywords.Contains("AK_AloneBuff");
    }

    public static bool CheckTopBuff(HighAction highAction)
    {
        if (highAction == null) return false;
        return highAction.Keywords.Contains("AK_TopBuff");
    }

    public static bool CheckBottomBuff(HighAction highAction)
    {
        return highAction.Keywords.Contains("AK_BottomBuff");
    }
}
