/*
 * Static battle utilities that work out which characters an action hits, drive the selection and
 * pre-selection highlights, find views for models and health bars, send event triggers to every
 * character, and classify a group of actions for display. Hero and enemy lists are not stored
 * here: HeroViews and EnemyViews read and write the lists held by the BattleControl singleton,
 * while EnemySetViews is a separate slot-indexed list used for positional targeting. Targeting and
 * pre-selection return lists that Select and PreSelect then flag on each view, and UnSelectAll and
 * UnPreSelectAll clear those flags on both sides.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHelper
{

    public static Vector3[] EnemyPos;

    /// <summary>
    /// Holds no state of its own. Every get and set goes to the BattleControl singleton's hero
    /// list, so a list swapped there is the one all methods here see. The first entry is treated as
    /// the main hero.
    /// </summary>
    public static List<CharacterView> HeroViews {
        get {
            return SingletonComponent<BattleControl>.Instance._battleHeroViews;
        }
        set {
            SingletonComponent<BattleControl>.Instance._battleHeroViews = value;
        }
    }
    /// <summary>
    /// Like HeroViews, forwards every read and write to the singleton's enemy list.
    /// </summary>
    public static List<CharacterView> EnemyViews {
        get{
            return SingletonComponent<BattleControl>.Instance._battleEnemyViews;
        }
        set{
            SingletonComponent<BattleControl>.Instance._battleEnemyViews = value;
        }
    }

    /// <summary>
    /// Slot-indexed enemy views used by positional targeting. Entries may be null, and the code
    /// here reads slots 0 to 2.
    /// </summary>
    public static List<CharacterView> EnemySetViews;

    /// <summary>
    /// Turns a target code into the views an action affects. Codes below 100 are simple: 0 is the
    /// source, 1 is the selected view, and 2 is the enemy with the lowest health. Codes from 100 up
    /// are read as three decimal digits, head, body and feet. Head picks the side, body the
    /// selection rule, and feet a count or slot. Any combination with no matching branch returns an
    /// empty list.
    /// </summary>
    public static List<CharacterView> GetActionTarget(CharacterView sourceView ,CharacterView selectView, int targetType)
    {
        List<CharacterView> result = new List<CharacterView>();
        if (targetType < 100)
        {
            if (targetType == 0)
            {
                result.Add(sourceView);
            }
            else if (targetType == 1)
            {
                result.Add(selectView);
            }
            if (targetType == 2)
            {
                // The starting value sits above any expected health. Because the test is a strict
                // less-than, the first enemy among ties is kept, and index 0 is used if no enemy
                // is lower.
                int minHp = 99999;
                int minid = 0;
                for (int i = 0; i < EnemyViews.Count; i++)
                {
                    if (EnemyViews[i].characterInBattleModel.health.GetValue() < minHp)
                    {
                        minHp = EnemyViews[i].characterInBattleModel.health.GetValue();
                        minid = i;
                    }
                }
                result.Add(EnemyViews[minid]);
            }
        }
        else
        {
            // Example: 213 gives head 2, body 1 and feet 3, which means the first three views on
            // the side opposite the source.
            int head = targetType / 100;
            int body = (targetType % 100) / 10;
            int feet = targetType % 10;

            List<CharacterView> targets = null;

            // Head 1 is the source's own side, head 2 the other side, and head 3 the selected
            // view's side. Membership in HeroViews decides the side, and anything that is not a
            // hero counts as an enemy.
            if (head <= 3) {
                if (head == 1)
                {
                    targets = HeroViews.Contains(sourceView) ? HeroViews : EnemyViews;
                }
                else if (head == 2)
                {
                    targets = HeroViews.Contains(sourceView) ?  EnemyViews : HeroViews;
                }
                else if (head == 3) {
                    targets = HeroViews.Contains(selectView) ? HeroViews : EnemyViews;
                }

                // Body 1 takes the first feet entries in list order. With feet 0, nothing is
                // added.
                if (body == 1)
                {
                    for (int i = 0; i < targets.Count; i++)
                    {
                        if (i < feet)
                        {
                            result.Add(targets[i]);
                        }

                    }
                }
                else if (body == 2)
                {
                    // Body 2 centres on the selected view and adds nothing when no view is
                    // selected.
                    if (selectView != null)
                    {
                        if (feet >= targets.Count)
                        {
                            // The result becomes the side's own list object, not a copy, so
                            // changes to it reach the side's list.
                            result = targets;
                        }
                        else if (feet == 1)
                        {
                            result.Add(selectView);
                        } 
                        else if (feet == 2)
                        {

                            // Feet 2 adds the selected view plus whichever other view lies nearer
                            // the pointer. The other views are split into the first one found and
                            // the last one found. The pointer's screen position is converted to a
                            // world point and compared with each view's local position.
                            Vector2 pointerPos = Vector2.one;
                            pointerPos = (Vector2)Camera.main.ScreenToWorldPoint(InputHelper.GetMouseOrTouchPoint());

                            GameObject left = null;
                            GameObject right = null;

                            foreach (var item in targets)
                            {
                                if (item.gameObject != selectView.gameObject)
                                {
                                    if (left == null)
                                    {
                                        left = item.gameObject;
                                    }
                                    else
                                    {
                                        right = item.gameObject;
                                    }
                                }
                            }

                            float dis1 = Vector3.Distance(left.transform.localPosition, pointerPos);
                            float dis2 = Vector3.Distance(right.transform.localPosition, pointerPos);

                            // On equal distances the right view is chosen.
                            if (dis1 < dis2)
                            {
                                result.Add(selectView.gameObject.GetComponent<CharacterView>());
                                result.Add(left.GetComponent<CharacterView>());
                            }
                            else
                            {
                                result.Add(selectView.gameObject.GetComponent<CharacterView>());
                                result.Add(right.GetComponent<CharacterView>());
                            }


                        }
                    }
                }
                else if (body == 3)
                {
                    // Body 3 copies the side, then removes random entries until feet remain. When
                    // feet is at least the count, removeCount is zero or negative and nothing is removed.
                    result = new List<CharacterView>(targets);

                    int removeCount = result.Count - feet;
                    for (int i = 0; i < removeCount; i++)
                    {
                        // Each pass picks a position with Utils_Mathf.Range over the current count
                        // and removes that entry, so the list shrinks by one per pass.
                        result.Remove(result[Utils_Mathf.Range(0, result.Count)]);
                    }
                }
                else if (body == 4)
                {
                    // Body 4 works on EnemySetViews slots around the selected view and ignores the
                    // side chosen by head. An odd feet adds the selected view and drops to the
                    // even value. Then 4 adds the previous slot, 2 adds the next slot, and 6 adds
                    // both. Example: 245 adds the selected view and the slot before it.
                    if (feet % 2 == 1)
                    {
                        result.Add(selectView);
                        feet--;
                    }

                    int index = EnemySetViews.IndexOf(selectView);

                    if (feet == 6 || feet == 4)
                    {
                        // A neighbour is added only when its slot exists and is not null. The
                        // next-slot check accepts indices 0 and 1 only, so slot 2 never gets a
                        // next neighbour.
                        if (index > 0 && EnemySetViews[index - 1] != null)
                        {
                            result.Add(EnemySetViews[index - 1]);
                        }
                    }

                    if (feet == 6 || feet == 2)
                    {
                        if (index < 2 && EnemySetViews[index + 1] != null)
                        {
                            result.Add(EnemySetViews[index + 1]);
                        }
                    }

                }
            }
            else if (head == 4)
            {
                // Head 4 spans both sides, heroes first and then enemies. Body 4 takes everyone,
                // and body 3 keeps feet random views from the combined list.
                if (body == 4)
                {
                    for (int i = 0; i < HeroViews.Count; i++)
                    {
                        result.Add(HeroViews[i]);
                    }
                    for (int i = 0; i < EnemyViews.Count; i++)
                    {
                        result.Add(EnemyViews[i]);
                    }
                }
                if (body == 3)
                {
                    for (int i = 0; i < HeroViews.Count; i++)
                    {
                        result.Add(HeroViews[i]);
                    }
                    for (int i = 0; i < EnemyViews.Count; i++)
                    {
                        result.Add(EnemyViews[i]);
                    }
                    int removeCount = result.Count - feet;
                    for (int i = 0; i < removeCount; i++)
                    {
                        result.Remove(result[Utils_Mathf.Range(0, result.Count)]);
                    }
                }
            }
            else if (head == 5)
            {
                // Head 5 names a fixed slot in feet: 0 is the main hero, and 1 to 3 are
                // EnemySetViews slots 0 to 2. Example: 513 picks EnemySetViews[2].
                if (feet == 0)
                {
                    result.Add(HeroViews[0]);
                }
                else if (feet == 1)
                {
                    result.Add(EnemySetViews[0]);
                }
                else if (feet == 2)
                {
                    result.Add(EnemySetViews[1]);
                }
                else if (feet == 3)
                {
                    result.Add(EnemySetViews[2]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Builds the group to highlight before a target is chosen. Unlike GetActionTarget, targetType
    /// here is a single value, not a three-digit code. 0 is the main hero, 1 the first enemy, 2 all
    /// enemies, 3 and 4 every hero followed by every enemy, and 5 a fixed slot chosen by num, as in
    /// GetActionTarget's head 5. Other values give an empty list.
    /// </summary>
    public static List<CharacterView> GetPreSelectGroup(int targetType, int num)
    {
        List<CharacterView> result = new List<CharacterView>();
        if (targetType == 0)
        {
            result.Add(HeroViews[0]);
        }
        else
        {
            int head = targetType;
            if (head == 1)
            {
                // num is overwritten with 1, so this branch adds at most the first enemy, and
                // nothing when there are no enemies.
                num = 1;

                if (num > EnemyViews.Count)
                {
                    num = EnemyViews.Count;
                }

                for (int i = 0; i < num; i++)
                {
                    result.Add(EnemyViews[i]);
                }
            }
            else if (head == 2)   //全部敌人
            {
                // Returns the enemy list object itself rather than a copy.
                result = EnemyViews;
            }
            else if (head == 3)   // 全部英雄 + 全部敌人
            {
                for (int i = 0; i < HeroViews.Count; i++)
                {
                    result.Add(HeroViews[i]);
                }
                for (int i = 0; i < EnemyViews.Count; i++)
                {
                    result.Add(EnemyViews[i]);
                }
            }
            else if (head == 4)    // 敌我双方
            {
                for (int i = 0; i < HeroViews.Count; i++)
                {
                    result.Add(HeroViews[i]);
                }
                for (int i = 0; i < EnemyViews.Count; i++)
                {
                    result.Add(EnemyViews[i]);
                }
            } else if (head == 5)
            {
                if (num == 0)
                {
                    result.Add(HeroViews[0]);
                }
                else if (num == 1)
                {
                    result.Add(EnemySetViews[0]);
                }
                else if (num == 2)
                {
                    result.Add(EnemySetViews[1]);
                }
                else if (num == 3)
                {
                    result.Add(EnemySetViews[2]);
                }
            } else if (head == 6)
            {

            }
          }
        return result;
    }

    /// <summary>
    /// Flags each view in the given group as selected. Views outside the group are left as they
    /// are, so UnSelectAll is what clears an earlier selection.
    /// </summary>
    public static void Select(List<CharacterView> GetPreSelectGroup)
    {
        foreach (var item in GetPreSelectGroup)
        {
            item.OnSelect(true);
        }
    }

    public static void UnSelectAll()
    {
        foreach (var item in HeroViews)
        {
            item.OnSelect(false);
        }
        foreach (var item in EnemyViews)
        {
            item.OnSelect(false);
        }
    }

    /// <summary>
    /// Marks every hero and enemy outside the group as not pre-selectable. It only ever sets the
    /// flag, so a view that belongs to a later group keeps the flag until UnPreSelectAll clears
    /// both sides.
    /// </summary>
    public static void PreSelect(List<CharacterView> GetPreSelectGroup)
    {
        foreach (var view in HeroViews)
        {
            if (!GetPreSelectGroup.Contains(view))
            {
                view.OnCanNotPreSelect(true);
            }
        }
        foreach (var view in EnemyViews)
        {
            if (!GetPreSelectGroup.Contains(view))
            {
                view.OnCanNotPreSelect(true);
            }
        }
    }

    public static void UnPreSelectAll()
    {
        foreach (var item in HeroViews)
        {
            item.OnCanNotPreSelect(false);
        }
        foreach (var item in EnemyViews)
        {
            item.OnCanNotPreSelect(false);
        }
    }
    /// <summary>
    /// 独一无二的主角
    /// </summary>
    public static CharacterView GetHeroView()
    {
        if (HeroViews == null || HeroViews.Count == 0)
        {
            return null;
        }
        return HeroViews[0];
    }

    /// <summary>
    /// Returns the main hero's model from one of three sources. In battle it is the live first hero
    /// view. While an adventure is running, or an end-of-trip or end-of-arena view is initialised,
    /// it is AdventureData. Otherwise it is a model built from the current skin, with maxHealth
    /// passed for both health arguments. That last branch creates a new instance on every call.
    /// </summary>
    public static CharacterInBattleModel GetHeroData()
    {

        if (Global.Inbattle)
        {
            if (HeroViews == null || HeroViews.Count == 0)
            {
                return null;
            }
            return HeroViews[0].characterInBattleModel;
        }
        else
        {
            if (Global.InAdventure || ViewBase<EndoftripView>.isInit || ViewBase<EndofarenaView>.isInit)
            {
                return AdventureData.heroData;
            }
            else
            {
                return new CharacterInBattleModel(CharacterDictionary.GetParam(Global.CurrentSelectSkin.CharacherID), Global.CurrentSelectSkin.maxHealth, Global.CurrentSelectSkin.maxHealth);
            }
        }
    }

    /// <summary>
    /// Finds the view holding the given model by comparing with ==. The model from GetHeroData is
    /// checked first. Otherwise all enemies are scanned without stopping, so if several match the
    /// last one wins, and null is returned when none matches.
    /// </summary>
    public static CharacterView GetCharacterViewByModel(CharacterInBattleModel characterInBattleModel)
    {
        CharacterView characterView = null;
        if (characterInBattleModel == GetHeroData())
        {
            characterView = GetHeroView();
        }
        else
        {
            for (int i = 0; i < EnemyViews.Count; i++)
            {
                if (characterInBattleModel == EnemyViews[i].characterInBattleModel)
                {
                    characterView = EnemyViews[i];
                }
            }
        }
        return characterView;
    }

    /// <summary>
    /// Same lookup as GetCharacterViewByModel, but it matches on each view's healthBar, and the
    /// hero is read through GetHeroView.
    /// </summary>
    public static CharacterView GetCharacterViewByStateBar(CharacterStateBar characterStateBar)
    {
        CharacterView characterView = null;
        if (characterStateBar == GetHeroView().healthBar)
        {
            characterView = GetHeroView();
        }
        else
        {
            for (int i = 0; i < EnemyViews.Count; i++)
            {
                if (characterStateBar == EnemyViews[i].healthBar)
                {
                    characterView = EnemyViews[i];
                }
            }
        }
        return characterView;
    }

    /// <summary>
    /// Sends the first trigger to every hero and the second trigger to every enemy. Both lists are
    /// copied with ToArray first, so listeners that add or remove views during the call do not
    /// disturb the loops.
    /// </summary>
    public static void CallAllCharacter(EventTriggerEnum eventTriggerEnum1, EventTriggerEnum eventTriggerEnum2, BattleCardModel card = null, HighAction higherEffect = null)
    {
        // An exception from any hero stops the remaining heroes and is swallowed without logging.
        // The enemy pass still runs.
        try
        {
            var heroSnapshot = HeroViews.ToArray();
            foreach (var item in heroSnapshot)
            {
                // Heroes receive the hero model's RefreshConditions as their callback. Enemies
                // receive none.
                item.characterInBattleModel.EventListener(eventTriggerEnum1, item, item, card, higherEffect, GetHeroData().RefreshConditions);
            }
        }
        catch
        {
        }

        try
        {
            var enemySnapshot = EnemyViews.ToArray();
            foreach (var item in enemySnapshot)
            {
                if (item != null)
                {
                    // Each enemy has its own try, so a failing listener is logged and the
                    // remaining enemies still get the event. Null entries are skipped.
                    try
                    {
                        item.characterInBattleModel.EventListener(eventTriggerEnum2, item, item, card, higherEffect, null);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Same broadcast as the overload above, but heroes receive CallBack. The snapshots here are
    /// taken outside the try blocks, so a failure while copying is not caught.
    /// </summary>
    public static void CallAllCharacter(EventTriggerEnum eventTriggerEnum1, EventTriggerEnum eventTriggerEnum2, BattleCardModel card, HighAction higherEffect, UnityEngine.Events.UnityAction CallBack)
    {
        var heroSnapshot = HeroViews.ToArray();
        try
        {
            foreach (var item in heroSnapshot)
            {
                item.characterInBattleModel.EventListener(eventTriggerEnum1, item, item, card, higherEffect, CallBack); 
            }
        }
        catch
        {
            // If the hero pass throws, CallBack is invoked here so that whatever waits on it can
            // still proceed. The exception itself is not logged.
            if (CallBack != null)
            {
                CallBack();
            }
        }

        var enemySnapshot = EnemyViews.ToArray();
        try
        {
            foreach (var item in enemySnapshot)
            {
                if (item != null)
                {
                    try
                    {
                        item.characterInBattleModel.EventListener(eventTriggerEnum2, item, item, card, higherEffect, null);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns a crit level from the card's keywords. CK_Crit400, CK_Crit300, CK_Crit250 and
    /// CK_Crit give 4, 3, 2 and 1, checked from the most specific down and stopping at the first
    /// match. A null card or one with none of these gives 0.
    /// </summary>
    public static int ChecckCrit(CharacterView characterView,Card card, HighAction highAction, int type = 0)
    { 
        int critlv = 0;
        if (card != null && card.KeyWords.Contains("CK_Crit400"))
        {
            critlv = 4;
        }
        else if (card != null && card.KeyWords.Contains("CK_Crit300"))
        {
            critlv = 3;
        }
        else if (card != null && card.KeyWords.Contains("CK_Crit250"))
        {
            critlv = 2;
        }
        else if (card != null && card.KeyWords.Contains("CK_Crit"))
        {
            critlv = 1;
        }
        // An AK_Crit action keyword sets the level to 1 after the card check, replacing any higher
        // card level. For example, a CK_Crit400 card with this action returns 1.
        if (highAction.Keywords.Contains("AK_Crit"))
        {
            critlv = 1;
        }
        return critlv;
    }

    /// <summary>
    /// Picks one action to represent the group and returns a display type through the out
    /// parameter. Damage outranks armor, which outranks health changes and buffs. The first action
    /// of the highest rank seen is kept, and otherwise the first element is returned. The type
    /// comes from the flags at the end and stays 3 when no branch sets it.
    /// </summary>
    public static HighAction GetMainAction(HighAction[] highActions, out int type)
    {
        type = 3; 

        HighAction result = highActions[0];
        bool haveDamage = false;
        bool havashield = false;
        bool haveHp = false ;
        bool havesb1 = false;
        bool havesc1 = false;
        bool havesont = false;
        bool havedizziness = false;

        foreach (var highAction in highActions)
        {
            // Actions that CheckBuff does not treat as buffs are classified by the name of their
            // first base action. Two separate chains run. The first handles damage and armor. The
            // second handles health, and its final else sets havesont for any name it does not
            // list, including damage and armor names.
            if (!CharacterInBattleModel.CheckBuff(highAction))
            {
                //伤害动作
                if (highAction.BaseAction1[0].name == "TB_Damage_Skill" || highAction.BaseAction1[0].name == "TB_Damage_Melee" || highAction.BaseAction1[0].name == "TB_Damage_Range")
                {
                    if (!haveDamage)
                    {
                        result = highAction;
                        
                    }
                    haveDamage = true;
                }
                //护盾
                else if (highAction.BaseAction1[0].name == "TB_AddArmor")
                {
                    if (!haveDamage && !havashield)
                    {
                        result = highAction;
                    }
                    havashield = true;
                }

                //加减血量动作
                if (highAction.BaseAction1[0].name == "TB_AddHealth")
                {
                    if (!haveDamage && !havashield && !haveHp)
                    {
                        result = highAction;
                    }
                    haveHp = true;
                    havesb1 = true;
                }
                else if (highAction.BaseAction1[0].name == "TB_LoseHealth")
                {
                    if (!haveDamage && !havashield && !haveHp)
                    {
                        result = highAction;
                    }
                    haveHp = true;
                    havesc1 = true;
                }

                //其他加减益动作
                else if (highAction.BaseAction1[0].name == "TH_LoseMoney" || highAction.BaseAction1[0].name == "TD_Common_AddNewCard" || highAction.BaseAction1[0].name == "TD_Common_AddNewCardByRandom" || highAction.BaseAction1[0].name == "TB_LoseArmor" || highAction.BaseAction1[0].name == "TH_LoseAmmo")
                {
                    haveHp = true;
                    havesc1 = true;
                }
                else if (highAction.BaseAction1[0].name == "TB_Dizziness")
                {
                    havedizziness = true;
                }
                //其他动作
                else
                {
                    havesont = true;
                }
            }
            else
            {
                //debuff为主显示
                if (!haveDamage && !havashield && !haveHp)
                {
                    result = highAction;
                }
                haveHp = true;
               
                // Buffs count as health changes. A BuffTarget whose hundreds digit is 2 sets
                // havesc1, and any other sets havesb1.
                if (highAction.BuffTarget / 100 == 2)
                {
                    havesc1 = true;
                }
                else  //有时debuff是给自身加的检测是否为特殊类型
                {
                    havesb1 = true;
                }
            }

        }
        // Example: armor, then melee damage. The armor action is kept first, then replaced by the
        // damage action because no damage had been seen yet. havesc1 stays false, so type is 1;
        // with havesc1 set it would be 2.
        if (haveDamage)
        {
            type = havesc1 ? 2 : 1;
        }
        else if (havashield)
        {
            // Armor gives 3, or 4 when havesb1 is set.
            type = havesb1 ? 4 : 3;
        }
        else if (haveHp)
        {
            // Both checks run, so when both flags are set the type ends as 6.
            if (havesb1)
            {
                type = 5;
            } 
            if (havesc1)
            {
                type = 6;
            }
        }else if (havedizziness)
        {
            // Dizziness gives 9 only when no damage, armor or health flag was set. Any other
            // action gives 7.
            type = 9;
        }
        else if (havesont)
        {
            type = 7;
        }

        return result;
    }
}
