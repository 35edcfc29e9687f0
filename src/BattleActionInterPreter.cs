using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Reached through the SingletonComponent base; it starts all of its effect coroutines with its own
/// StartCoroutine, so the sequences run on this component and stop with it if it is disabled or
/// destroyed.
/// </summary>
public class BattleActionInterPreter : SingletonComponent<BattleActionInterPreter>
{
	/// <summary>
	/// Set to true when InterPreterMultiHighAction starts and back to false when it finishes. Being
	/// one static flag, it is cleared by whichever sequence ends first, even if another sequence
	/// started meanwhile is still running.
	/// </summary>
	public static bool isAction = false;
	#region 游戏效果标签
	/// <summary>
	/// Tags are matched against BaseAction.name in the handler switches, and InterPreterBaseAction
	/// routes on the text before the first underscore, so a new tag has to keep one of the TA, TB,
	/// TC, TD, TE, TH or DR prefixes to reach its handler.
	/// </summary>
	public const string TB_None = "None";
	/// <summary>
	/// Deals value0 to the target through Damage without firing attack events, playing the hurt
	/// animation or rolling a crit, unlike the melee and range damage tags.
	/// </summary>
	public const string TB_Damage_Extra = "TB_Damage_Extra"; 
	public const string TB_Damage_Back = "TB_Damage_Back"; //对自己造成伤害 参数1：伤害值
	public const string TB_Damage_Skill = "TB_Damage_Skill"; //对敌对目标造成卡牌伤害 参数1：伤害值
	public const string TB_Damage_Melee = "TB_Damage_Melee"; //对敌对目标造成近战伤害 参数1：伤害值
	public const string TB_Damage_Range = "TB_Damage_Range"; //对敌对目标造成远程伤害 参数1：伤害值
	public const string TB_SetHealthMax = "TB_SetHealthMax";  //设置最大生命值 参数1：最大生命值
	public const string TB_SetHealthMaxTmp = "TB_SetHealthMaxTmp";  //临时设置最大生命值 参数1：最大生命值
	public const string TB_AddHealth = "TB_AddHealth"; //增加生命值 参数1：增加值
	public const string TB_LoseHealth = "TB_LoseHealth"; //减少生命值 参数1：减少值
	public const string TB_AddArmor = "TB_AddArmor"; //获得护盾值 参数1：护盾值
	public const string TB_LoseArmor = "TB_LoseArmor";  //消耗护盾值 参数1：消耗值
	public const string TB_AddAttackbase = "TB_AddAttackbase";  //为目标增加攻击力基础 参数1：增加值
	public const string TB_RangeAttackbase = "TB_RangeAttackbase";  //为目标增加远程攻击力基础 参数1：增加值
	public const string TB_MeleeAttackbase = "TB_MeleeAttackbase";  //为目标增加近战攻击力基础 参数1：增加值
	public const string TB_AttackTemporary = "TB_AttackTemporary"; //为目标增加攻击力战内 参数1：增加值 2：来源
	public const string TB_AddAttackFactor = "TB_AddAttackFactor";  //为目标增加攻击力倍率 参数1：增加倍率
	public const string TB_RangeAttackTemporary = "TB_RangeAttackTemporary"; //为目标增加远程攻击力战内 参数1：增加值 2：来源
	public const string TB_RangeAttacFactor = "TB_RangeAttacFactor";  //为目标增加远程攻击力倍率 参数1：增加倍率
	public const string TB_MeleeAttackTemporary = "TB_MeleeAttackTemporary"; //为目标增加近战攻击力战内 参数1：增加值 2：来源
	public const string TB_MeleeAttackFactor = "TB_MeleeAttackFactor";  //为目标增加近战攻击力倍率 参数1：增加倍率
	public const string TB_CritAttack = "TB_CritAttack"; //目标累计暴击效果 参数1：增加值 2：回复几率
	public const string TB_CritMeleeAttack = "TB_CritMeleeAttack"; //目标累计近战暴击效果 参数1：增加值 2：回复几率
	public const string TB_CritRangeAttack = "TB_CritRanleAttack"; //目标累计远程暴击效果 参数1：增加值 2：回复几率
	public const string TB_AddArmorbase = "TB_AddArmorbase"; //为目标增加护盾值基础 参数1：增加值
	public const string TB_AddArmorFactor = "TB_AddArmorFactor"; //为目标增加护盾值倍率 参数1：增加倍率
	public const string TB_AddHealthbase = "TB_AddHealthbase";  //为目标增加生命值基础 参数1：增加值
	public const string TB_AddHealthFactor = "TB_AddHealthFactor"; //为目标增加生命值倍率 参数1：增加倍率
	public const string TB_Dizziness = "TB_Dizziness";  //为目标设置眩晕 参数1：眩晕数
	public const string TB_PlayAnimation = "TB_PlayAnimation";  //播放动画 参数1： 动画名称
	public const string TB_ClearAllCondition = "TB_ClearAllCondition"; //清空目标所有效果
	public const string TB_PlayVfx = "TB_PlayVfx"; //播放特效 参数1：特效名称
	//TE=TargetEnemy目标类型为敌对目标的效果
	public const string TE_Push = "TE_Push"; //推开
	/// <summary>
	/// Push and pull both go through MoveEnemy; push moves the target toward a higher enemy slot
	/// index and pull toward a lower one.
	/// </summary>
	public const string TE_Pull = "TE_Pull"; //拉近
	public const string TE_UpdateCharacter = "TE_UpdateCharacter"; //更换图形 参数1：新图形id
	public const string TE_UpgradeCharacter = "TE_UpgradeCharacter"; //升级敌人  参数1：新的敌人id
	public const string TE_InsertAction = "TE_InsertAction";//动态插入行动 参数1：插入动作id
	public const string TE_EnemyFriend = "TE_EnemyFriend"; //动态添加敌人 参数1：敌人类型 2：初始血量 3：初始护盾
	public const string TE_EnemyRunAway = "TE_EnemyRunAway"; //敌人逃跑
	public const string TE_ChangeMoveState = "TE_ChangeMoveState"; //改变可否移动状态
	public const string TE_RemoveAction = "TE_RemoveAction"; //移除行动
	//TA=TargetAction目标类型为对行动的效果
	public const string TA_ChangeActionDuration = "TA_ChangeActionDuration";  //改变触发的效果的持续时间 参数1：改变后的持续时间
	public const string TA_ChangeBuffDuration = "TA_ChangeBuffDuration"; //改变其他效果持续时间  参数1：目标效果ID  参数2：改变后的持续时间
	public const string TA_AddAction = "TA_AddAction"; //添加行动 参数1：目标效果ID  参数2：改变后的持续时间
	public const string TA_AddCondition = "TA_AddCondition";  //添加状态 参数1：效果ID 参数2：持续时间
	public const string TA_RemoveBuff = "TA_RemoveBuff"; //让目标效果失效 参数1：目标效果ID
	public const string TA_PlayRemoveBuff = "TA_PlayRemoveBuff"; //在目标播放一个可以消除当前BUFF的特效
	public const string TA_DefenseBuff = "TA_DefenseBuff"; //防止BUFF持续时间减少
	public const string TA_ConsumeBuff = "TA_ConsumeBuff"; //减少目标行动持续时间 参数1：目标效果ID 参数2：持续时间
	public const string TA_AddKeyword = "TA_AddKeyword"; //!改变行动效果的关键词 添加关键词 参数1：关键词
	//TC=TargetConditionAction目标类型为对手牌效果） 
	public const string TC_Consume = "TC_Consume";  //本次战斗消耗
	public const string TC_Destroy = "TC_Destroy";  //从包含该牌的卡组中永久移除
	public const string TC_Transform = "TC_Transform"; //转化为其他卡牌 参数1：改变后的卡片ID
	public const string TC_AddKeyword = "TC_AddKeyword"; //改变卡牌的属性 添加关键词 参数1：关键词
	public const string TC_FreeAmmo = "TC_FreeAmmo"; //改变卡牌的属性 添加免费弹数 参数1：关键词
	public const string TC_FreeAmmoTemporary = "TC_FreeAmmoTemporary"; //改变卡牌的属性 添加免费弹数（本次战斗） 参数1：关键词
	public const string TC_CloneCard = "TC_CloneCard"; //复制一张卡牌并放入指定牌库
	public const string TC_UpgradeCard = "TC_UpgradeCard"; //升级一张卡牌
	public const string TC_ChangeCardState = "TC_ChangeCardState"; //移动一张卡片状态到指定牌库
	//TD=TargetDeck目标类型为对卡组效果
	public const string TD_Deck_ScrambleSort = "TD_Deck_ScrambleSort"; //重置抽牌堆
	public const string TD_Deck_GetTheTop = "TD_Deck_GetTheTop"; //从抽牌堆将指定张数牌移动到指定牌库 参数1：数量 2：目标牌库
	public const string TD_Deck_DealCard = "TD_Deck_DealCard"; //从抽牌堆发指定数量的牌到 参数1：数量
	public const string TD_Deck_DrawCard = "TD_Deck_DrawCard"; //从抽牌堆抽指定数量的牌 参数1：数量
	public const string TD_Transform = "TD_Transform"; //转化手牌中的牌 参数1：目标数量 2：目标类型  3：转化为的类型
	public const string TD_FreeAmmo = "TD_FreeAmmo"; //多张卡减费 参数1：张数 2：目标类型 3：减费类型(0恒定 ) 4：减费类型(0Card本回合 1IN战斗) 5：大小
	public const string TD_Hand_DropSomeCard = "TD_Hand_DropSomeCard"; //弃牌 参数1：弃牌数量 2：CanBeBack 3：darwRandom(0选择 1随机) 4：cardType 5：EndMove
	public const string TD_Hand_ConsumeSomeCard = "TD_Hand_ConsumeSomeCard"; //消耗卡牌
	public const string TD_Hand_Upgrade = "TD_Hand_Upgrade"; //升级卡牌 参数1：数量 2：目标牌库 3：目标类型（0无视 1攻击 2技能 3能力） 4：选择/随机
	public const string TD_Hand_Clone = "TD_Hand_Clone"; //复制手牌 参数1：数量 2：目标类型（0无视 1攻击 2技能 3能力） 4：选择/随机
	public const string TD_Hand_Fusion = "TD_Hand_Fusion"; //融卡 参数1：数量 2：目标类型（0无视 1攻击 2技能 3能力） 4：选择/随机
	public const string TD_Common_AddNewCardForever = "TD_Common_AddNewCardForever"; //添加卡到牌库 参数1：卡牌ID 参数2：目标牌组
	public const string TD_Common_AddNewCardByRandom = "TD_Common_AddNewCardByRandom"; //添加卡到牌库 参数1：卡牌数量 参数2：卡牌类型 参数3：卡池 参数4：目标牌组
	public const string TD_Common_AddNewCard = "TD_Common_AddNewCard"; //添加卡到牌库 参数1：卡牌ID 参数2：卡托ID 参数3：目标牌组
	public const string TD_Common_GetOneCard = "TD_Common_GetOneCard"; //获取卡牌 参数1：卡牌Id 参数2：移动类型 参数3：目标牌组  参数4：(0玩家选 1随机
	public const string TD_Common_ChangeCardState = "TD_Common_ChangeCardState"; //改变卡牌状态 参数1：卡牌(0是传进来的卡牌) 参数2：移动类型 参数3：目标牌组
	//TH=TargetHandle目标类型为对收到的指令效果
	public const string TH_AddAmmo = "TH_AddAmmo"; //回复弹药 参数1：数值
	public const string TH_AddAmmoMax = "TH_AddAmmoMax"; //增加弹药上限 参数1：数值
	public const string TH_LoseAmmoMax = "TH_LoseAmmoMax"; //减少弹药上限 参数1：数值 
	public const string TH_LoseAmmo = "TH_LoseAmmo"; //减少弹药 参数1：数值
	public const string TH_FreeAmmo = "TH_FreeAmmo"; //免费使用弹药 参数1：数值
	public const string TH_UseAmmo = "TH_UseAmmo"; //消耗弹药 参数1：数值
	public const string TH_AddMoney = "TH_AddMoney"; //增加金钱 参数1：数值
	public const string TH_LoseMoney = "TH_LoseMoney"; //减少金钱 参数1：数值
	public const string TH_ReplcaeRelics = "TH_ReplcaeRelics"; //替换遗物 参数1：被替换遗物 2：替换的内容
	public const string TH_RemoveRelics = "TH_RemoveRelics"; //移除遗物 参数1：被替换
	public const string TH_RemoveHideRelics = "TH_RemoveHideRelics"; //移除隐藏遗物 参数1：被替换
	public const string TH_RunAway = "TH_RunAway"; //逃离战斗
	public const string TH_EndBattle = "TH_EndBattle"; //当前战斗结束
	public const string TH_EndTurn = "TH_EndTurn"; //结束当前回合
	public const string TH_RelicsActivation = "TH_RelicsActivation"; //显示遗物激活提示
	//DR_Actions 数据行动
	public const string DR_Fight_AddData = "DR_Fight_AddData"; //为战斗数据添加数据（如果数据存在则更改它） 参数1：添加的数据名称 2：数据值
	public const string DR_Fight_UpdateData = "DR_Fight_UpdateData"; //为战斗数据增加数据更改（如果数据不存在则添加它） 参数1：添加的数据名称 2：数据值
	public const string DR_Adventure_AddData = "DR_Adventure_AddData"; //为地图数据添加数据（如果数据存在则更改它） 参数1：添加的数据名称 2：数据值
	public const string DR_Adventure_UpdateData = "DR_Adventure_UpdateData"; //为地图数据增加数据更改（如果数据不存在则添加它） 参数1：添加的数据名称 2：数据值
	public const string DR_Fight_GetValueThenRemove = "DR_Fight_GetValueThenRemove"; //取出战斗数据并移除 参数1：数据名称
	public const string DR_Adventure_GetValueThenRemove = "DR_Adventure_GetValueThenRemove"; //取出地图数据并移除 参数1：数据名称
	public const string DR_Fight_AddSpeData = "DR_Fight_AddSpeData"; //为卡牌单独增加战斗数据
	public const string DR_Adventure_AddSpeData = "DR_Adventure_AddSpeData"; //为卡牌单独增加地图数据
	public const string DR_Fight_UpdateSpeData = "DR_Fight_UpdateSpeData"; //为卡牌单独更改战斗数据
	public const string DR_Adventure_UpdateSpeData = "DR_Adventure_UpdateSpeData"; //为卡牌单独更改地图数据
	/// <summary>
	/// The key this tag writes is formed in DR_Inter from the trigger card's ID, its deck ID and
	/// the high action ID.
	/// </summary>
	public const string DR_Fight_UpdateHighActionValue = "DR_Fight_UpdateHighActionValue"; //更新HighAction已结算的值
	#endregion
	/// <summary>
	/// Evaluates the tree's Determine with the source, the optional selected character and the
	/// card, then takes middleActions1 when it holds and middleActions2 otherwise, and runs that
	/// array through InterPreterMultiHighAction as a coroutine. When the chosen array is null or
	/// empty nothing is started and CallBack, if given, is invoked at once; the sequence never runs
	/// with an empty array, so isAction is left untouched in that case.
	/// </summary>
	public void InterPreterHighActionTree(HighActionTree highActionTree, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel card, UnityAction CallBack)
	{
		// The branch is picked once for the whole tree before any action runs, so state changed by
		// the actions does not switch which array is used partway through.
		HighAction[] highActions = DetermineInterPreter.InterPreter(highActionTree.Determine, sourceCharacter.characterInBattleModel, SelectCharacter == null ? null : SelectCharacter.characterInBattleModel, card, null) ?
			highActionTree.middleActions1 : highActionTree.middleActions2;
		if (highActions == null || highActions.Length == 0)
		{
			if (CallBack != null)
			{
				CallBack();
				return;
			}
		}
		else
			StartCoroutine(InterPreterMultiHighAction(highActions, sourceCharacter, SelectCharacter, card, CallBack));
	}
	/// <summary>
	/// Runs high actions strictly in order, waiting on actionOver before moving to the next.
	/// Immediate actions are cloned, given the card's keywords and run through
	/// InterPreterHighAction; actions that CharacterInBattleModel.CheckBuff accepts are cloned per
	/// target, given a duration computed for that target and registered with AddListener. After the
	/// last action it fires ActionsFinish on the source, refreshes the hero's conditions, clears
	/// isAction and invokes CallBack.
	/// </summary>
	public IEnumerator InterPreterMultiHighAction(HighAction[] highActions, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel card, UnityAction CallBack)
	{
		isAction = true;
		// Shared with the completion lambdas below; it is reset before every action so the wait at
		// the end of the loop body blocks until the current action reports back.
		bool actionOver = false;
		for (int i = 0; i < highActions.Length; i++)
		{
			actionOver = false;
			// Chooses between running the action now and attaching it as a lasting condition on
			// its buff targets.
			if (!CharacterInBattleModel.CheckBuff(highActions[i]))
			{
				// The clone, not the array element, is what InterPreterHighAction and its handlers
				// write to (Keywords, actionWorkTime, currentWordActionValue, BuffDuration).
				HighAction newHighAction = HighActionTree.CloneHighAction(highActions[i]);
				if (card != null)
					newHighAction.Keywords = newHighAction.Keywords.Union(card.Card.KeyWords).ToList();
				// The clone is passed as both the running action and TriggerAction, so TA handlers
				// that edit TriggerAction (durations, keywords, name) act on this same clone.
				StartCoroutine(InterPreterHighAction(newHighAction, sourceCharacter, SelectCharacter, card,newHighAction, () =>
				{
					actionOver = true;
				}));
			}
			else
			{
				//设定技能持续时间
				CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highActions[i].BuffTarget).ToArray();
				// Targets come from BuffTarget, not ActionTarget; every non-null target gets its
				// own clone, so duration changes on one target's copy do not reach another's.
				foreach (CharacterView targetView in targetViews)
				{
					if (targetView != null)
					{
						actionOver = false;
						HighAction newHighAction = HighActionTree.CloneHighAction(highActions[i]);
						// The duration expression is evaluated with this target's model as the
						// second argument, so the same action can last a different number of turns
						// on different targets.
						newHighAction.BuffDuration = AttributeInterPreter.ConvorStringToInt(newHighAction.PreBuffDuration, sourceCharacter.characterInBattleModel, targetView.characterInBattleModel, null, newHighAction);
						// An exception from AddListener is swallowed without a log and only marks
						// the step finished, so a failing listener cannot leave the sequence
						// waiting forever.
						try
						{
							targetView.characterInBattleModel.AddListener(newHighAction, sourceCharacter, targetView,card, () =>
							{
								actionOver = true;
							});
						}
						catch
						{
							actionOver = true;
						}
						// Waits per target, so listeners are added one at a time in target order.
						yield return new WaitUntil(() => actionOver == true);
					}
				}
				// Marks the buff step done after the target loop; with no targets, or only null
				// ones, the outer wait passes at once.
				actionOver = true;
			}
			// For immediate actions this is where the sequence waits for InterPreterHighAction's
			// callback before starting the next action.
			yield return new WaitUntil(() => actionOver == true);
		}
		// Fired once per sequence after all actions, with the source as both source and target.
		sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.ActionsFinish, sourceCharacter, sourceCharacter, card);
		// Refreshes the hero's conditions after every sequence, whoever the source was.
		BattleHelper.GetHeroData().RefreshConditions();
		isAction = false;
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// Plays an optional preheating effect, waits StartDelay, decodes VfxType, resolves targets
	/// from ActionTarget and computes actionWorkTime as the repeat count. It then calls
	/// InterPreterBaseAction for every repeat and live target, waiting for each call to complete,
	/// with the ordering, effect placement and event firing chosen by VfxType. CallBack runs after
	/// the last hit; with a repeat count of zero or less no base action runs but CallBack is still
	/// invoked.
	/// </summary>
	public IEnumerator InterPreterHighAction(HighAction highAction, CharacterView sourceCharacter, CharacterView SelectCharacter, BattleCardModel TriggerCard,HighAction TriggerAction, UnityAction CallBack)
	{
		if (!string.IsNullOrEmpty(highAction.PreheatingVfx))
        {
            // PreheatingVfxPos 1 places the effect on the source; any other value uses the enemy
            // in slot index 1 of EnemySetViews.
            Vector3 pos = highAction.PreheatingVfxPos == 1 ? sourceCharacter.transform.position : BattleHelper.EnemySetViews[1].transform.position;
            EffectManager.CreateEffect(highAction.PreheatingVfx, pos, Quaternion.identity, null);
		}
		if (highAction.StartDelay > 0)
			yield return new WaitForSeconds(highAction.StartDelay);
		// Tens digit picks the loop order, units digit the effect placement: VfxType 23 gives
		// vfxTimes 2 and vfxType 3, and since the target-first branch has only case 2 and default,
		// that 3 falls through to default there.
		int vfxTimes = highAction.VfxType / 10;
		int vfxType = highAction.VfxType % 10;

		// Targets are resolved once here; only units digit 3 in the repeat-first branch resolves
		// them again on every repeat.
		CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highAction.ActionTarget).ToArray();
		// Keyword snapshot taken before any hit; it is copied back into highAction.Keywords before
		// every base action call, so keywords added during one hit (for example by TA_AddKeyword
		// on this same action) are gone by the next hit.
		List<string> highActionKeyword = new List<string>(highAction.Keywords);

		// The repeat count is evaluated once per run from PreActionWorkTime and stored on the
		// action, so expressions evaluated during the hits can read it.
		highAction.actionWorkTime = AttributeInterPreter.ConvorStringToInt(highAction.PreActionWorkTime, sourceCharacter == null ? null : sourceCharacter.characterInBattleModel,
			SelectCharacter == null ? null : SelectCharacter.characterInBattleModel, TriggerCard, highAction,TriggerAction);
        // Any tens digit other than 2 runs repeats in the outer loop and targets in the inner
        // loop, so all targets are hit once before the second repeat starts.
        if (vfxTimes != 2)
        {
            switch (vfxType)
            {
                // Units digit 1 and all unmatched digits play TargetVfx on a target only when
                // Determine holds for it; the base action branch is chosen again inside
                // InterPreterBaseAction, so this check only gates the effect.
                case 1:
                default:
                    for (int j = 0; j < highAction.actionWorkTime; j++)
                    {
                        for (int i = 0; i < targetViews.Length; i++)
                        {
                            // Checked per hit, so a target killed by an earlier hit is skipped
                            // afterwards, and hits stop once the source is dead or null.
                            if (targetViews[i] != null && !targetViews[i].characterInBattleModel.isDead && sourceCharacter != null && !sourceCharacter.characterInBattleModel.isDead)
                            {
                                bool deterRet = 
                                    DetermineInterPreter.InterPreter(highAction.Determine, sourceCharacter.characterInBattleModel, targetViews[i].characterInBattleModel, TriggerCard, highAction,TriggerAction);
                                if(deterRet)
                                {
                                    // The effect sits above the target by sprite rect height /
                                    // 200: a 400 pixel tall sprite gives an offset of 2 units,
                                    // with z set to -1.
                                    Vector3 pos = new Vector3(0, targetViews[i].CharacterImage.sprite.rect.height / 200, -1);
                                    CreateEffect(highAction.TargetVfx, targetViews[i], pos, null);
                                }
                                if (highAction.ActionDelay > 0)
                                    yield return new WaitForSeconds(highAction.ActionDelay);
                                // A fresh flag per hit, captured by the lambda, so the wait below
                                // only ends when this hit's base actions have finished.
                                bool baseOver = false;
                                highAction.Keywords = new List<string>(highActionKeyword);
                                InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, () => { baseOver = true; },TriggerAction);
                                yield return new WaitUntil(() => baseOver == true);
                                if (highAction.ActionInterval > 0)
                                    yield return new WaitForSeconds(highAction.ActionInterval);
                            }
                        }
						// EffectWorkOnce fires once per repeat, after the pass over targets, even
						// if every target was skipped.
						sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, highAction);
					}
                    break;
                // Units digit 2 plays one effect per repeat above the enemy in slot index 1
                // instead of per target, and ActionDelay is applied once before the pass rather
                // than before every hit.
                case 2:
                    for (int j = 0; j < highAction.actionWorkTime; j++)
                    {
                        // EnemyPos[1] raised by 2 units; no determine check gates this effect.
                        CreateEffect(highAction.TargetVfx, null, BattleHelper.EnemyPos[1] + new Vector3(0, 2, 0), null);
                        if (highAction.ActionDelay > 0)
                            yield return new WaitForSeconds(highAction.ActionDelay);
                        for (int i = 0; i < targetViews.Length; i++)
                        {
                            if (targetViews[i] != null && !targetViews[i].characterInBattleModel.isDead && sourceCharacter != null && !sourceCharacter.characterInBattleModel.isDead)
                            {
                                bool baseOver = false;
                                highAction.Keywords = new List<string>(highActionKeyword);
                                InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, () => { baseOver = true; },TriggerAction);
                                yield return new WaitUntil(() => baseOver == true);
                            }
                        }
						sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, highAction);
						if (highAction.ActionInterval > 0)
                            yield return new WaitForSeconds(highAction.ActionInterval);
                    }
                    break;
				// Units digit 3 plays the effect on every live target without a determine check
				// and waits ActionDelay before every hit.
				case 3:
					for (int j = 0; j < highAction.actionWorkTime; j++)
					{
						// Resolving again each repeat picks up targets that changed during earlier
						// repeats, such as an enemy moved by MoveEnemy or one added by
						// TE_EnemyFriend.
						targetViews = BattleHelper.GetActionTarget(sourceCharacter, SelectCharacter, highAction.ActionTarget).ToArray();
						for (int i = 0; i < targetViews.Length; i++)
						{
							if (targetViews[i] != null && !targetViews[i].characterInBattleModel.isDead && sourceCharacter != null && !sourceCharacter.characterInBattleModel.isDead)
							{
								Vector3 pos = new Vector3(0, targetViews[i].CharacterImage.sprite.rect.height / 200, -1);
								CreateEffect(highAction.TargetVfx, targetViews[i], pos, null);
								if (highAction.ActionDelay > 0)
									yield return new WaitForSeconds(highAction.ActionDelay);
								bool baseOver = false;
								highAction.Keywords = new List<string>(highActionKeyword);
								InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, () => { baseOver = true; },TriggerAction);
								yield return new WaitUntil(() => baseOver == true);
							}
						}
						sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, highAction);
						if (highAction.ActionInterval > 0)
							yield return new WaitForSeconds(highAction.ActionInterval);
					}
					break;
		}
        }
        else
        {
            // Tens digit 2 runs targets in the outer loop, so one target receives all its repeats
            // before the next target is hit.
            switch (vfxType)
            {
                case 1:
                default:
                    // This branch parents the effect to the target's transform, applies
                    // ActionInterval between targets rather than between repeats, and does not
                    // fire EffectWorkOnce.
                    for (int i = 0; i < targetViews.Length; i++)
                    {
                        Vector3 pos = new Vector3(0, targetViews[i].CharacterImage.sprite.rect.height / 200, -1);
                        CreateEffect(highAction.TargetVfx, targetViews[i], pos, targetViews[i].transform);
                        for (int j = 0; j < highAction.actionWorkTime; j++)
                        {
                            if (targetViews[i] != null && !targetViews[i].characterInBattleModel.isDead && sourceCharacter != null && !sourceCharacter.characterInBattleModel.isDead)
                            {
                                if (highAction.ActionDelay > 0)
                                    yield return new WaitForSeconds(highAction.ActionDelay);
                                bool baseOver = false;
                                highAction.Keywords = new List<string>(highActionKeyword);
                                InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, () => { baseOver = true; }, TriggerAction);
                                yield return new WaitUntil(() => baseOver == true);
                            }
                        }
                        if (highAction.ActionInterval > 0)
                            yield return new WaitForSeconds(highAction.ActionInterval);
                    }
                    break;
                // A single effect above slot index 1 serves all repeats; the rest matches units
                // digit 2 of the repeat-first branch.
                case 2:
                    CreateEffect(highAction.TargetVfx, null, BattleHelper.EnemyPos[1] + new Vector3(0, 2, 0), null);
                    for (int j = 0; j < highAction.actionWorkTime; j++)
                    {
                        if (highAction.ActionDelay > 0)
                            yield return new WaitForSeconds(highAction.ActionDelay);
                        for (int i = 0; i < targetViews.Length; i++)
                        {
                            if (targetViews[i] != null && !targetViews[i].characterInBattleModel.isDead && sourceCharacter != null && !sourceCharacter.characterInBattleModel.isDead)
                            {
                                bool baseOver = false;
                                highAction.Keywords = new List<string>(highActionKeyword);
                                InterPreterBaseAction(highAction, sourceCharacter, targetViews[i], TriggerCard, () => { baseOver = true; }, TriggerAction);
                                yield return new WaitUntil(() => baseOver == true);
                            }
							
                        }
						sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.EffectWorkOnce, sourceCharacter, sourceCharacter, TriggerCard, highAction);
						if (highAction.ActionInterval > 0)
							yield return new WaitForSeconds(highAction.ActionInterval);
					}
                    break;
			}
		}
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// With a target the offset is relative to its position; with a null target the offset is used
	/// as a world position. The two protection effects are skipped when the target already has high
	/// action 2035 or 2009.
	/// </summary>
	void CreateEffect(string vfxName, CharacterView targetView, Vector3 offset, Transform parent)
    {
		if(targetView != null)
        {
			offset += targetView.transform.position;
		}
		if (vfxName == "Skill/Skill_Protection" || vfxName == "Skill/Skill_Protection-NoSFX")
        {
            if (targetView.characterInBattleModel.HasHighaction(2035) ||
                targetView.characterInBattleModel.HasHighaction(2009))
            {
                return;
            }
        }
        EffectManager.CreateEffect(vfxName, offset, Quaternion.identity, parent);
    }
	/// <summary>
	/// Applies one hit of a high action to one target. Determine picks BaseAction1 or BaseAction2
	/// for this target, every base action is started without waiting for the previous one, and
	/// CallBack is reached through a WaitAllFinishHandle built with CallBack and the number of base
	/// actions. Handler completions are reported to handle.UpdateNum rather than to CallBack
	/// directly.
	/// </summary>
	void InterPreterBaseAction(HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction)
	{
		// A null action finishes at once so the caller's wait is released.
		if (highAction == null)
		{
			CallBack();
			return;
		}
		// Determine is evaluated per target, so one high action can apply BaseAction1 to one
		// target and BaseAction2 to another.
		BaseAction[] baseActions = DetermineInterPreter.InterPreter(highAction.Determine, sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction) ? highAction.BaseAction1 : highAction.BaseAction2;
		try {
			if (baseActions != null && baseActions.Length > 0)
			{
				WaitAllFinishHandle handle = new WaitAllFinishHandle(CallBack, baseActions.Length);
				foreach (BaseAction ba in baseActions)
				{
					// The prefix before the first underscore chooses the handler: TD_Deck_DrawCard
					// routes to TD_Inter. TA, TB, TC, TE, TH and DR handlers run synchronously; TD
					// runs as a coroutine and may still be pending when later base actions start.
					switch (ba.name.Split('_')[0])
					{
						case "TA":
							TA_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						case "TB":
							TB_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						case "TC":
							TC_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						case "TD":
							StartCoroutine(TD_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction));
							break;
						case "TE":
							TE_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						case "TH":
							TH_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						case "DR":
							DR_Inter(ba, highAction, sourceCharacter, targetCharacter, TriggerCard, handle.UpdateNum, TriggerAction);
							break;
						default:
							// An unknown prefix still reports completion, so the handle can reach
							// its count.
							handle.UpdateNum();
							break;
					}
				}
			}
			else if (CallBack != null)
			{
				CallBack();
			}
		}
		catch (Exception ex)
		{
			// Logs the exception with the high action ID and still invokes CallBack so the waiting
			// coroutine can move on.
			Debug.LogError(ex + "----" + highAction.ID);
			if(CallBack != null)
			{
				CallBack();
			}
		}
		// Logged right after dispatch, before handlers deferred to views have finished, with a
		// placeholder for a missing target or card.
		Utils_Log.Log(string.Format("执行效果：{0}--{1}--{2}--{3}", sourceCharacter.characterInBattleModel.Character.Name,
			targetCharacter == null ? "无" : targetCharacter.characterInBattleModel.Character.Name,highAction.ID,TriggerCard == null ? "无" : TriggerCard.Card.ID.ToString()));
	}

	/// <summary>
	/// Handles TA tags, which act on conditions in the target's list_CharacterCondition or on
	/// TriggerAction. A null target finishes at once; every case here completes synchronously and
	/// CallBack runs at the end.
	/// </summary>
	void TA_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		if (targetCharacter == null)
		{
			CallBack();
			return;
		}
		//TargetAction
		int value0 = 0;
		switch (baseAction.name)
		{
			// TriggerAction is the action that set this one off; when InterPreterMultiHighAction
			// started the run it is the running clone itself.
			case TA_ChangeActionDuration:
				int durationNum = AttributeInterPreter.ConvorStringToInt(baseAction.values[0],sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				TriggerAction.BuffDuration = durationNum;
				break;
			// The condition is looked up by ID on the target, and its new duration is evaluated
			// with that condition passed as the trigger action so the expression can read it.
			// RefreshConditions is then called to apply the change.
			case TA_ChangeBuffDuration:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				HighAction highAction1 = targetCharacter.characterInBattleModel.list_CharacterCondition.Find(x => x.ID == value0);
				int durationNum1 = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, highAction1);
				highAction1.BuffDuration = durationNum1;
				targetCharacter.characterInBattleModel.RefreshConditions();
				break;
			// A missing ID is ignored; a found condition gets duration 0 and the target's
			// conditions are refreshed rather than the entry being removed here.
			case TA_RemoveBuff:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				HighAction highAction4 = targetCharacter.characterInBattleModel.list_CharacterCondition.Find(x => x.ID == value0);
				if (highAction4 != null)
				{
					highAction4.BuffDuration = 0;
					targetCharacter.characterInBattleModel.RefreshConditions();
				}
				break;
			// Subtracts the evaluated values[1] from the condition's duration: a condition at 3
			// with values[1] "1" drops to 2, after which RefreshConditions runs.
			case TA_ConsumeBuff:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				HighAction highAction2 = targetCharacter.characterInBattleModel.list_CharacterCondition.Find(x => x.ID == value0);
				highAction2.BuffDuration -= AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				targetCharacter.characterInBattleModel.RefreshConditions();
				break;
			// Acts only on TriggerAction and nothing on the target, so it has effect only when a
			// trigger action is passed in.
			case TA_DefenseBuff:
				TriggerAction.Name = null; //无效行动
				break;
			// When TriggerAction is the running action, the added keyword is seen by the remaining
			// base actions of this hit and is then wiped by the keyword snapshot restored before
			// the next hit.
			case TA_AddKeyword:
				TriggerAction.Keywords.Add(baseAction.values[0]);
				break;
			// The condition ID is evaluated with TriggerAction in the high action slot, unlike the
			// other TA cases; the new condition is built from HighActionDictionary and registered
			// on the target without waiting for a callback.
			case TA_AddCondition:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, TriggerAction, null);
				HighAction newAction = HighActionDictionary.GetNewParam(value0);
				newAction.BuffDuration = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);

				targetCharacter.characterInBattleModel.AddListener(newAction, sourceCharacter, targetCharacter, TriggerCard);
				break;
			// values holds blocks of 8 attributes, each built into a HighAction by
			// ReadTable.BuildHighAction; only full blocks are used, so 17 values give blocks 0–7
			// and 8–15 and the last value is ignored.
			case TA_AddAction:
				int paramLong = 8;
				for (int i = 0; i < baseAction.values.Length; i++)
				{
					if (baseAction.values.Length >= i * paramLong + paramLong)
					{
						string[] attributes = baseAction.values.Skip(i * paramLong).Take(paramLong).ToArray();
						HighAction newHighAction = ReadTable.BuildHighAction(attributes);
						if (!CharacterInBattleModel.CheckBuff(newHighAction))
						{
							// Started with the target as both source and selected character,
							// without a callback and without being awaited, so this handler
							// reports completion before the added action finishes.
							StartCoroutine(InterPreterHighAction(newHighAction, targetCharacter, targetCharacter, TriggerCard, newHighAction, null));
						}
						else
						{
							// Buff targets are resolved with the target in the selected slot, and
							// the duration comes from the block's second attribute, evaluated per
							// target.
							CharacterView[] targetViews = BattleHelper.GetActionTarget(sourceCharacter, targetCharacter, newHighAction.BuffTarget).ToArray();
							foreach (CharacterView targetView in targetViews)
							{
								if (targetView != null)
								{
									HighAction targetHighAction = HighActionTree.CloneHighAction(newHighAction);
									targetHighAction.BuffDuration = AttributeInterPreter.ConvorStringToInt(attributes[1], sourceCharacter.characterInBattleModel, targetView.characterInBattleModel, TriggerCard, highAction, TriggerAction);
									targetView.characterInBattleModel.AddListener(targetHighAction, sourceCharacter, targetView, TriggerCard);
								}
							}
						}
					}
				}
				break;
			// Only visual: plays TargetVfx on the target when one of its conditions passes
			// CheckTopBuff; the returned effect object is not kept.
			case TA_PlayRemoveBuff:
				HighAction newState1 = targetCharacter.characterInBattleModel.list_CharacterCondition.Find(CharacterInBattleModel.CheckTopBuff);
				if(newState1 != null)
                {
					Vector3 pos = new Vector3(0, targetCharacter.CharacterImage.sprite.rect.height / 200, -1);
					GameObject vfx = EffectManager.CreateEffectAndReturnEffect(highAction.TargetVfx, targetCharacter.transform.position + pos, Quaternion.identity);
                }
				break;
		}
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// Handles TB tags, which change health, armor, attack bases and conditions or play visuals.
	/// value0 is evaluated from values[0] for every case, and values[1], when present, controls the
	/// floating text: "1" shows it and anything else hides it; with one value the text is shown. A
	/// null target finishes at once, and CallBack runs after the switch.
	/// </summary>
	void TB_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		if(targetCharacter == null)
        {
			CallBack();
			return;
        }
		bool isMiss = false;
		int check_Crit = 0;
		int value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
		bool willShowText = true;
		if(baseAction.values.Length > 1)
        {
			willShowText = baseAction.values[1] == "1" ? true : false;
		}
		//ActionValue
		switch (baseAction.name)
		{
			// value0 of 0 plays the effect on the source and any other value on the target;
			// values[1] here is the effect name rather than the text switch.
			case TB_PlayVfx:
				CharacterView view = value0 == 0 ? sourceCharacter : targetCharacter;
				Vector3 pos = new Vector3(0, view.CharacterImage.sprite.rect.height / 200, -1);
				EffectManager.CreateEffect(baseAction.values[1], view.transform.position + pos, Quaternion.identity, null);
				break;
			case TB_PlayAnimation:
				targetCharacter.PlayAnimation(baseAction.values[0]);
				break;
			// Damages the source, not the target, with no events fired.
			case TB_Damage_Back:
				sourceCharacter.characterInBattleModel.Damage(value0);
                if (willShowText)
                    AdventureControl.ShowText(value0.ToString(), Utils_Color.Damage_White, sourceCharacter, 60);
				break;
			case TB_Damage_Extra:
				targetCharacter.characterInBattleModel.Damage(value0);
                if (willShowText)
                    AdventureControl.ShowText(value0.ToString(), Utils_Color.Damage_White, targetCharacter, 60);
				break;
			// AK_TrueDamage switches to Damage_True; no attack events fire, no crit is rolled, and
			// the shown number is the unscaled value0.
			case TB_Damage_Skill:
				if(highAction.Keywords.Contains("AK_TrueDamage"))
					targetCharacter.characterInBattleModel.Damage_True(value0);
				else
					targetCharacter.characterInBattleModel.Damage(value0);
                if (willShowText)
                    AdventureControl.ShowText(value0.ToString(), Utils_Color.Damage_White, targetCharacter, 60);
				targetCharacter.PlayAnimation("Hurt");
				break;
			// Attack and BeAttacked events and their melee variants fire before the damage is
			// scaled, crit-checked and applied; the after events fire once the damage is dealt.
			case TB_Damage_Melee:
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Attack, sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttacked,sourceCharacter, targetCharacter, TriggerCard, highAction);
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_Attack, sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_BeAttacked,sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.PlayAnimation("Hurt");
				// Scales the base value by the source's melee modifiers before any crit
				// multiplier.
				value0 = sourceCharacter.characterInBattleModel.GetMeleeAttackNum(value0);
				// Crit level from ChecckCrit with kind 1 for melee (range passes 2): level 4 gives
				// ×4, 3 gives ×3, 2 gives ×2.5 truncated, 1 gives ×2, anything else leaves the
				// value. A base of 7 at level 2 gives (int)17.5 = 17.
				check_Crit = BattleHelper.ChecckCrit(sourceCharacter, TriggerCard == null ? null : TriggerCard.Card,TriggerAction, 1);
				if (check_Crit == 4)
					value0 *= 4;
				else if (check_Crit == 3)
					value0 *= 3;
				else if (check_Crit == 2)
					value0 = (int)(value0 * 2.5f);
				else if (check_Crit == 1)
					value0 *= 2;
				// AK_Miss forces a miss unless AK_CrackShot or CK_CrackShot is also present. A
				// miss turns the damage into 0 and shows the localized miss text, yet Damage still
				// runs with 0 and the source's after-attack events still fire.
				if (highAction.Keywords.Contains("AK_Miss"))
				{
					isMiss = true;
					if (highAction.Keywords.Contains("AK_CrackShot") ||
						highAction.Keywords.Contains("CK_CrackShot"))
						isMiss = false;
				}
				if (isMiss == true)
				{
					value0 = 0;
                    if (willShowText)
                        AdventureControl.ShowText(LocalizationManager.GetParam("UI_Text_Miss"), Utils_Color.Damage_Black, targetCharacter, 60);
				}
				else
                {
                    // Crits show in Damage_Orgine at size 120, normal hits in white at size 60.
                    if (willShowText)
                        AdventureControl.ShowText(value0.ToString(), check_Crit > 0 ? Utils_Color.Damage_Orgine : Utils_Color.Damage_White, targetCharacter, check_Crit > 0 ? 120 : 60);
				}
				// Records the final dealt amount, 0 on a miss, so later expressions and
				// DR_Fight_UpdateHighActionValue can read it.
				highAction.currentWordActionValue = value0;
				// Counted for achievements only when the hero hits someone other than the hero.
				if(sourceCharacter == BattleHelper.GetHeroView() && targetCharacter != BattleHelper.GetHeroView())
					SingletonComponent<AchievementControl>.Instance.MakeAttack(value0);
				if (highAction.Keywords.Contains("AK_TrueDamage"))
					targetCharacter.characterInBattleModel.Damage_True(value0);
				else
					targetCharacter.characterInBattleModel.Damage(value0);
				// The Crit event needs a crit level above 0 and a hit; the target's after events
				// below also need a hit.
				if (check_Crit > 0 && !isMiss)
				{
					sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Crit, sourceCharacter, targetCharacter, TriggerCard, highAction);
				}
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AttackAfter, sourceCharacter, targetCharacter, TriggerCard, highAction);
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_AttackAfter, sourceCharacter, targetCharacter, TriggerCard, highAction);
				if(!isMiss)
				{
					targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttackedAfter,sourceCharacter, targetCharacter, TriggerCard, highAction);
					targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Melee_BeAttackedAfter,sourceCharacter, targetCharacter, TriggerCard, highAction);
				}
				break;
			// Mirrors the melee case with range events, GetRangeAttackNum and crit kind 2.
			case TB_Damage_Range:
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Attack, sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttacked, sourceCharacter, targetCharacter, TriggerCard, highAction);
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_Attack, sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_BeAttacked, sourceCharacter, targetCharacter, TriggerCard, highAction);
				targetCharacter.PlayAnimation("Hurt");
				value0 = sourceCharacter.characterInBattleModel.GetRangeAttackNum(value0);
				check_Crit = BattleHelper.ChecckCrit(sourceCharacter, TriggerCard == null ? null : TriggerCard.Card, TriggerAction, 2);
				if (check_Crit == 4)
					value0 *= 4;
				else if (check_Crit == 3)
					value0 *= 3;
				else if (check_Crit == 2)
					value0 = (int)(value0 * 2.5f);
				else if (check_Crit == 1)
					value0 *= 2;
				if (highAction.Keywords.Contains("AK_Miss"))
				{
					isMiss = true;
					if (highAction.Keywords.Contains("AK_CrackShot") ||
						highAction.Keywords.Contains("CK_CrackShot"))
						isMiss = false;
				}
				if (isMiss == true)
				{
					value0 = 0;
                    if (willShowText)
                        AdventureControl.ShowText(LocalizationManager.GetParam("UI_Text_Miss"), Utils_Color.Damage_Black, targetCharacter, 60);
                }
				else
				{
                    if (willShowText)
                        AdventureControl.ShowText(value0.ToString(), check_Crit > 0 ? Utils_Color.Damage_Orgine : Utils_Color.Damage_White, targetCharacter, check_Crit > 0 ? 120 : 60);
				}
				highAction.currentWordActionValue = value0;
				if (sourceCharacter == BattleHelper.GetHeroView() && targetCharacter != BattleHelper.GetHeroView())
					SingletonComponent<AchievementControl>.Instance.MakeAttack(value0);
				if (highAction.Keywords.Contains("AK_TrueDamage"))
					targetCharacter.characterInBattleModel.Damage_True(value0);
				else
					targetCharacter.characterInBattleModel.Damage(value0);
				if (check_Crit > 0 && !isMiss)
				{
					sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Crit, sourceCharacter, targetCharacter, TriggerCard, highAction);
				}
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AttackAfter, sourceCharacter, targetCharacter, TriggerCard, highAction);
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_AttackAfter, sourceCharacter, targetCharacter, TriggerCard, highAction);
				if (!isMiss)
				{
					targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, highAction);
					targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.Range_BeAttackedAfter, sourceCharacter, targetCharacter, TriggerCard, highAction); 
				}
				break;
			// The new maximum is kept at 1 or more and applied as a difference: a maximum of 50
			// set to 30 calls ChangeMaxValue(-20). The health bar is rebuilt, with the Hero tag
			// deciding its style flag.
			case TB_SetHealthMax:
				if (value0 < 1)
					value0 = 1;
				targetCharacter.characterInBattleModel.health.ChangeMaxValue(value0 - targetCharacter.characterInBattleModel.health.GetMaxValue());
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.HealthMaxChange, targetCharacter, targetCharacter, TriggerCard, highAction);
				highAction.currentWordActionValue = value0;
				targetCharacter.healthBar.InitCharacterStateBar(targetCharacter.tag == "Hero", targetCharacter.characterInBattleModel.health.GetMaxValue(),
					targetCharacter.characterInBattleModel.health.GetValue());
				break;
			// Same as TB_SetHealthMax, but the applied difference is also written to FightData
			// under "TmpHealthMax_" plus the view's instance ID, and that stored value is passed
			// to the health bar.
			case TB_SetHealthMaxTmp:
				if (value0 < 1)
					value0 = 1;
				int healthMaxNum = value0 - targetCharacter.characterInBattleModel.health.GetMaxValue();
				targetCharacter.characterInBattleModel.health.ChangeMaxValue(healthMaxNum);
				Global.FightData.AddData("TmpHealthMax_" + targetCharacter.GetInstanceID(), healthMaxNum);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.HealthMaxChange, targetCharacter, targetCharacter, TriggerCard, highAction);
				highAction.currentWordActionValue = value0;
				targetCharacter.healthBar.InitCharacterStateBar(targetCharacter.tag == "Hero", Global.FightData.GetValue("TmpHealthMax_" + targetCharacter.GetInstanceID()),
					targetCharacter.characterInBattleModel.health.GetMaxValue(), targetCharacter.characterInBattleModel.health.GetValue());
				break;
			// The amount is scaled by the target's GetHealthNum before healing, and the scaled
			// value is what gets recorded and shown in green.
			case TB_AddHealth:
				value0 = targetCharacter.characterInBattleModel.GetHealthNum(value0);
				targetCharacter.characterInBattleModel.ChangeHealth(value0);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddHealth, sourceCharacter, targetCharacter, TriggerCard, highAction);
				highAction.currentWordActionValue = value0;
				if (willShowText)
					AdventureControl.ShowText("+" + value0.ToString(), Utils_Color.Damage_Green, targetCharacter, 60);
				break;
			// Unlike TB_AddHealth, the amount is not scaled before being removed.
			case TB_LoseHealth:
				targetCharacter.characterInBattleModel.ChangeHealth(-value0);
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseHealth, sourceCharacter, targetCharacter, TriggerCard, highAction);
				highAction.currentWordActionValue = value0;
				if (willShowText)
					AdventureControl.ShowText("-" + value0.ToString(), Utils_Color.White, targetCharacter, 60);
				break;
			// Armor gains are scaled by GetArmorNum; armor losses below use the raw value, and
			// neither shows text.
			case TB_AddArmor:
				value0 = targetCharacter.characterInBattleModel.GetArmorNum(value0);
				targetCharacter.characterInBattleModel.ChangeArmor(value0);
				highAction.currentWordActionValue = value0;
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddArmor, sourceCharacter, targetCharacter, TriggerCard, highAction);
				break;
			case TB_LoseArmor:
				targetCharacter.characterInBattleModel.ChangeArmor(-value0);
				highAction.currentWordActionValue = value0;
				targetCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseArmor, sourceCharacter, targetCharacter, TriggerCard, highAction);
				break;
			// Attack base changes refresh the target's action view so the displayed action
			// reflects the new value.
			case TB_MeleeAttackbase:
				targetCharacter.characterInBattleModel.MeleeAttackbase += value0;
				targetCharacter.characterInBattleModel.UpdateActionView();
				break;
			case TB_RangeAttackbase:
				targetCharacter.characterInBattleModel.RangeAttackbase += value0;
				targetCharacter.characterInBattleModel.UpdateActionView();
				break;
			// Adds the same amount to both melee and range bases.
			case TB_AddAttackbase:
				targetCharacter.characterInBattleModel.MeleeAttackbase += value0;
				targetCharacter.characterInBattleModel.RangeAttackbase += value0;
				targetCharacter.characterInBattleModel.UpdateActionView();
				break;
			case TB_Dizziness:
				break;
			case TB_ClearAllCondition:
				targetCharacter.characterInBattleModel.ClearCharacterConditons();
				break;
		}
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// Handles TC tags, which change the TriggerCard. CallBack runs after the switch, except in
	/// TC_CloneCard, which returns early after handing CallBack to the deck view so it is not
	/// called twice.
	/// </summary>
	void TC_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		switch (baseAction.name)
		{
			//action 是对触发行动卡牌进行效果
			case TC_Consume:
				break;
			case TC_Destroy:
				break;
			case TC_Transform:
				break;
			case TC_AddKeyword:
				// Adds to the KeyWords list of the card's Card object; List.Add keeps duplicates.
				TriggerCard.Card.KeyWords.Add(baseAction.values[0]);
				break;
			case TC_FreeAmmo:
				// Amounts here are parsed directly with Utils_Mathf.StrToInt rather than evaluated
				// through AttributeInterPreter with the battle context; FreeAmmo is the lasting
				// count and FreeAmmoTem the temporary one.
				TriggerCard.FreeAmmo += Utils_Mathf.StrToInt(baseAction.values[0]);
				break;
			case TC_FreeAmmoTemporary:
				TriggerCard.FreeAmmoTem += Utils_Mathf.StrToInt(baseAction.values[0]);
				break;
			// values[0] is evaluated and converted to a BattleCardState for the destination; the
			// copy is a new card from CardDictionary with the trigger card's current ID.
			case TC_CloneCard:
				int value0_Clone = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				BattleCardState nextState0 = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value0_Clone);
				ViewBase<BattleDeckView>.Instance.AddOneNewCardNoEvent(CardDictionary.GetNewParam(TriggerCard.Card.ID), nextState0, CallBack);
				return;
			// Replaces the card's Card with a fresh copy of its upgrade only when
			// Utils_Card.CheckCardHasUpgrad allows it; otherwise nothing changes.
			case TC_UpgradeCard:
				if (Utils_Card.CheckCardHasUpgrad(TriggerCard.Card))
					TriggerCard.Card = CardDictionary.GetNewParam(TriggerCard.Card.UpgradeCardID);
				break;
			// Finds a card anywhere in the battle deck by DeckID and moves it to the state in
			// values[1]; the view gets no callback, so completion is reported right after the
			// call.
			case TC_ChangeCardState:
				int value0_ccs = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				int value1_ccs = AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				BattleCardModel changeCard = ViewBase<BattleDeckView>.Instance.GetAllCard().Find(x => x.DeckID == value0_ccs);
				if(changeCard != null)
                {
					BattleCardState nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value1_ccs);
					ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(changeCard, null, nextState, null);
                }
				break;
		}
		if (CallBack != null)
			CallBack();
	}
    /// <summary>
    /// Handles TD tags, which move, draw, discard, upgrade, clone, fuse, add, transform or discount
    /// cards. Most cases pass CallBack to BattleDeckView, PickCardView or UpgradeOrRemoveCardsView,
    /// which report completion later, for example after the player picks. nextState defaults to
    /// M_DECK until a case sets it, and pile codes 5, 6, 7 and 10 select deck, hand, discard and
    /// all cards.
    /// </summary>
    IEnumerator TD_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		//Team of deck
		int value0 = 0;
		int value1 = 0;
		int value2 = 0;
		int value3 = 0;
		int value4 = 0;
		BattleCardState nextState = BattleCardState.M_DECK;
		switch (baseAction.name)
		{
			// Reshuffles with the true flag and lets the deck view report completion.
			case TD_Deck_ScrambleSort:
				ViewBase<BattleDeckView>.Instance.Shuffle(true, CallBack);
				break;
			case TD_Deck_GetTheTop:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);

				BattleCardState nowState = BattleCardState.DECK;
				// The destination state comes from values[1] as a literal number converted to
				// BattleCardState, while the count in values[0] is evaluated.
				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value1);
				ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, nextState, CallBack);
				break;
			// Draw sends cards to M_HAND and deal sends them to HAND; both draw from the deck
			// through DrawCardToOtherDeck.
			case TD_Deck_DrawCard:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, BattleCardState.M_HAND, CallBack);
				break;
			case TD_Deck_DealCard:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				ViewBase<BattleDeckView>.Instance.DrawCardToOtherDeck(value0, BattleCardState.HAND, CallBack);
				break;
			// values: [0] count, [1] 1 to record the count, [2] card type filter, [3] 0 for
			// automatic discard or anything else for a player pick, [4] destination state.
			case TD_Hand_DropSomeCard:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
				List<CardView> canDropCard = ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2);
				// Kept before trimming so the easy-mode test compares the requested count with the
				// original number of discardable cards.
				int canDropCount = canDropCard.Count;
				// The list is trimmed to value0 at random: 5 discardable cards with value0 2
				// remove 3 random entries; value0 7 is lowered to 5.
				if (value0 > canDropCard.Count)
					value0 = canDropCard.Count;
				else if (value0 < canDropCard.Count)
				{
					int time = canDropCard.Count - value0;
					for (int i = 0; i < time; i++)
					{
						canDropCard.RemoveAt(Utils_Mathf.Range(0, canDropCard.Count));
					}
				}
				// In easy mode, when the request covers every discardable card, the choice is made
				// automatically since all of them would go anyway.
				if (Global.EasyModel && value0 >= canDropCount)
				{
					value3 = 0;
				}

				if (value3 == 0)
				{
					nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value4);
					ViewBase<BattleDeckView>.Instance.DisCards(canDropCard.ToArray(), nextState, CallBack);
				}
				else
				{
					// Opens the picker in mode 10 only for a positive count; otherwise completion
					// is reported at once.
					if (value0 > 0)
						ViewBase<PickCardView>.Instance.InitView(value0, value2, 10, value4, CallBack);
					else if (CallBack != null)
						CallBack();
				}
				// Records the count after clamping, so the stored value is the number of cards
				// actually discarded or offered.
				if (value1 == 1)
					highAction.currentWordActionValue = value0;
				break;
			case TD_Hand_ConsumeSomeCard:
				break;
			// values: [0] count, [1] pile code, [2] card type with 9 meaning any type, [3] 0 for
			// random or anything else for a player pick.
			case TD_Hand_Upgrade:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value3 = Utils_Mathf.StrToInt(baseAction.values[3]);

                // Pile 6 takes the hand path through ShowCanUpGradeCard and the deck view's
                // UpGradeCard; other pile codes pick from the card lists below.
                if (value1 == 6)
                {
					if(value3 == 0)
					{
						List<CardView> canUpGradeCard = ViewBase<BattleDeckView>.Instance.ShowCanUpGradeCard(value2);
						if (value0 > canUpGradeCard.Count)
							value0 = canUpGradeCard.Count;
						else if (value0 < canUpGradeCard.Count)
						{
							int time = canUpGradeCard.Count - value0;
							for (int i = 0; i < time; i++)
							{
								canUpGradeCard.RemoveAt(Utils_Mathf.Range(0, canUpGradeCard.Count));
							}
						}
						nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value1);
						// The picked cards are upgraded from M_HAND to the state converted from
						// pile code 6.
						ViewBase<BattleDeckView>.Instance.UpGradeCard(canUpGradeCard.ToArray(), BattleCardState.M_HAND, nextState, CallBack);
					}
                    else
                    {
						// Player pick of hand cards uses picker mode 11, passing the pile code as
						// its last argument.
						ViewBase<PickCardView>.Instance.InitView(value0, value2, 11, value1, CallBack);
					}
                }
                else
                {
					List<BattleCardModel> cards = null;
					switch (value1)
					{
						case 5:
							cards = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
							break;
						case 6:
							cards = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
							break;
						case 7:
							cards = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
							break;
						case 10:
							cards = ViewBase<BattleDeckView>.Instance.GetAllCard();
							break;
					}
					// Keeps cards that have an upgrade and match the type, or all upgradable cards
					// when the type is 9.
					cards = cards.FindAll(x => Utils_Card.CheckCardHasUpgrad(x.Card) && ((int)x.Card.CardType == value2 || value2 == 9));  //9代表不计算卡牌类型
					if (cards.Count > 0)
					{
						if (value0 > cards.Count)
							value0 = cards.Count;
						// Random mode swaps each remaining card's Card for its upgrade in place
						// and reports completion at once; pick mode opens the upgrade view in mode
						// 21 with nextState, which on that path is still the M_DECK default.
						if (value3 == 0)
						{
							if (value0 < cards.Count)
							{
								int time = cards.Count - value0;
								for (int i = 0; i < time; i++)
								{
									cards.RemoveAt(Utils_Mathf.Range(0, cards.Count));
								}
							}
							nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value1);
							foreach (BattleCardModel card in cards)
							{
								card.Card = CardDictionary.GetNewParam(card.Card.UpgradeCardID);
							}
							if (CallBack != null)
								CallBack();
						}
						else
						{
							ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(cards, 21, value0, nextState, CallBack);
						}
					}
					else if (CallBack != null)
					{
						CallBack();
					}
				}
				break;
			// Clones exactly one card: values[2] is the type and values[4] goes to picker mode 12,
			// which opens only when the hand holds at least one card of that type.
			case TD_Hand_Clone:
				value0 = 1;
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
				int handCanClone = BattleDeckView.GetCardInListByType(ViewBase<BattleDeckView>.Instance.GetAllHandCard(), value2).Count;
				if(handCanClone > 0)
                {
					ViewBase<PickCardView>.Instance.InitView(value0, value2, 12, value4, CallBack);
				}
				else if(CallBack != null)
                {
					CallBack();
                }
				break;
			// Fusion needs at least two discardable cards of the type in values[2]; the second
			// ShowCanDisCard call with true runs before picker mode 13 opens for 2 cards.
			case TD_Hand_Fusion:
				value0 = 2;
				value2 = AttributeInterPreter.ConvorStringToInt(baseAction.values[2], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				List<CardView> dropCard = ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
				if (dropCard.Count >= 2)
				{
					ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value2, true);
					ViewBase<PickCardView>.Instance.InitView(value0, value2, 13, value4, CallBack);
				}
				else if (CallBack != null)
					CallBack();
				break;
			// The new card is created with the true flag, put into the battle deck at the state
			// from values[1], and also added to AdventureControl, so it stays with the player
			// after the battle.
			case TD_Common_AddNewCardForever:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);

				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value1);
				BattleCardModel newCard = new BattleCardModel(CardDictionary.GetNewParam(value0), BattleCardState.MIDDLE, true);
				ViewBase<BattleDeckView>.Instance.AddOneNewCard(newCard, nextState, CallBack);
				SingletonComponent<AdventureControl>.Instance.AddCard(newCard);
				break;
			// Reads the destination state from values[4] and creates the card with the false flag;
			// the card is not added to AdventureControl.
			case TD_Common_AddNewCard:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);

				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value4);

				ViewBase<BattleDeckView>.Instance.AddOneNewCard(new BattleCardModel(CardDictionary.GetNewParam(value0), BattleCardState.MIDDLE, false), nextState, CallBack);
				break;
			// value0 cards are drawn from Utils_Reward by type values[2] and pool values[3] with
			// the in-battle source; a WaitAllFinishHandle set to value0 reports completion once
			// that many additions have finished.
			case TD_Common_AddNewCardByRandom:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value4);

				WaitAllFinishHandle handler = new WaitAllFinishHandle(CallBack, value0);
				for (int i = 0; i < value0; i++)
				{
					Card newCard3 = Utils_Reward.GetRewardCardByType(value2, value3, (int)CardGetWay.GetInBattle);
					ViewBase<BattleDeckView>.Instance.AddOneNewCard(new BattleCardModel(newCard3, BattleCardState.MIDDLE, false), nextState, handler.UpdateNum);
				}
				break;
			// values: [0] card filter for GetCardInListByType, [1] pile code, [2] destination
			// state, [3] 0 to let the player pick one card in view mode 5, otherwise one random
			// card is moved.
			case TD_Common_GetOneCard:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value3 = Utils_Mathf.StrToInt(baseAction.values[3]);

				List<BattleCardModel> allCards1 = null;
				switch (value1)
				{
					case 5:
						allCards1 = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
						break;
					case 6:
						allCards1 = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
						break;
					case 7:
						allCards1 = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
						break;
					case 10:
						allCards1 = ViewBase<BattleDeckView>.Instance.GetAllCard();
						break;
				}
				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value2);
				allCards1 = BattleDeckView.GetCardInListByType(allCards1, value0);
				if (allCards1.Count > 0)
				{
					if (value3 == 0)
					{
						ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(allCards1, 5, 1, nextState, CallBack);
					}
					else
						ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(allCards1[Utils_Mathf.Range(0, allCards1.Count)], null, nextState, CallBack);
				}
				else if (CallBack != null)
				{
					CallBack();
				}
				break;
			// values: [0] DeckID of the card to move, [1] pile code, [2] destination state; a
			// missing card reports completion at once.
			case TD_Common_ChangeCardState:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);

				List<BattleCardModel> allCards2 = null;
				switch (value1)
				{
					case 5:
						allCards2 = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
						break;
					case 6:
						allCards2 = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
						break;
					case 7:
						allCards2 = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
						break;
					case 10:
						allCards2 = ViewBase<BattleDeckView>.Instance.GetAllCard();
						break;
				}
				nextState = (BattleCardState)Enum.ToObject(typeof(BattleCardState), value2);

				// A DeckID below 1 is taken from highAction.SourceCard, which DR_Inter fills as
				// "<card ID>_<deck ID>": "1203_7" gives DeckID 7.
				if (value0 < 1)
					value0 = int.Parse(highAction.SourceCard.Split('_')[1]);
				BattleCardModel stateCard = allCards2.Find(x => x.DeckID == value0);
				if (stateCard != null)
				{
					ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(stateCard, null, nextState, CallBack);
				}
				else if (CallBack != null)
				{
					CallBack();
				}
				break;
			// values: [0] count, [1] pile code, [2] card type, [3] 0 for a player pick, [4] 0 for
			// the temporary discount or anything else for the lasting one, [5] amount. The pick
			// path uses view modes 11 and 12.
			case TD_FreeAmmo:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);
				value3 = Utils_Mathf.StrToInt(baseAction.values[3]);
				value4 = Utils_Mathf.StrToInt(baseAction.values[4]);
				int value5 = AttributeInterPreter.ConvorStringToInt(baseAction.values[5], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);

				List<BattleCardModel> allCards3 = null;
				switch (value1)
				{
					case 5:
						allCards3 = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
						break;
					case 6:
						allCards3 = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
						break;
					case 7:
						allCards3 = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
						break;
					case 10:
						allCards3 = ViewBase<BattleDeckView>.Instance.GetAllCard();
						break;
				}
				allCards3 = BattleDeckView.GetCardInListByType(allCards3, value2);
				// On the pick path, CallBack is still invoked right after the view opens, so the
				// sequence does not wait for the player's choice.
				if (value3 == 0)
				{
					if (value0 > allCards3.Count)
						value0 = allCards3.Count;
					if (value4 == 0)
						ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(allCards3, 11, value0, value5 , CallBack);
					else
						ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(allCards3, 12, value0, value5, CallBack);
				}
				else
				{
					// The random path trims the list to value0 at random and adds value5 to
					// FreeAmmoTem or FreeAmmo of the remaining cards.
					if (value0 > allCards3.Count)
						value0 = allCards3.Count;
					else if (value0 < allCards3.Count)
					{
						int time = allCards3.Count - value0;
						for (int i = 0; i < time; i++)
						{
							allCards3.RemoveAt(Utils_Mathf.Range(0, allCards3.Count));
						}
					}
					foreach (BattleCardModel card in allCards3)
					{
						if (value4 == 0)
							card.FreeAmmoTem += value5;
						else
							card.FreeAmmo += value5;
					}
				}
				if (CallBack != null)
					CallBack();
				break;
			// values: [0] count, [1] card type, [2] the type to transform into, written into the
			// picker's values after InitView opens it in mode 14.
			case TD_Transform:
				value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				value1 = Utils_Mathf.StrToInt(baseAction.values[1]);
				value2 = Utils_Mathf.StrToInt(baseAction.values[2]);

				if (ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count > 0)
				{
					ViewBase<BattleDeckView>.Instance.ShowCanDisCard(value1, true);
					ViewBase<PickCardView>.Instance.InitView(value0, value1, 14, 6, CallBack);
					ViewBase<PickCardView>.Instance.values[2] = value2;
				}
				else if(CallBack != null)
                {
					CallBack();
                }
				break;
		}
		// This wait runs after the case has finished or handed off its callback, so it does not
		// delay completion.
		yield return new WaitForSeconds(0.1f);
	}
	/// <summary>
	/// Handles TE tags, which move, restyle, upgrade, add or remove enemies and edit enemy actions.
	/// A null target finishes at once; every case completes synchronously except TE_EnemyRunAway,
	/// which defers CallBack until its tween ends.
	/// </summary>
	void TE_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		//TargetEnemy
		if (targetCharacter == null)
		{
			CallBack();
			return;
		}
		switch (baseAction.name)
		{
			case TE_Push:
				MoveEnemy(true, targetCharacter);
				break;
			case TE_Pull:
				MoveEnemy(false, targetCharacter);
				break;
			// Swaps only the sprite; the target's stats and actions stay as they were.
			case TE_UpdateCharacter:
				int value0_uc = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
				Character newCharParam = CharacterDictionary.GetNewParam(value0_uc);
				targetCharacter.CharacterImage.sprite = AssetbundleLoader.Instance.LoadSprite(newCharParam.SpritePackage, newCharParam.Sprite);
				break;
			// Replaces the enemy data, sprite and action icon, and runs the new enemy's
			// CharacterAbilitys as an unawaited sequence on itself, which also sets and clears
			// isAction. The icon sits at sprite rect height / 100 + 0.8 plus ActionIconPos: a 300
			// pixel sprite puts it at y 3.8 before the offset.
			case TE_UpgradeCharacter:
				Enemy objEnemy = EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0]));
				targetCharacter.gameObject.GetComponent<EnemyControl>().SetEnemy(objEnemy);
				Character objc = CharacterDictionary.GetNewParam(objEnemy.CharacherID);
				targetCharacter.CharacterImage.sprite = AssetbundleLoader.Instance.LoadSprite(objc.SpritePackage, objc.Sprite);
				if (objEnemy.CharacterAbilitys != null)
					StartCoroutine(InterPreterMultiHighAction(objEnemy.CharacterAbilitys, targetCharacter, targetCharacter, null, null));
				targetCharacter.characterInBattleModel.UpdateActionView();
				targetCharacter.acionIcon.transform.localPosition = new Vector2(0, targetCharacter.CharacterImage.sprite.rect.height / 100 + 0.8f) + objc.ActionIconPos;
				break;
			// Every value is a HighAction ID parsed with int.Parse; a non-number throws and is
			// caught and logged by InterPreterBaseAction.
			case TE_InsertAction:
				EnemyAction newAction = new EnemyAction();
				newAction.ActionProbability = 100;
				newAction.TurnActions = new HighAction[baseAction.values.Length];
				for (int i = 0; i < baseAction.values.Length; i++)
				{
					newAction.TurnActions[i] = HighActionDictionary.GetNewParam(int.Parse(baseAction.values[i]));
				}
				targetCharacter.gameObject.GetComponent<EnemyControl>().InsertAction(newAction);
				targetCharacter.characterInBattleModel.UpdateActionView();
				break;
			case TE_RemoveAction:
				targetCharacter.gameObject.GetComponent<EnemyControl>().RemoveAction();
				break;
			case TE_ChangeMoveState:
				if (baseAction.values[0] == "1") //变为可移动
					targetCharacter.characterInBattleModel.CanMove = true;
				else //变为不可移动
					targetCharacter.characterInBattleModel.CanMove = false;
				break;
			// Scans slots from 2 down to 0, so usePos ends at the lowest empty slot: slots [A,
			// null, null] give 1. With no empty slot nothing is spawned. Health and armor come
			// from values[1] and values[2], and the new enemy's abilities are started through
			// BattleControl.
			case TE_EnemyFriend:
				int usePos = -1;
				for (int i = 2; i >= 0; i--)
					if (BattleHelper.EnemySetViews[i] == null)
						usePos = i;
				if (usePos > -1)
				{
					CharacterView friend = SingletonComponent<BattleControl>.Instance.InsEnemy(usePos, EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0])),
						AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction),
						AttributeInterPreter.ConvorStringToInt(baseAction.values[2], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
					SingletonComponent<BattleControl>.Instance.InterPreterMultiHighAction(EnemyDictionary.GetNewParam(Utils_Mathf.StrToInt(baseAction.values[0])).CharacterAbilitys, friend, friend);
				}
				break;
			// Moves CallBack into onfinish and clears it, so the trailing call does nothing and
			// completion is reported only when the 15-unit move ends. The finish frees the slot,
			// rebuilds EnemyViews from the three slots, calls OnDead and ends the battle as a win
			// if no enemies are left.
			case TE_EnemyRunAway:
				targetCharacter.transform.Find("Character_Sprite").eulerAngles = new Vector3(0, 180, 0);
				targetCharacter.transform.Find("AcionIcon").gameObject.SetActive(false);
				targetCharacter.healthBar.gameObject.SetActive(false);
				UnityAction onfinish = CallBack;
				CallBack = null;
				targetCharacter.transform.DOLocalMoveX(15f, 1f).OnComplete(() =>
				{
					BattleHelper.EnemySetViews[BattleHelper.EnemySetViews.IndexOf(targetCharacter)] = null;
					BattleHelper.EnemyViews.Clear();
					for (int i = 0; i < 3; i++)
					{
						if (BattleHelper.EnemySetViews[i] != null)
							BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[i]);
					}
					targetCharacter.OnDead();
					if (BattleHelper.EnemyViews.Count == 0)
					{
						SingletonComponent<BattleControl>.Instance.OnWin();
					}
					onfinish();
				});
				break;
		}
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// Handles TH tags, which change ammo, coins and relics, end the turn or battle, or show a
	/// relic notice. value0 is evaluated from values[0] for every case, and CallBack runs after the
	/// switch, including for the two cases whose tween finishes later.
	/// </summary>
	void TH_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		int value0 = AttributeInterPreter.ConvorStringToInt(baseAction.values[0], sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction);
		//TriggerHandle
		switch (baseAction.name)
		{
			// The AddAmmo and LoseAmmo events fire before the ammo value changes.
			case TH_AddAmmo:
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.AddAmmo, sourceCharacter, targetCharacter, TriggerCard, highAction);
				SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(value0);
				break;
			// The maximum stays within 0 to 9 and is applied as a difference: a maximum of 8 plus
			// 3 clamps to 9, a change of +1; in the lose case below, 2 minus 5 clamps to 0, a
			// change of -2.
			case TH_AddAmmoMax:
				int changeMax0 = Mathf.Clamp(SingletonComponent<BattleControl>.Instance.Ammo.GetMaxValue() + value0, 0, 9);
				value0 = changeMax0 - SingletonComponent<BattleControl>.Instance.Ammo.GetMaxValue();
				SingletonComponent<BattleControl>.Instance.Ammo.ChangeMaxValue(value0);
				break;
			case TH_LoseAmmoMax:
				int changeMax1 = Mathf.Clamp(SingletonComponent<BattleControl>.Instance.Ammo.GetMaxValue() - value0, 0, 9);
				value0 = changeMax1 - SingletonComponent<BattleControl>.Instance.Ammo.GetMaxValue();
				SingletonComponent<BattleControl>.Instance.Ammo.ChangeMaxValue(value0);
				break;
			case TH_LoseAmmo:
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.LoseAmmo, sourceCharacter, targetCharacter, TriggerCard, highAction);
				SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-value0);
				break;
			// Listeners of UseAmmo get a new HighAction carrying the amount in
			// currentWordActionValue instead of the running action.
			case TH_UseAmmo:
				HighAction mockAction = new HighAction();
				mockAction.currentWordActionValue = value0;
				sourceCharacter.characterInBattleModel.EventListener(EventTriggerEnum.UseAmmo, sourceCharacter, targetCharacter, TriggerCard, mockAction);
				SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-value0);
				break;
			case TH_AddMoney:
				SingletonComponent<AdventureControl>.Instance.ChangeCoin(value0);
				highAction.currentWordActionValue = value0;
				break;
			case TH_LoseMoney:
				SingletonComponent<AdventureControl>.Instance.ChangeCoin(-value0);
				highAction.currentWordActionValue = value0;
				break;
			// Relic IDs are parsed literally; the replacement keeps the old relic's position in
			// the list, and an ID that is not owned is ignored.
			case TH_ReplcaeRelics:
				int oldID = Utils_Mathf.StrToInt(baseAction.values[0]);
				int replaceID = Utils_Mathf.StrToInt(baseAction.values[1]);
				Relics replcaeRelic = AdventureData.Relics.Find(x => x.ID == oldID);
				if (replcaeRelic != null)
					AdventureData.Relics[AdventureData.Relics.IndexOf(replcaeRelic)] = RelicsDictionary.GetParam(replaceID);
				break;
			case TH_RemoveRelics:
				int removeID = Utils_Mathf.StrToInt(baseAction.values[0]);
				Relics removeRelic = AdventureData.Relics.Find(x => x.ID == removeID);
				if (removeRelic != null)
					AdventureData.Relics.Remove(removeRelic);
				break;
			case TH_RemoveHideRelics:
				int removeID_Hide = Utils_Mathf.StrToInt(baseAction.values[0]);
				Relics removeHideRelic = AdventureData.HideRelics.Find(x => x.ID == removeID_Hide);
				if (removeHideRelic != null)
					AdventureData.HideRelics.Remove(removeHideRelic);
				break;
			// The target slides 15 units the other way from an escaping enemy, the hand is made
			// non-interactive, and the battle process moves to BattleEnd when the tween completes.
			case TH_RunAway:
				targetCharacter.transform.Find("Character_Sprite").eulerAngles = new Vector3(0, 180, 0);
				targetCharacter.transform.Find("AcionIcon").gameObject.SetActive(false);
				targetCharacter.healthBar.gameObject.SetActive(false);
				ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
				targetCharacter.transform.DOLocalMoveX(-15f, 1f).OnComplete(() =>
				{
					SingletonComponent<BattleControl>.Instance.m_battleProcess = BattleProcess.BattleEnd;
					SingletonComponent<BattleControl>.Instance.DoProcess();
				});
				break;
			// Hides the hero's and enemies' health bars before the same exit tween and BattleEnd
			// transition.
			case TH_EndBattle:
				BattleHelper.GetHeroView().healthBar.gameObject.SetActive(false);
				foreach (CharacterView enemy in BattleHelper.EnemyViews)
				{
					enemy.healthBar.gameObject.SetActive(false);
				}
				ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
				targetCharacter.transform.DOLocalMoveX(-15f, 1f).OnComplete(() =>
				{
					SingletonComponent<BattleControl>.Instance.m_battleProcess = BattleProcess.BattleEnd;
					SingletonComponent<BattleControl>.Instance.DoProcess();
				});
				break;
			case TH_EndTurn:
				ViewBase<BattleMainView>.Instance.EndTurn();
				break;
			// values: [1] prefab name under Prefab/ViewElement, [2] and [3] sprite bundle and
			// name, [4] localization key; the notice is placed on the canvas and destroyed after 4
			// seconds.
			case TH_RelicsActivation:
				GameObject txtObj = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/" + baseAction.values[1],
					Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
				txtObj.transform.Find("Relic_Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(baseAction.values[2], baseAction.values[3]);
				txtObj.transform.Find("flag1/flag_small/Txt_1").GetComponent<LocalizationListener>().Key = baseAction.values[4];
				Destroy(txtObj, 4f);
				break;
		}
		if (CallBack != null)
			CallBack();
	}
	/// <summary>
	/// Handles DR tags, which write, update or remove named integers in Global.FightData and
	/// Global.AdventureData. The key from values[0] is built with ConvorStringAttribute before the
	/// switch, and CallBack runs after it.
	/// </summary>
	void DR_Inter(BaseAction baseAction, HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel TriggerCard, UnityAction CallBack, HighAction TriggerAction = null)
	{
		//DataRecord
		string value0 = AttributeInterPreter.ConvorStringAttribute(baseAction.values[0], 
			sourceCharacter.characterInBattleModel, targetCharacter.characterInBattleModel, TriggerCard, highAction);

		switch (baseAction.name)
		{
			case DR_Fight_AddData:
				Global.FightData.AddData(value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Fight_UpdateData:
				Global.FightData.SetData(value0, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Adventure_AddData:
				Global.AdventureData.AddData(value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Adventure_UpdateData:
				Global.AdventureData.SetData(value0, AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			// The removed value is not used here, so these cases only drop the entry.
			case DR_Fight_GetValueThenRemove:
				Global.FightData.GetValueThenRemove(value0);
				break;
			case DR_Adventure_GetValueThenRemove:
				Global.AdventureData.GetValueThenRemove(value0);
				break;
			// The key joins card ID and deck ID with an underscore but appends the high action ID
			// directly: card 12, deck 3, action 45 give "12_345".
			case DR_Fight_UpdateHighActionValue:
				Global.FightData.SetData($"{TriggerCard.Card.ID}_{TriggerCard.DeckID}{highAction.ID}", highAction.currentWordActionValue);
				break;
			// SpeData keys are prefixed with highAction.SourceCard, set once to "<card ID>_<deck
			// ID>" when empty: card 12, deck 3 and name Count give "12_3_Count".
			// TD_Common_ChangeCardState reads the deck ID back from this SourceCard.
			case DR_Fight_AddSpeData:
				if (string.IsNullOrEmpty(highAction.SourceCard))
					highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
				Global.FightData.AddData(highAction.SourceCard + "_" + value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Adventure_AddSpeData:
				if (string.IsNullOrEmpty(highAction.SourceCard))
					highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
				Global.AdventureData.AddData(highAction.SourceCard + "_" + value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Fight_UpdateSpeData:
				if (string.IsNullOrEmpty(highAction.SourceCard))
					highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
				Global.FightData.SetData(highAction.SourceCard + "_" + value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
			case DR_Adventure_UpdateSpeData:
				if (string.IsNullOrEmpty(highAction.SourceCard))
					highAction.SourceCard = TriggerCard.Card.ID + "_" + TriggerCard.DeckID;
				Global.AdventureData.SetData(highAction.SourceCard + "_" + value0,
					AttributeInterPreter.ConvorStringToInt(baseAction.values[1], sourceCharacter.characterInBattleModel,
						targetCharacter.characterInBattleModel, TriggerCard, highAction, TriggerAction));
				break;
		}
		if (CallBack != null)
			CallBack();
	}
	#region 内部处理步骤
	/// <summary>
	/// Shifts an enemy one slot for TE_Push and TE_Pull. Slot x positions are -1.2 + i × 4.05,
	/// giving -1.2, 2.85 and 6.9 at y -1.1, and defPos is a 0.5-unit nudge in the move direction. A
	/// dead target is ignored; an immovable target plays BeAttack; at the edge it bumps and takes 3
	/// true damage; an immovable neighbor causes a collision; otherwise the target swaps with its
	/// neighbor or moves into the empty slot.
	/// </summary>
	void MoveEnemy(bool isPush, CharacterView characterView1)
	{
		if (characterView1.characterInBattleModel.health.GetValue() <= 0)
			return;
		Vector3[] enemyPositions = new Vector3[3];
		for (int i = 0; i < enemyPositions.Length; i++)
		{
			enemyPositions[i] = new Vector3(-1.2f + i * 4.05f, -1.1f, 0);
		}
		Vector3 defPos = isPush ? new Vector3(0.5f, 0f, 0f) : new Vector3(-0.5f, 0f, 0f);
		// The slot index is taken before any change, and it decides both the edge case and the
		// neighbor slot.
		int PosIndex1 = BattleHelper.EnemySetViews.IndexOf(characterView1);
		if (!characterView1.characterInBattleModel.CanMove)
		{
			characterView1.PlayAnimation("BeAttack");
			return;
		}
		else if ((isPush && PosIndex1 == 2) || (!isPush && PosIndex1 == 0))
		{
			// Pushing from slot 2 or pulling from slot 0 bounces 0.5 units outward and back and
			// deals 3 true damage at once.
			Tweener tw = characterView1.transform.DOMove(enemyPositions[PosIndex1] + defPos, 0.3f);
			characterView1.characterInBattleModel.Damage_True(3);
			AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, characterView1, 60);
			tw.OnComplete(() =>
			{
				characterView1.transform.DOMove(enemyPositions[PosIndex1], 0.2f);
			});
			return;
		}
		else
		{
			int PosIndex2 = isPush ? PosIndex1 + 1 : PosIndex1 - 1;
			CharacterView characterView2 = BattleHelper.EnemySetViews[PosIndex2];
			if (characterView2!=null)
			{
				if (!characterView2.characterInBattleModel.CanMove)
				{
					// Stops short of the blocking neighbor: pushing from slot 0 into an immovable
					// enemy in slot 1 lunges to 2.85 − 1.5 = 1.35. Both take 3 true damage when
					// the lunge ends, and the mover returns to its own slot.
					Tweener tw = characterView1.transform.DOMove(enemyPositions[PosIndex2] - 3 * defPos, 0.3f);
					tw.OnComplete(() =>
					{
						characterView1.characterInBattleModel.Damage_True(3);
						AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, characterView1, 60);
						characterView2.characterInBattleModel.Damage_True(3);
						AdventureControl.ShowText(3.ToString(), Utils_Color.Damage_Black, characterView2, 60);
						characterView1.transform.DOMove(enemyPositions[PosIndex1], 0.2f);
					});
					return;
				}
				else
				{
					// The slot list is updated before the tweens start, so code running during the
					// animation already sees the new order.
					BattleHelper.EnemySetViews[PosIndex2] = characterView1;
					BattleHelper.EnemySetViews[PosIndex1] = characterView2;
					Tweener tw = characterView1.transform.DOMove(enemyPositions[PosIndex2] + defPos, 0.3f);
					tw.OnComplete(() =>
					{
						characterView1.transform.DOMove(enemyPositions[PosIndex2], 0.2f);
						characterView2.transform.DOMove(enemyPositions[PosIndex1], 0.2f);
					});
				}
			}
			else
			{
				BattleHelper.EnemySetViews[PosIndex2] = characterView1;
				BattleHelper.EnemySetViews[PosIndex1] = characterView2;
				Tweener tw = characterView1.transform.DOMove(enemyPositions[PosIndex2] + defPos, 0.3f);
				tw.OnComplete(() =>
				{
					characterView1.transform.DOMove(enemyPositions[PosIndex2], 0.2f);
				});
			}
			// EnemyViews is rebuilt in slot order after a swap or a move into an empty slot; the
			// earlier returns leave it unchanged.
			BattleHelper.EnemyViews.Clear();
			for (int i = 0; i < 3; i++)
			{
				if (BattleHelper.EnemySetViews[i] != null)
					BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[i]);
			}
		}
	}
	#endregion
}
