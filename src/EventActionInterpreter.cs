/*
 * Turns configured event data into game effects. InterpreterOptions picks one EventActionTree of
 * an event option at random, weighted by chance, and starts IE_InterpreterEventEffect on its
 * actions. That coroutine runs the BaseActions strictly in order and dispatches on each action's
 * name. When an action opens a view or a message, it sets a shared eventfinish flag to false and
 * gives the view a delegate that sets the flag back. The coroutine waits on that flag before the
 * next action, so each dialog is answered before the next effect starts. InterpreterGlobalEvent
 * handles a separate set of names that only add to run-wide modifier counters in AdventureData,
 * with no waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Singleton component, so InterpreterOptions can start the effect coroutine with its own
/// StartCoroutine.
/// </summary>
public class EventActionInterpreter : SingletonComponent<EventActionInterpreter>
{
    /// <summary>
    /// Action names compared with BaseAction.name. Names from ShopDiscountsImprove to ReputeExtra
    /// are read by InterpreterGlobalEvent and the rest by IE_InterpreterEventEffect. A name that
    /// neither switch lists has no effect.
    /// </summary>
    public const string CloseLoot = "CloseLoot";
    public const string OpenTavern = "OpenTavern";
    public const string OpenShop = "OpenShop";
    public const string OpenReward = "OpenReward";
    public const string ExtraCoin = "ExtraCoin";
    public const string CloseEvent = "CloseEvent";
    public const string ChangeHealth = "ChangeHealth";
    public const string ChangeHealthMax = "ChangeHealthMax";
    public const string ChangeCoin = "ChangeCoin";
    public const string ChangeActionPoint = "ChangeActionPoint";
    public const string GameStartSelectOneReward = "GameStartSelectOneReward";  //闯事件开始时添加初始奖励
    public const string SelectOneReward = "SelectOneReward";    //特殊奖励--指定奖励类型
    public const string AddCard = "AddCard";
    public const string AddCardByRandom = "AddCardByRandom";
    public const string AddCardByRewardSet = "AddCardByRewardSet";
    public const string UpgradeAllCard = "UpgradeAllCard";
    public const string CardUpgrade = "CardUpgrade";
    public const string CardRemove = "CardRemove";
    public const string CardFusion = "CardFusion";
    public const string CardClone = "CardClone";
    public const string AddRelicsCannotSkip = "AddRelicsCannotSkip";
    public const string AddRelics = "AddRelics";
    public const string AddRelicsByRandom = "AddRelicsByRandom";
    public const string AddHideRelics = "AddHideRelics";
    public const string AddRelicsToBar = "AddRelicsToBar";
    public const string ReplaceRelics = "ReplaceRelics";
    public const string RemoveRelics = "RemoveRelics";
    public const string RemoveHideRelics = "RemoveHideRelics";
    public const string AddEnemyRelics = "AddEnemyRelics";
    public const string RemoveEnemyRelics = "RemoveEnemyRelics";
    public const string StartBattle = "StartBattle";
    public const string NewEvent = "NewEvent";
    public const string UnlockEvent = "UnlockEvent";
    public const string AddGold = "AddGold";    //增加直接金币相关操作
    public const string AddRepute = "AddRepute";    //增加直接声望相关操作
    public const string Unlock = "Unlock";  
    public const string DR_Adventure_AddData = "DR_Adventure_AddData"; //DR数据增加操作
    public const string DR_Adventure_UpdateData = "DR_Adventure_UpdateData"; //DR数据更新操作
    //Event，只能在形式一中使用，且能被生效方式二不减次数。
    public const string UpgradeTriggerCard = "UpgradeTriggerCard";
    public const string ShopDiscountsImprove = "ShopDiscountsImprove";
    public const string TavernCureImprove = "TavernCureImprove";
    public const string CoinImprove = "CoinImprove";
    public const string AmmoImprove = "AmmoImprove";    //手枪弹药上限修改
    public const string HandCardImprove = "HandCardImprove";
    public const string RelicsMaxImprove = "RelicsMaxImprove";
    public const string RewardCardImprove = "RewardCardImprove";
    public const string RewardcanSelectCardImprove = "RewardcanSelectCardImprove";
    public const string ActionPointMaxImprove = "ActionPointMaxImprove";
    public const string GoldImprove = "GoldImprove"; //金币获取倍率-百分比系数
    public const string ExpImprove = "ExpImprove"; //经验获取倍率-百分比系数
    public const string ReputeImprove = "ReputeImprove"; //声望获取倍率-百分比系数

    public const string GoldExtra = "GoldExtra"; //战斗获取金币增量值
    public const string ExpExtra = "ExpExtra"; //战斗获取经验增量值
    public const string ReputeExtra = "ReputeExtra"; //战斗获取声望增量值
    /// <summary>
    /// Coroutine that applies baseActions one at a time. characterData is read only by ChangeHealth
    /// and ChangeHealthMax, and battlecard only by UpgradeTriggerCard, so those cases need them
    /// non-null; every other case accepts the null defaults. Action values are strings. Each is
    /// parsed either as a plain integer with Utils_Mathf.StrToInt or as an expression with
    /// AttributeInterPreter.ConvorStringToInt, which is evaluated against the hero data. CallBack
    /// runs once after the last action, unless a NewEvent action has cleared it.
    /// </summary>
    public IEnumerator IE_InterpreterEventEffect(BaseAction[] baseActions, CharacterInBattleModel characterData = null, BattleCardModel battlecard = null, UnityEngine.Events.UnityAction CallBack = null)
    {
        int value0 = 0;
        int value1 = 0;
        int value2 = 0;
        // Shared by all the completion delegates below. The coroutine's locals live in its state
        // object, so a delegate that fires frames later still flips the same flag that the
        // WaitUntil at the end of the loop watches.
        bool eventfinish = true;
        for (int i = 0; i < baseActions.Length; i++)
        {
            value0 = 0;
            value1 = 0;
            value2 = 0;
            // Reset for each action, so a case that never touches the flag lets the loop go
            // straight on. The scratch values must not carry over from the previous action either.
            eventfinish = true;
            switch (baseActions[i].name)
            {
                case CloseLoot:
                    if (ViewBase<LootActionView>.isInit)
                    {
                        ViewBase<LootActionView>.Instance.Close();
                    }
                    break;
                case OpenReward:
                    // values[0] is parsed as the reward type before the view opens. The view's
                    // OnClose is replaced, so the loop resumes only when this reward view closes.
                    eventfinish = false;
                    ViewBase<RewardView>.Instance.TheRewardType = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    ViewBase<RewardView>.Instance.Open();
                    ViewBase<RewardView>.Instance.OnClose = delegate ()
                    {
                        eventfinish = true;
                    };
                    break;
                case OpenShop:
                    // Same pattern as OpenReward: the loop is held until the shop view's OnClose
                    // runs.
                    eventfinish = false;
                    ViewBase<ShopView>.Instance.Open();
                    ViewBase<ShopView>.Instance.OnClose = delegate ()
                    {
                        eventfinish = true;
                    };
                    break;
                case OpenTavern:
                    // Same pattern again for the tavern view.
                    eventfinish = false;
                    ViewBase<TavernView>.Instance.Open();
                    ViewBase<TavernView>.Instance.OnClose = delegate ()
                    {
                        eventfinish = true;
                    };
                    break;

                case ExtraCoin:
                    // Adds a random coin amount drawn by Utils_Mathf.Range between values[0] and
                    // values[1]. Both bounds are plain integers, not expressions.
                    value0 = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    value1 = Utils_Mathf.StrToInt(baseActions[i].values[1]);
                    SingletonComponent<AdventureControl>.Instance.ChangeCoin(Utils_Mathf.Range(value0, value1));
                    break;
                case StartBattle:
                    // values[0] is the enemy team ID. values[1] is the event that the first
                    // delegate given to BattleControl.Init shows. The flag stays true here, so the
                    // loop does not wait for the battle and moves on to the next action at once.
                    EnemyTeam eventTeam = EnemyTeamDictionary.GetNewParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));  
                    EventConfig newEventConfig = EventConfigDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    // In adventure mode the map view is deactivated before the battle is set up.
                    if (Global.Mode == (int)Mode.Adventure && ViewBase<MapView>.isInit)
                    {
                        ViewBase<MapView>.Instance.gameObject.SetActive(false);
                    }
                    UnityAction eventBackCall = null;

                    //事件回调
                    if (ViewBase<EventView>.isInit)
                    {
                        // The current event's OnClose is saved and cleared before TryClose, so
                        // closing the view for the battle does not run it. The first battle
                        // delegate shows the follow-up event and then puts the saved handler back
                        // on the view. The second delegate ends the game with 0.
                        eventBackCall = ViewBase<EventView>.Instance.OnClose;
                        ViewBase<EventView>.Instance.OnClose = null;
                        ViewBase<EventView>.TryClose();
                    }
                    SingletonComponent<BattleControl>.Instance.Init(eventTeam,
                        delegate
                        {
                            ViewBase<EventView>.Instance.ShowEvent(newEventConfig);
                            ViewBase<EventView>.Instance.OnClose = eventBackCall;
                        },
                    delegate
                    {
                        SingletonComponent<AdventureControl>.Instance.EndGame(0);
                    });

                    break;
                // values[0] is the next event's ID, and that event is shown only while the hero's
                // health is above 0. In either case CallBack is set to null, so the callback
                // passed into the coroutine never runs once a NewEvent action has been reached.
                case NewEvent:
                    //强制阻止觉醒后再开始新事件
                    if (BattleHelper.GetHeroData().health.GetValue() > 0)
                    {
                        ViewBase<EventView>.Instance.ShowEvent(EventConfigDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0])));
                    }
                    CallBack = null;
                    break;
                //启用事件:参数为事件ID，可以设定多个ID
                case UnlockEvent:
                    // Each value is parsed as an event ID, and that config entry gets Enable set
                    // to 1. For example, values "12" and "15" enable events 12 and 15.
                    for (int s = 0; s < baseActions[i].values.Length; s++)
                    {
                        EventConfigDictionary.GetParam( Utils_Mathf.StrToInt(baseActions[i].values[s]) ).Enable = 1;
                    }
                    break;
                case CloseEvent:
                    ViewBase<EventView>.TryClose();
                    break;

                //以下事件效果可以在动态事件表达式中直接使用，仅保留事件内使用字符串表达式效果
                case ChangeHealth:
                    // The change is applied to characterData, not the hero, even though the
                    // expression is evaluated against the hero data. HeroStateView is refreshed
                    // afterwards, as in the next two cases.
                    characterData.ChangeHealth(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeHealthMax:
                    characterData.health.ChangeMaxValue(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeCoin:
                    SingletonComponent<AdventureControl>.Instance.ChangeCoin(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeActionPoint:
                    // The new total is clamped to 0 through AdventureData.ActionPointMax. For
                    // example, with 4 points and a max of 5, an expression giving -6 leaves 0 and
                    // one giving 3 leaves 5. The hero view is refreshed only outside battle.
                    Mode1Control.ActionPoint = Mathf.Clamp(Mode1Control.ActionPoint + AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null), 0, AdventureData.ActionPointMax);
                    if (!Global.Inbattle)
                    {
                        HeroStateView.StaticRefresh();
                    }
                    break;

                //直接修改（字符串表达式支持）
                case AddGold:
                    //金币数量增加操作
                    Global.Gold += AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null);
                    break;
                // Like AddGold above, this adds the evaluated expression straight to the Global
                // total and refreshes no view.
                case AddRepute:
                    //声望数量增加操作
                    Global.Repute += AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null);
                    break;
                // values[0] is passed to Global.UpdateUnlockData as a string, and values[1] is
                // parsed as an integer.
                case Unlock:
                    //解锁职业
                    Global.UpdateUnlockData(baseActions[i].values[0], Utils_Mathf.StrToInt(baseActions[i].values[1]));    
                    break;

                case AddCard:
                    // values[0] is evaluated as an expression, so the card ID can be computed. The
                    // card is then looked up with CardDictionary.GetNewParam.
                    Card card = CardDictionary.GetNewParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null)); 
                    
                    // If values[1] is present, it sets the message's flag: "1" gives true and
                    // anything else gives false. Without it, the flag comes from the ID: when ID /
                    // 1000 is 5 (IDs 5000 to 5999) the flag is false. For example, 5012 gives
                    // false and 1203 gives true.
                    if (baseActions[i].values.Length > 1)
                    {
                        //可以自定义是否显示添加到牌组的文字 
                        MessageView.ShowCard(card, "UI_Text_Confirm", baseActions[i].values[1] == "1" ? true : false, delegate ()
                        {
                            eventfinish = true;
                        });
                    }
                    else
                    {
                        //自动判断
                        MessageView.ShowCard(card, "UI_Text_Confirm", card.ID / 1000 == 5 ? false : true, delegate ()
                        {
                            eventfinish = true;
                        });
                    }
                    // The loop waits until the card message's confirm delegate runs before the
                    // next action starts.
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddCardByRandom:
                    // The final argument CardGetWay.GetByEvent is passed straight through as-is to
                    // GetRewardCardByType.
                    Card card_range = Utils_Reward.GetRewardCardByType(Utils_Mathf.StrToInt(baseActions[i].values[0]), Utils_Mathf.StrToInt(baseActions[i].values[1]), (int)CardGetWay.GetByEvent);
                    // Unlike AddCard's ID rule, this message always passes true. The loop then
                    // waits for its delegate.
                    MessageView.ShowCard(card_range, "UI_Text_Confirm", true, delegate ()
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddCardByRewardSet:
                    // Uses the reward config for the current level. AdventureData.Level counts
                    // from 1, so level 1 reads rewardConfigs[0]. The result of MathfCardReward on
                    // that config is passed to GetRewardCard together with the config.
                    RewardConfig rewardConfig_C = AdventureData.rewardConfigs[AdventureData.Level - 1];
                    Card randomCard = Utils_Reward.GetRewardCard(Utils_Reward.MathfCardReward(rewardConfig_C), rewardConfig_C, (int)CardGetWay.GetByEvent);
                    MessageView.ShowCard(randomCard, "UI_Text_Confirm", true, delegate ()
                    {
                        eventfinish = true;
                    });
                    EventView.ClearOption();
                    eventfinish = false;
                    break;
                case AddRelics:
                    // As in AddCard, the relic ID is an expression. The message passes true;
                    // AddRelicsCannotSkip below differs only in passing false.
                    Relics relics = RelicsDictionary.GetParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    MessageView.ShowRelics(relics, "UI_Text_Confirm", true, delegate ()
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddRelicsCannotSkip:   //添加珍宝但不允许跳过
                    Relics CannotSkipRelics = RelicsDictionary.GetParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    MessageView.ShowRelics(CannotSkipRelics, "UI_Text_Confirm",false, delegate ()
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddRelicsByRandom:
                    // Uses the same level-indexed reward config as AddCardByRewardSet. The relic
                    // comes from GetRelicsNoRepeat applied to MathfRelicsReward's result.
                    RewardConfig rewardConfig_R = AdventureData.rewardConfigs[AdventureData.Level - 1];
                    Relics randomRelics = Utils_Reward.GetRelicsNoRepeat(Utils_Reward.MathfRelicsReward(rewardConfig_R), rewardConfig_R, (int)CardGetWay.GetByEvent);
                    MessageView.ShowRelics(randomRelics, "UI_Text_Confirm", true, delegate ()
                    {
                        eventfinish = true;
                    });
                    EventView.ClearOption();
                    eventfinish = false;
                    break;
                case AddRelicsToBar:
                    Relics relicsTobar = RelicsDictionary.GetParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    SingletonComponent<AdventureControl>.Instance.AddRelics(relicsTobar);
                    // The relic is added directly with no view to wait on, so the loop moves on.
                    eventfinish = true;
                    break;
                case RemoveRelics:  //添加减少任意珍宝效果
                    // Unlike AddRelics, the ID here is a plain integer, not an expression.
                    // ReplaceRelics below also reads two plain IDs: the relic named by values[0]
                    // is replaced with the one named by values[1].
                    Relics loseRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    SingletonComponent<AdventureControl>.Instance.RemoveRelics(loseRelics);
                    break;
                case ReplaceRelics:
                    Relics replaceRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    Relics newRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    SingletonComponent<AdventureControl>.Instance.ReplaceTargetRelics(replaceRelics, newRelics);
                    break;
                case AddHideRelics:
                    // Hidden relics are changed only while Global.InAdventure holds; otherwise the
                    // action has no effect. RemoveHideRelics follows the same rule.
                    if (Global.InAdventure)
                    {
                        Relics hideRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                        SingletonComponent<AdventureControl>.Instance.AddHideRelics(hideRelics);
                    }
                    break;
                case RemoveHideRelics:
                    if (Global.InAdventure)
                    {
                        Relics hideRelicsR = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                        SingletonComponent<AdventureControl>.Instance.RemoveHideRelics(hideRelicsR);
                    }
                    break;
                case AddEnemyRelics:
                    Relics addEnemyRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    // Added with no null or duplicate check, so the same relic can appear in the
                    // list more than once.
                    AdventureData.EnemyRelics.Add(addEnemyRelics);
                    break;
                case RemoveEnemyRelics:
                    Relics removeEnemyRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    // Checks for null and membership first. List.Remove drops only the first
                    // matching entry, so one action removes one copy.
                    if (removeEnemyRelics != null && AdventureData.EnemyRelics.Contains(removeEnemyRelics))
                    {
                        AdventureData.EnemyRelics.Remove(removeEnemyRelics);
                    }
                    break;

                //添加DR_Adventure 相关效果，技能参数表达式支持
                //增量修改
                case DR_Adventure_AddData:
                    // values[0] is the data key and values[1] an expression evaluated against the
                    // hero data. The evaluated amount goes to AddData here, and to SetData in the
                    // next case.
                    Global.AdventureData.AddData(baseActions[i].values[0], AttributeInterPreter.ConvorStringToInt(baseActions[i].values[1], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    break;
                //数值更改
                case DR_Adventure_UpdateData:
                    Global.AdventureData.SetData(baseActions[i].values[0], AttributeInterPreter.ConvorStringToInt(baseActions[i].values[1], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    break;
                //卡牌生效方式0相关（未卡牌降级操作）
                case UpgradeAllCard:
                    // Every deck card that has an upgrade is replaced by its UpgradeCardID card.
                    // Each action raises a card by one step only, and nothing waits.
                    foreach (BattleCardModel cd in AdventureData.Cards)
                    {
                        if (Utils_Card.CheckCardHasUpgrad(cd.Card))
                        {
                            cd.Card = CardDictionary.GetNewParam(cd.Card.UpgradeCardID);
                        }
                    }
                    break;
                case CardUpgrade:
                    // values[0] is how many cards to upgrade and values[1] is a type filter for
                    // BattleDeckView.GetCardInListByType. values[2] picks the mode: 0 lets the
                    // player choose in UpgradeOrRemoveCardsView, and any other value upgrades at
                    // random.
                    value0 = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    value1 = Utils_Mathf.StrToInt(baseActions[i].values[1]);
                    value2 = Utils_Mathf.StrToInt(baseActions[i].values[2]);
                    // Candidates are the deck cards that can still be upgraded.
                    List<BattleCardModel> cardlist = AdventureData.Cards.FindAll((BattleCardModel x) => { return Utils_Card.CheckCardHasUpgrad(x.Card); });
                    cardlist = BattleDeckView.GetCardInListByType(cardlist, value1);
                    // The count is clamped to the number of candidates: asking for 3 with 2
                    // candidates upgrades 2. With no candidates nothing happens and the loop does
                    // not wait.
                    value0 = Mathf.Clamp(value0, 0, cardlist.Count);
                    if (value0 > 0)
                    {
                        if (value2 == 0)
                        {
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(cardlist, 3, value0, BattleCardState.DECK, delegate ()
                              {
                                  eventfinish = true;
                              }
                            );
                            // In player-choice mode, the loop waits for the view's delegate.
                            eventfinish = false;
                        }
                        else
                        {
                            for (int z = 0; z < value0; z++)
                            {
                                // A random candidate is taken and removed from the list, so it
                                // cannot be picked twice within this action.
                                BattleCardModel bcm = cardlist[Utils_Mathf.Range(0, cardlist.Count)];
                                cardlist.Remove(bcm);
                                if (bcm.Card.UpgradeCardID > 0)
                                {
                                    Card upgraded_event = CardDictionary.GetNewParam(bcm.Card.UpgradeCardID);
                                    bcm.Card = upgraded_event;
                                    CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(bcm, Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
                                    ViewBase<CommonAnimatorView>.Instance.UpGradeCard(cv, null);
                                    // Yields inside the switch, so each upgrade animation gets one
                                    // second before the next one. The flag is still true, so the
                                    // WaitUntil after the switch lets the loop continue once these
                                    // waits end.
                                    yield return new WaitForSeconds(1.0f);
                                }
                                else
                                { 
                                    Utils_Log.Log("No UpgradeCard:"+ bcm.Card.ID);
                                }
                                
                            }
                        }
                    }
                    break;
                case CardRemove:
                    // Same value layout as CardUpgrade. Here the candidates are cards without the
                    // CK_CannotRemove keyword, and the view is opened with 4 instead of 3.
                    int value0_remove = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    int value1_remove = Utils_Mathf.StrToInt(baseActions[i].values[1]);
                    int value2_remove = Utils_Mathf.StrToInt(baseActions[i].values[2]);
                    List<BattleCardModel> cardlist_remove = AdventureData.Cards.FindAll((BattleCardModel x) => { return (!x.Card.KeyWords.Contains("CK_CannotRemove")); });
                    cardlist_remove = BattleDeckView.GetCardInListByType(cardlist_remove, value1_remove);
                    value0_remove = Mathf.Clamp(value0_remove, 0, cardlist_remove.Count);
                    if (value0_remove > 0)
                    {
                        if (value2_remove == 0)
                        {
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(cardlist_remove, 4, value0_remove, BattleCardState.DECK, delegate ()
                              {
                                  eventfinish = true;
                              }
                            );
                            eventfinish = false;
                        }
                        else
                        {
                            for (int z = 0; z < value0_remove; z++)
                            {
                                BattleCardModel bcm = cardlist_remove[Utils_Mathf.Range(0, cardlist_remove.Count)];
                                cardlist_remove.Remove(bcm);
                                // In random mode, each card is removed through
                                // AdventureControl.RemoveCard and then shown on a new card view
                                // for the remove animation, with half a second of wait per card.
                                SingletonComponent<AdventureControl>.Instance.RemoveCard(bcm);
                                CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(bcm, Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
                                ViewBase<CommonAnimatorView>.Instance.RemoveCard(cv, null);
                                yield return new WaitForSeconds(0.5f);
                            }
                        }
                    }
                    break;
                case CardFusion:
                    // The fusion view, and the clone view below, get the whole deck, and the loop
                    // waits for their delegates.
                    ViewBase<FusionView>.Instance.Open(AdventureData.Cards, 2, BattleCardState.DECK, delegate ()
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    break;
                case CardClone:
                    ViewBase<CloneView>.Instance.Open(AdventureData.Cards, 2, 1, BattleCardState.DECK, delegate ()
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    break;
                // The whole values array is handed to RewardView.GetFixedReward, and the loop
                // waits for its delegate.
                case SelectOneReward:
                    //添加指定类型的奖励内容
                    ViewBase<RewardView>.Instance.GetFixedReward(baseActions[i].values,delegate()
                    {
                        eventfinish = true;
                    });

                    eventfinish = false;
                    break;
                //游戏开始时奖励选择
                case GameStartSelectOneReward:
                    // The reward values are stored for the start of the run and are not shown
                    // here, so there is nothing to wait on and the loop moves on.
                    OnceReward onceReward = new OnceReward();
                    onceReward.value = baseActions[i].values;
                    AdventureData.GameStartReward.Add(onceReward);
                    eventfinish = true;
                    break;
                // Reads the battlecard argument and upgrades that card by one step when it has an
                // upgrade. Nothing waits.
                case UpgradeTriggerCard:
                    if (Utils_Card.CheckCardHasUpgrad(battlecard.Card))
                    {
                        battlecard.Card = CardDictionary.GetNewParam(battlecard.Card.UpgradeCardID);
                    }
                    break;
                // Unknown names leave the flag true, so the action is skipped without waiting.
                default:
                    break;
            }
            // Holds the coroutine until the current action's view or message reports back.
            yield return new WaitUntil(() => eventfinish == true);
        }
        // Runs once after every action has finished, unless a NewEvent action set it to null
        // earlier.
        if (CallBack != null)
        {
            CallBack.Invoke();
        }
    }

    /// <summary>
    /// Applies every action in the tree at once, without a coroutine. Most names add the parsed
    /// values[0] to a matching AdventureData counter. Names not listed here, including those the
    /// coroutine handles, are ignored.
    /// </summary>
    public void InterpreterGlobalEvent(EventActionTree eventActionTree)
    {
        //词条继续增加效果
        foreach (BaseAction action in eventActionTree.baseActions)
        {
            switch (action.name)
            {
                case ShopDiscountsImprove:
                    // The shop value is lowered, not raised, and kept within 0 to 200. For
                    // example, 100 with an action value of 20 becomes 80, and 10 with 20 becomes
                    // 0.
                    AdventureData.Event_ShopDiscountsImprove = Mathf.Clamp(AdventureData.Event_ShopDiscountsImprove - Utils_Mathf.StrToInt(action.values[0]), 0, 200);
                    break;
                case TavernCureImprove:
                    AdventureData.Event_CureImproveInTavern += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case CoinImprove:
                    AdventureData.Event_CoinImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case AmmoImprove:    //手枪弹药上限修改
                    AdventureData.Event_AmmoMaxImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case HandCardImprove:
                    AdventureData.Event_HandCardMaxImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case RelicsMaxImprove:
                    // Ignores values and always raises this counter by 1.
                    AdventureData.Event_RelicsMaxImprove += 1;
                    break;
                case RewardCardImprove:
                    AdventureData.Event_RewardCardImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case RewardcanSelectCardImprove:
                    AdventureData.Event_RewardcanSelectCardImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case ActionPointMaxImprove:
                    AdventureData.Event_ActionPointMaxImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case GoldImprove://金币获取倍率-百分比系数
                    AdventureData.Event_GoldImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case ExpImprove: //经验获取倍率-百分比系数
                    AdventureData.Event_ExpImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case ReputeImprove: //声望获取倍率-百分比系数
                    AdventureData.Event_ReputeImprove += Utils_Mathf.StrToInt(action.values[0]);
                    break;

                case GoldExtra: //金币获取增加值
                    AdventureData.Event_GoldExtra += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case ExpExtra: //经验获取增加值
                    AdventureData.Event_ExpExtra += Utils_Mathf.StrToInt(action.values[0]);
                    break;
                case ReputeExtra: //声望获取增加值
                    AdventureData.Event_ReputeExtra += Utils_Mathf.StrToInt(action.values[0]);
                    break;


            }
        }
    }

    /// <summary>
    /// Picks one action tree of the option by weight, runs its actions as a coroutine on this
    /// component, and returns at once. characterData, bcm and CallBack are passed through, so
    /// CallBack runs only after that coroutine has finished its actions.
    /// </summary>
    public void InterpreterOptions(EventOptionConfig eventOptionConfig, CharacterInBattleModel characterData, BattleCardModel bcm = null, UnityAction CallBack = null)
    {
        // The sum of every tree's chance becomes the range of the roll below.
        int ramdomnum = 0;
        foreach (EventActionTree eventActionTree in eventOptionConfig.EventActionTrees)
        {
            ramdomnum += eventActionTree.chance;
        }

        // This draws a roll from 0 up to below the total chance. A tree is chosen once its chance
        // is more than what is left of the roll. For example, with chances 30 and 70 and a roll of
        // 50, the first fails (30 <= 50), 20 is left, and the second is chosen.
        ramdomnum = Utils_Mathf.Range(0, ramdomnum);
        EventActionTree targetActionTree = null;
        for (int j = 0; j < eventOptionConfig.EventActionTrees.Length; j++)
        {
            if (eventOptionConfig.EventActionTrees[j].chance > ramdomnum)
            {
                targetActionTree = eventOptionConfig.EventActionTrees[j]; /*触发规则效果*/
                break;
            }
            ramdomnum -= eventOptionConfig.EventActionTrees[j].chance;
        }
        Utils_Log.Log("IE_InterpreterEventEffect:" + eventOptionConfig.ID);
        // Only the chosen tree's actions run; the other trees of the option are not used.
        StartCoroutine(IE_InterpreterEventEffect(targetActionTree.baseActions, characterData, bcm, CallBack));
    }
}
