using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BattleDeckView : ViewBase<BattleDeckView>
{
    /// <summary>
    /// Master list for this battle. Which pile a card is in comes only from its CardState, so the
    /// pile queries filter this list. Its order is also the draw order: GetAllDeckCard keeps list
    /// order, and IE_GetCardInDrawDeck takes cards from the front of that result.
    /// </summary>
    private List<BattleCardModel> CardsinBattle;
    /// <summary>
    /// Holds the same models as CardsinBattle in its own random order.
    /// Remove/Add/InsertCardToAllCard keep the two lists in step, and GetFakeDeckCard reads it for
    /// the draw-pile browser.
    /// </summary>
    private List<BattleCardModel> FakeList;

    private GameObject DisCardDeck;
    private GameObject DrawCardDeck;
    private GameObject handCardDeck;

    private Text DrawCardDeckText;
    private Text DisCardDeckText;
    private Button DrawDeckButoon;
    private Button DisDeckButton;

    private Transform CommonCard;
    private Animator CommonAnimator;
    private Animator DrawCardAnimator;
    private Animator DisCardAnimator;
    /// <summary>
    /// One slot per hand position, AdventureData.HandCardNum in all. A slot counts as empty when
    /// GetComponentsInChildren&lt;Transform&gt; finds only the slot itself, and GetOneCardSlot
    /// relies on that test.
    /// </summary>
    private Transform[] CardSlots;
    private CanvasGroup CanvasGroup;
    /// <summary>
    /// Seconds to wait after the "Turn" trigger before the next animation, for cards spawned
    /// face-up from a pile into the effects area.
    /// </summary>
    private float CommonTurnTime = 0.6f;
    /// <summary>
    /// Pause after the draw deck's "DealCard" trigger for non-hand targets, and the final callback
    /// delay for moves that deal straight into the hand.
    /// </summary>
    private float DeckDealTime = 0.16f;
    public GameObject HandCardDeck { get => handCardDeck; set => handCardDeck = value; }

    /// <summary>
    /// Hand card currently being dragged, or null. ChangeHandDeckCanvasGroupState cancels its drag,
    /// and GetOneCardSlot skips the slot it came from so that slot is not handed to another card.
    /// </summary>
    public CardView CurrentDrag;
    /// <summary>
    /// Set to 1 by CheckDeckCard and 2 by CheckDisCard. UpdateCardState reads it to refresh the
    /// open browse view; any value other than 1 shows the discard pile.
    /// </summary>
    private int browseType;


    public override void Open(UnityAction CallBack)
    {
        // Works on a new list, so shuffling below leaves AdventureData.Cards in its own order.
        List<BattleCardModel> cardModels = new List<BattleCardModel>(AdventureData.Cards);
        // While neither the all-tutorials flag nor the battle-tutorial flag is set, the adventure
        // deck keeps its stored order instead of being shuffled.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0)
        {
            Global.SingleDatas.SetData("Tutorial_Battle", 0);
        }
        else
        {
            cardModels = cardModels.GetRandomList();
            FakeList = cardModels.GetRandomList();
        }


        // Each battle card gets its own Card from CardDictionary.GetNewParam and a new keyword
        // list, so keyword edits during battle do not reach item.Card.KeyWords. DeckID links the
        // battle model back to its adventure deck entry, and M_Destroy uses it.
        CardsinBattle = new List<BattleCardModel>();
        foreach (var item in cardModels)
        {
            var oneCardsinBattle = CardDictionary.GetNewParam(item.Card.ID);
            oneCardsinBattle.KeyWords = new List<string>(item.Card.KeyWords);
            BattleCardModel cardModel = new BattleCardModel(oneCardsinBattle, BattleCardState.DECK, true, item.DeckID);
            // Cards with CK_FirstTurnInHand go to the front, so the first draw takes them.
            // Example: A and B are added, then C with the keyword is inserted at 0, giving [C, A,
            // B]. If two cards have the keyword, the later one ends up first.
            if (oneCardsinBattle.KeyWords.Contains("CK_FirstTurnInHand"))
            {
                CardsinBattle.Insert(0, cardModel);
            }
            else
            {
                CardsinBattle.Add(cardModel);
            }            
        }
        // Built from the ordered battle list, whichever branch ran above.
        FakeList = CardsinBattle.GetRandomList();

        DrawCardDeck = transform.Find("DrawCardDeck").gameObject;
        DisCardDeck = transform.Find("DisCardDeck").gameObject;
        handCardDeck = transform.Find("HandCardDeck").gameObject;

        // Both pile backs open the card browser. The draw deck shows FakeList order and the
        // discard pile shows real order.
        DrawDeckButoon = DrawCardDeck.transform.Find("Deck_Back1").GetComponent<Button>();
        DisDeckButton = DisCardDeck.transform.Find("Deck_Back1").GetComponent<Button>();
        DrawDeckButoon.onClick.AddListener(CheckDeckCard);
        DisDeckButton.onClick.AddListener(CheckDisCard);
        DrawCardDeckText = DrawCardDeck.transform.Find("Num_Dot/Num").GetComponent<Text>();
        DisCardDeckText = DisCardDeck.transform.Find("Num_Dot/Num").GetComponent<Text>();
        // This CanvasGroup is what ChangeHandDeckCanvasGroupState toggles to turn hand input on
        // and off.
        CanvasGroup = handCardDeck.transform.GetComponent<CanvasGroup>();

        // The effects animator is created under the canvas root at local (0,100) and moved under
        // this view 0.1 s later. Its "Shuffle/Card_Type", "Duplicate/Card_Type" and
        // "Duplicate/Card_Copy" children are the anchor points the effect coroutines parent cards
        // to.
        CommonAnimator = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CommonAnimator", Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform().transform).GetComponent<Animator>();
        CommonAnimator.transform.localPosition = new Vector3(0, 100);
        StartCoroutine(Utils_Coroutine.WaitTime(0.1f, () =>
        {
            CommonAnimator.transform.SetParent(this.transform);
        }));

        // CommonCard is the anchor where views for pile cards are spawned or placed to play the
        // Turn, InstantHand and follow-up animations.
        CommonCard = CommonAnimator.transform.Find("Shuffle/Card_Type");

        DrawCardAnimator = DrawCardDeck.GetComponent<Animator>();
        DisCardAnimator = DisCardDeck.GetComponent<Animator>();

        CardSlots = new Transform[AdventureData.HandCardNum];
        for (int i = 0; i < AdventureData.HandCardNum; i++)
        {
            // Each slot starts with the empty-card sprite. A slot holds a card by having a
            // CardView child parented under it.
            CardSlots[i] = SingletonComponent<PrefabManager>.Instance.GetCardSlotPerfab(Vector2.zero, Vector3.one, handCardDeck.transform).transform;
            CardSlots[i].GetComponent<Image>().sprite =
                SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Empty_01");
        }
        // Counters come from the state filters, so at open they show the full deck size and zero
        // discards.
        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();


        // Passes null, so the CallBack given to Open is not forwarded to the base class.
        base.Open(null);
    }

    public override void Close()
    {
        // Every CardView under this view goes back to the pool, including cards in the hand slots
        // and in the effects animator once it has been re-parented here.
        CardView[] cardViews = transform.GetComponentsInChildren<CardView>();
        for (int i = 0; i < cardViews.Length; i++)
        {
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardViews[i].gameObject);
        }
        base.Close();
    }
    /// <summary>
    /// 当玩家手卡区域右键 也可能是ESC 或者手机物理返回键时 会关闭牌堆区域 从而退出战斗
    /// </summary>
    public override void Doback()
    {
        // Shows the quit-battle prompt before the base back handling runs.
        MessageView.Msg_QuitPlay();
        base.Doback();
    }

    /// <summary>
    /// 点击牌库查看
    /// </summary>
    public void CheckDeckCard()
    {
        // The draw pile is shown in FakeList order, so the browser does not reveal the real draw
        // order.
        ViewBase<CardBrowseView>.Instance.ShowCards(GetFakeDeckCard());
        browseType = 1;
    }
    /// <summary>
    /// 点击弃堆查看
    /// </summary>
    public void CheckDisCard()
    {
        ViewBase<CardBrowseView>.Instance.ShowCards(GetAllDisCard());
        browseType = 2;
    }
    /// <summary>
    /// Returns a new filtered list. Its order follows FakeList, not CardsinBattle.
    /// </summary>
    public List<BattleCardModel> GetFakeDeckCard()
    {
        return FakeList.FindAll(x => x.CardState == BattleCardState.DECK);
    }


    /// <summary>
    /// Removes from both lists together to keep the shared-membership invariant. Removing a model
    /// that is not present leaves that list unchanged.
    /// </summary>
    public void RemoveCardToAllCard(BattleCardModel cardModel)
    {
        CardsinBattle.Remove(cardModel);
        FakeList.Remove(cardModel);
    }
    /// <summary>
    /// Appends to the end of both lists. For DIS moves this makes the discard pile list cards in
    /// the order they were discarded.
    /// </summary>
    public void AddCardToAllCard(BattleCardModel cardModel)
    {
        CardsinBattle.Add(cardModel);
        FakeList.Add(cardModel);
    }
    /// <summary>
    /// The two indices differ because the two lists are in different orders. UpdateCardState's
    /// M_DECK case computes both.
    /// </summary>
    public void InsertCardToAllCard(int index, int fackindex, BattleCardModel cardModel)
    {
        CardsinBattle.Insert(index, cardModel);
        FakeList.Insert(fackindex, cardModel);
    }

    /// <summary>
    /// 获取牌组内所有卡牌
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllCard()
    {
        // Returns the live list, not a copy, so callers that change it change the battle state
        // directly. The three filters below each return a new list.
        return CardsinBattle;
    }
    /// <summary>
    /// 获取当前手牌的所有卡牌
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllHandCard()
    {
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.HAND);
    }
    /// <summary>
    /// 获取当前牌库内所有卡牌
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllDeckCard()
    {
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.DECK);
    }
    /// <summary>
    /// 获取当前弃牌库内所有卡牌
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllDisCard()
    {
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.DIS);
    }


    /// <summary>
    /// 用于在进入游戏主逻辑时 将手牌区域禁用 结束时恢复原状
    /// </summary>
    /// <param name="canUse"></param>
    public void ChangeHandDeckCanvasGroupState(bool canUse)
    {
        // Cancels any drag in progress before input is cut, so no card is left mid-drag. Every
        // batch coroutine calls this with false at its start and with true at its end.
        if (CurrentDrag != null)
        {
            CurrentDrag.BreakDrag();
            CurrentDrag = null;
        }
        CanvasGroup.interactable = canUse;
        CanvasGroup.blocksRaycasts = canUse;
    }

    /// <summary>
    /// Redraws every hand card from its model, for example after costs or keywords change.
    /// UpdateCardState calls it after each state change.
    /// </summary>
    public void RefreshHandCard()
    {
        CardView[] cardViews = handCardDeck.GetComponentsInChildren<CardView>();
        foreach (var item in cardViews)
        {
            item.RefreshCard(item.GetBattleCardModel());
        }
    }

    /// <summary>
    /// Builds the drag-to-play tutorial under the canvas, holding a copy of the fourth hand card
    /// (index 3), so the hand needs at least four cards. The object stays hidden and is shown 1.5 s
    /// later.
    /// </summary>
    public void ShowPlayCardTutorial()
    {
        GameObject TutorialDrag = SingletonComponent<PrefabManager>.Instance.GetPrefabIns(
            "Prefab/ViewElement/DragAndDrop", new Vector3(250, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());
        TutorialDrag.name = "DragAndDrop";
        // Only the Card is shared. The wrapping model is new and in the MIDDLE state, so it is in
        // neither battle list.
        Card card = GetAllHandCard()[3].Card;
        BattleCardModel cardModel = new BattleCardModel(card, BattleCardState.MIDDLE, false);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(cardModel, Vector3.zero, Vector3.one, TutorialDrag.transform.Find("Card"));
        cardView.gameObject.name = "Card";
        TutorialDrag.SetActive(false);
        StartCoroutine(Utils_Coroutine.WaitTime(1.5f, () =>
        {
            ChangePlayCardTutorial(true);
        }));
    }

    public void ChangePlayCardTutorial(bool isShow)
    {
        // Looked up by name under this view's parent, so it is found only when that parent is the
        // canvas transform the tutorial was created under.
        Transform TutorialDrag = transform.parent.Find("DragAndDrop");
        if (TutorialDrag != null)
        {
            TutorialDrag.gameObject.SetActive(isShow);
        }
    }

    public void ReleasePlayCardTutorial()
    {
        // Setting this flag stops DealCard from scheduling the tutorial again.
        Global.SingleDatas.SetData("Tutorial_PlayCard", 1);
        GameObject TutorialDrag = transform.parent.Find("DragAndDrop").gameObject;
        if (TutorialDrag != null)
        {
            GameObject card = TutorialDrag.transform.Find("Card/Card").gameObject;
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(card);
            Destroy(TutorialDrag, 0.1f);
        }
    }

    /// <summary>
    /// 洗牌 并且将当前丢弃堆的所有牌牌库
    /// </summary>
    public void Shuffle(bool playAnimation, UnityAction CallBack)
    {
        // Raises the Shuffle trigger for all characters before the order changes.
        BattleHelper.CallAllCharacter(EventTriggerEnum.Shuffle, EventTriggerEnum.Shuffle, null, null);
        // Reshuffles the whole list, not only deck cards. Only the relative order of DECK cards
        // matters for drawing, and the discard order shown in the browser is also mixed.
        CardsinBattle = CardsinBattle.GetRandomList();
        FakeList = CardsinBattle.GetRandomList();
        if (playAnimation)
        {
            CommonPlayAnimation("Shuffle");
            // In battle, the discard pile merges into the deck 2 s after the animation starts, and
            // the callback runs after that merge through SetCardsState, which fires no per-card
            // events.
            if (Global.Inbattle)
            {
                StartCoroutine(Utils_Coroutine.WaitTime(2f, () =>
                {
                    List<BattleCardModel> cardModels = CardsinBattle.FindAll(x => x.CardState == BattleCardState.DIS);
                    SetCardsState(cardModels, BattleCardState.DECK);
                    CallBack?.Invoke();
                }));
            }
        }
        else
        {
            // The no-animation path calls the callback at once and does not move discard cards
            // into the deck. Here the callback must not be null.
            CallBack.Invoke();
        }

    }
    /// <summary>
    /// 发牌
    /// </summary>
    public void DealCard(int num, UnityAction CallBack)
    {
        // While the tutorial is unfinished, the play-card tutorial is chained after the draw
        // completes.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
        {
            CallBack += ShowPlayCardTutorial;
        }
        // StartTurn runs after the draw callbacks (and the tutorial, if added), so the turn begins
        // only once the deal has finished.
        CallBack += ViewBase<BattleMainView>.Instance.StartTurn;
        //从牌库抽指定数量卡牌
        if (DrawCount == 0)
        {
            // A DrawCount of 0 means no draw coroutine is running, so a new one starts.
            if (Global.Inbattle)
            {
                StartCoroutine(IE_GetCardInDrawDeck(BattleCardState.HAND, num, CallBack));
            }
        }
        else
        {
            // A draw is already running, so these cards join it: the running loop keeps going
            // while DrawCount > 0, and the callbacks are chained to run once at its end. Example:
            // 2 cards remain in a running draw and DealCard(3) arrives, so DrawCount becomes 5 and
            // the while loop's next pass deals the extra cards.
            DrawCount += num;
            if (CallBack != null)
            {
                DrawDeckCallBack += CallBack;
            }
        }
    }
    /// <summary>
    /// 抽牌堆抽卡到其他牌堆
    /// </summary>
    /// <param name="num">抽卡数</param>
    /// <param name="nextTarget">目标牌堆</param>
    public void DrawCardToOtherDeck(int num, BattleCardState nextTarget, UnityAction CallBack)
    {
        // Works like DealCard but sends the cards to any target pile and adds no tutorial or
        // StartTurn callback.
        if (DrawCount == 0)
        {
            if (Global.Inbattle)
            {
                StartCoroutine(IE_GetCardInDrawDeck(nextTarget, num, CallBack));
            }
        }
        else
        {
            DrawCount += num;
            if (CallBack != null)
            {
                DrawDeckCallBack += CallBack;
            }
        }

    }
    /// <summary>
    /// Callback chain run once when the current draw coroutine finishes, then cleared.
    /// </summary>
    private UnityAction DrawDeckCallBack;
    /// <summary>
    /// Cards still to draw in the running IE_GetCardInDrawDeck. It is nonzero only while that
    /// coroutine is drawing, and the entry points add to it instead of starting a second coroutine.
    /// </summary>
    int DrawCount = 0;
    /// <summary>
    /// 从卡池中抽牌到手中
    /// </summary>
    /// <param name="drawnum"></param>
    /// <returns></returns>

    IEnumerator IE_GetCardInDrawDeck(BattleCardState nextTarget, int drawnum, UnityAction CallBack)
    {
        //处理回调
        if (CallBack != null)
        {
            // Replaces any chain already stored. Calls that arrive during the draw add to it
            // through +=.
            DrawDeckCallBack = CallBack;
        }


        //停用手牌区的交互
        ChangeHandDeckCanvasGroupState(false);
        // A snapshot taken at the start of each outer pass. Cards are read from it by index, so
        // moves made during the pass do not shift the cards still to draw.
        List<BattleCardModel> deckCards;
        //动画控制停顿
        bool animationRet = false;
        //记录当前抽到的数量
        DrawCount = drawnum;
        // Each pass draws min(DrawCount, deck size) from the front of the deck. For each card it
        // waits for the move, then for the DrawCard listener, then for the card's DrawEvent tree.
        // It shuffles when the deck cannot cover what is left.
        while (DrawCount > 0)
        {
            // One flag is reused for all three waits. It stays true after the first wait, so a
            // step that is skipped (the listener during the Deal phase, or a card with no
            // DrawEvent) does not block.
            deckCards = GetAllDeckCard();
            animationRet = false;
            // Example: DrawCount 5 with 3 deck cards gives a pass of 3, leaves DrawCount at 2, and
            // leads to the shuffle check.
            int passDrawCount = DrawCount > GetAllDeckCard().Count ? GetAllDeckCard().Count : DrawCount;
            for (int i = 0; i < passDrawCount; i++)
            {
                animationRet = false;

                if (nextTarget == BattleCardState.HAND)
                {
                    // A card drawn to hand whose DrawEvent has middle actions goes as M_HAND: it
                    // is spawned in the effects area and turned over before being placed in a
                    // slot, instead of being dealt straight in.
                    if (deckCards[i].Card.DrawEvent != null && (deckCards[i].Card.DrawEvent.middleActions1 != null || deckCards[i].Card.DrawEvent.middleActions2 != null))
                    {
                        ChangeCardDeckState(deckCards[i], null, BattleCardState.M_HAND, () =>
                        {
                            animationRet = true;
                        });
                    }
                    else
                    {
                        ChangeCardDeckState(deckCards[i], null, nextTarget, () =>
                        {
                            animationRet = true;
                        });
                    }
                }
                else
                {
                    ChangeCardDeckState(deckCards[i], null, nextTarget, () =>
                    {
                        animationRet = true;
                    });
                }

                yield return new WaitUntil(() =>
                {
                    bool ret = true;
                    return animationRet == ret;
                });

                // The DrawCard trigger does not fire during the battle's Deal phase, so dealing
                // the opening or turn hand does not count as an effect-driven draw.
                if (SingletonComponent<BattleControl>.Instance.m_battleProcess != BattleProcess.Deal)
                {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DrawCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), deckCards[i], null, () =>
                    {
                        animationRet = true;
                    });
                }

                yield return new WaitUntil(() =>
                {
                    bool ret = true;
                    return animationRet == ret;
                });

                // The DrawEvent tree runs after the card has arrived and after the listener has
                // finished.
                if (deckCards[i].Card.DrawEvent != null)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(deckCards[i].Card.DrawEvent,
                        BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), deckCards[i], () =>
                        {
                            animationRet = true;
                        });
                }
                yield return new WaitUntil(() =>
                {
                    bool ret = true;
                    return animationRet == ret;
                });
                // Counted per card, so amounts added by DealCard during this pass are still
                // covered by the while condition.
                DrawCount--;
            }
            // The shuffle runs only when the deck holds fewer cards than are still needed. With
            // animation in battle, it moves the discard pile into the deck before its callback
            // fires.
            if (GetAllDeckCard().Count < DrawCount)
            {
                bool shuffleFinish = false;
                //洗牌后继续抽牌
                Shuffle(true, () =>
                {
                    shuffleFinish = true;
                });
                yield return new WaitUntil(() =>
                {
                    bool ret = true;
                    return shuffleFinish == ret;
                });

                // DrawCount is capped to what the deck now holds, so the loop ends when both piles
                // are used up. Example: 4 still needed, and the shuffle leaves 2 deck cards, so 2
                // more are drawn. If both piles are empty, DrawCount becomes 0.
                int deckCount = GetAllDeckCard().Count;
                if (deckCount < DrawCount)
                {
                    DrawCount = deckCount;
                }
            }
        }
        // DrawCount is 0 at this point, so the next DealCard starts a new coroutine.
        ChangeHandDeckCanvasGroupState(true);
        if (DrawDeckCallBack != null)
        {
            DrawDeckCallBack.Invoke();
            DrawDeckCallBack = null;
        }

    }
    /// <summary>
    /// 回合结束时丢弃全部非虚弱牌库的手牌
    /// </summary>
    /// <param name="CallBack"></param>
    public void DisAllCard(UnityAction CallBack)
    {
        // The dragged card is added to the list if it is not found among the hand's views, so it
        // is also discarded at turn end. Input is turned off at that point as well.
        List<CardView> cardViews = new List<CardView>(handCardDeck.GetComponentsInChildren<CardView>());
        if (CurrentDrag != null)
        {
            if (cardViews.Contains(CurrentDrag) == false)
            {
                cardViews.Add(CurrentDrag);
                ChangeHandDeckCanvasGroupState(false);
            }
        }

        for (int i = 0; i < cardViews.Count; i++)
        {
            // Cards with CK_CannotAutoDrop stay in hand. The i-- after removal makes sure the
            // element that shifts into slot i is checked too.
            if (cardViews[i].GetBattleCardModel().Card.KeyWords.Contains("CK_CannotAutoDrop"))
            {
                cardViews.Remove(cardViews[i]);
                i--;
            }
        }

        BattleCardState[] battleCardStates = new BattleCardState[cardViews.Count];
        // Picks each card's destination: CK_AUTOConsume wins over CK_AUTORemove, and every other
        // card goes to AUTODIS, which also runs its TurnOffEvent.
        for (int i = 0; i < battleCardStates.Length; i++)
        {
            if (cardViews[i].GetBattleCardModel().Card.KeyWords.Contains("CK_AUTOConsume"))
            {
                battleCardStates[i] = BattleCardState.M_CONSUME;
            }
            else if (cardViews[i].GetBattleCardModel().Card.KeyWords.Contains("CK_AUTORemove"))
            {
                battleCardStates[i] = BattleCardState.M_Destroy;
            }
            else
            {
                battleCardStates[i] = BattleCardState.AUTODIS;
            }
        }
        DisCards(cardViews.ToArray(), battleCardStates, CallBack);
    }

    public void DisCards(CardView[] cardViews, BattleCardState[] nextStates, UnityAction CallBack)
    {
        StartCoroutine(IE_DisCards(cardViews, nextStates, CallBack));
    }
    /// <summary>
    /// Gives every card the same destination, for callers that do not need per-card states.
    /// </summary>
    public void DisCards(CardView[] cardViews, BattleCardState nextState, UnityAction CallBack)
    {
        BattleCardState[] nextStates = new BattleCardState[cardViews.Length];
        for (int i = 0; i < nextStates.Length; i++)
        {
            nextStates[i] = nextState;
        }

        StartCoroutine(IE_DisCards(cardViews, nextStates, CallBack));
    }
    /// <summary>
    /// Moves the cards one after another. Because each step waits for its own completion, Count is
    /// already 0 when the final wait is reached.
    /// </summary>
    IEnumerator IE_DisCards(CardView[] cardViews, BattleCardState[] nextStates, UnityAction CallBack)
    {
        int Count = cardViews.Length;
        ChangeHandDeckCanvasGroupState(false);
        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            CardView cv = cardViews[i];
            animationRet = false;
            ChangeCardDeckState(null, cv, nextStates[i], () =>
            {
                Count--;
                animationRet = true;
            });
            yield return new WaitUntil(() =>
            {
                bool ret = true;
                return animationRet == ret;
            });
        }
        yield return new WaitUntil(() =>
        {
            return Count <= 0;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    public void UseCard(BattleCardModel battleCardModel, CardView cardView, BattleCardState nextState, UnityAction CallBack = null)
    {
        StartCoroutine(IE_DisHandCard(battleCardModel, cardView, nextState, CallBack));
    }
    /// <summary>
    /// A single-card move that waits for completion, with input turned off for the duration.
    /// </summary>
    IEnumerator IE_DisHandCard(BattleCardModel battleCardModel, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);
        bool animationRet = false;

        ChangeCardDeckState(battleCardModel, cardView, nextState, () =>
        {
            animationRet = true;
        });
        yield return new WaitUntil(() =>
        {
            bool ret = true;
            return animationRet == ret;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
        // End-turn tutorial: after a card is played, if no card left in hand can be afforded, a
        // tip is placed 420 to the left of and 200 above the end-turn button, the flag is set so
        // it shows once, and the button is shown.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_EndTurn") == 0)
        {
            if (!CheckHaveAnyCardCanUse())
            {
                //在手牌打出后显示剩余无法使用的手牌
                Vector2 endTurnPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ViewBase<BattleMainView>.Instance.EndTurnButton.transform);
                ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 1, new Vector2(endTurnPos.x - 420, endTurnPos.y + 200), new Vector2(420,-130), LocalizationManager.GetParam("Tutorial_EndTurn"),false);
                Global.SingleDatas.SetData("Tutorial_EndTurn", 1);
                ViewBase<BattleMainView>.Instance.EndTurnButton.gameObject.SetActive(true);
            }
        }

    }
    public void UpGradeCard(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_UpGradeCard(cardViews, nextState, CallBack));
    }
    /// <summary>
    /// Upgrade happens in place: the same model keeps its place in the lists and gets the upgraded
    /// Card. The view then moves from the MIDDLE state to nextState.
    /// </summary>
    IEnumerator IE_UpGradeCard(CardView[] cardViews, BattleCardState nextState, UnityAction CallBack)
    {
        int Count = cardViews.Length;
        ChangeHandDeckCanvasGroupState(false);
        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            //将卡牌放到效果区域播放特效
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            // The replacement is a new Card built from UpgradeCardID.
            Card Card = CardDictionary.GetNewParam(cardViews[i].GetBattleCardModel().Card.UpgradeCardID);
            // For a card in hand, the old card's out-of-hand tree runs before the swap and the new
            // card's add-in-hand tree runs after it, so hand effects follow the card that is
            // actually held.
            if (cardViews[i].GetBattleCardModel().Inhand)
            {
                SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardViews[i].GetBattleCardModel().Card.OutHandEvent,
                BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardViews[i].GetBattleCardModel());
                yield return new WaitForSeconds(0.2f);
            }
            cardViews[i].GetBattleCardModel().Card = Card;
            cardViews[i].RefreshCard(cardViews[i].GetBattleCardModel());
            // Setting MIDDLE makes IE_ChangeCardDeckSourceState take its MIDDLE branch. Inhand
            // stays unchanged, so a later move to hand does not fire AddInHandEvent again.
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            if (cardViews[i].GetBattleCardModel().Inhand)
            {
                SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardViews[i].GetBattleCardModel().Card.AddInHandEvent,
                BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardViews[i].GetBattleCardModel());
            }
            CommonPlayAnimation("Upgrade");
            SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)", 0f);
            yield return new WaitForSeconds(0.83f);
            // Started directly rather than through ChangeCardDeckState, with the flag released by
            // its callback.
            StartCoroutine(IE_ChangeCardDeckSourceState(null, cardViews[i], nextState, () =>
            {
                animationRet = true;
            }));
            yield return new WaitUntil(() =>
            {
                bool ret = true;
                return animationRet == ret;
            });
            Count--;
        }
        yield return new WaitUntil(() =>
        {
            return Count <= 0;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }
    public void CloneCard(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_Clone(cardViews, sourceState, nextState, CallBack));
    }
    /// <summary>
    /// Clones each card: the original and a new model with the same card ID are animated together,
    /// then the original goes to sourceState and the copy to nextState.
    /// </summary>
    IEnumerator IE_Clone(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        int Count = cardViews.Length;
        ChangeHandDeckCanvasGroupState(false);
        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            //将卡牌放到效果区域播放特效
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            // The copy gets a new Card for the same ID and takes FreeAmmo from the original.
            // FreeAmmoTem is not copied.
            BattleCardModel cloneCardModel = new BattleCardModel(CardDictionary.GetNewParam(cardViews[i].GetBattleCardModel().Card.ID), BattleCardState.MIDDLE, false);
            cloneCardModel.FreeAmmo = cardViews[i].GetBattleCardModel().FreeAmmo;
            //当前卡组加入新卡
            AddCardToAllCard(cloneCardModel);
            // Set after the copy joins both lists, so the copy is marked as a clone for the rest
            // of the battle.
            cloneCardModel.IsClone = true;
            //复制出一张一样的移动到副本上
            CardView cloneCardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                cloneCardModel, Vector3.zero, Vector3.one, CommonAnimator.transform.Find("Duplicate/Card_Copy"));

            cloneCardView.transform.localPosition = Vector3.zero;

            // Card-specific clone rules in CloneInfo are applied from the original model to the
            // copy.
            if (cardViews[i].GetBattleCardModel().Card.CloneInfo != null && cardViews[i].GetBattleCardModel().Card.CloneInfo.Length > 0)
            {
                SingletonComponent<AdventureControl>.Instance.CloneSpeAttribute(
                    cardViews[i].GetBattleCardModel().Card.CloneInfo,
                    cardViews[i].GetBattleCardModel(),
                    cloneCardModel);
            }

            //显示到动画中给动画触发给定位置配合
            CommonPlayAnimation("Duplicate");
            yield return new WaitForSeconds(0.835f);
            // Both views are moved out of the animation anchors before the moves start, and then
            // the two moves begin 0.3 s apart.
            cloneCardView.transform.SetParent(CommonAnimator.transform);
            cardViews[i].transform.SetParent(CommonAnimator.transform);

            //原始牌库状态改变
            StartCoroutine(IE_ChangeCardDeckSourceState(
                null,
                cardViews[i],
                sourceState, () =>
                    {
                        animationRet = true;
                    }));
            yield return new WaitForSeconds(0.3f);
            //复制品牌库状态改变
            StartCoroutine(IE_ChangeCardDeckSourceState(null, cloneCardView, nextState, () =>
                 {
                     animationRet = true;
                 }));
            yield return new WaitUntil(() =>
            {
                bool ret = true;
                return animationRet == ret;
            });
            Count--;
        }
        yield return new WaitUntil(() =>
        {
            return Count <= 0;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    public void TransformCard(CardView[] cardViews, int transformType, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_TransformCard(cardViews, transformType, sourceState, nextState, CallBack));
    }

    /// <summary>
    /// Transforms each card in place: the model keeps its identity and list position, and its Card
    /// is replaced by a reward card of transformType. Each card takes about 2.5 s plus its move.
    /// </summary>
    IEnumerator IE_TransformCard(CardView[] cardViews, int transformType, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);
        int Count = cardViews.Length;
        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            //将卡牌放到特效区域播放变形特效
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            CommonPlayAnimation("Transform");
            yield return new WaitForSeconds(1f);
            // Set to MIDDLE before the swap so the following move starts from the effects area.
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            Card card = Utils_Reward.GetRewardCardByType(transformType);

            cardViews[i].GetBattleCardModel().Card = card;
            cardViews[i].RefreshCard(cardViews[i].GetBattleCardModel());
            yield return new WaitForSeconds(1.5f);
            //牌库状态改变
            StartCoroutine(IE_ChangeCardDeckSourceState(null, cardViews[i], nextState, () =>
            {
                animationRet = true;
            }));
            yield return new WaitUntil(() =>
            {
                bool ret = true;
                return animationRet == ret;
            });
            Count--;
        }
        yield return new WaitUntil(() =>
        {
            return Count <= 0;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }
    public void FusionCard(CardView cardView1, CardView cardView2, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_FusionCard(cardView1, cardView2, sourceState, nextState, CallBack));
    }
    /// <summary>
    /// Merges two cards into a new model. Both originals go to M_CONSUME directly, which fires the
    /// consume listener and leaves them in the lists, where no pile query returns them.
    /// </summary>
    IEnumerator IE_FusionCard(CardView cardView1, CardView cardView2, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);
        bool animationRet = false;
        //将两张卡牌都放到特效区域后删除
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
        cardView1.transform.localPosition = Vector3.zero;
        cardView1.GetBattleCardModel().CardState = BattleCardState.MIDDLE;
        cardView2.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Copy"));
        cardView2.transform.localPosition = Vector3.zero;
        cardView2.GetBattleCardModel().CardState = BattleCardState.MIDDLE;
        // The fused Card comes from AdventureControl.FusionCard using both card models. It is
        // added to the lists only after the first 0.65 s of the animation.
        BattleCardModel FusionCard = new BattleCardModel(AdventureControl.FusionCard(cardView1.GetCardModel(), cardView2.GetCardModel()), BattleCardState.MIDDLE, false);
        UpdateCardState(cardView1.GetBattleCardModel(), cardView1, BattleCardState.M_CONSUME);
        UpdateCardState(cardView2.GetBattleCardModel(), cardView2, BattleCardState.M_CONSUME);
        //播放动画
        CommonPlayAnimation("Fusion");
        yield return new WaitForSeconds(0.65f);
        //加入新卡
        AddCardToAllCard(FusionCard);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
            FusionCard, Vector3.zero, Vector3.one, CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.85f);
        StartCoroutine(IE_ChangeCardDeckSourceState(
            null, cardView, nextState, () =>
        {
            animationRet = true;
        }));
        yield return new WaitUntil(() =>
        {
            bool ret = true;
            return animationRet == ret;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    public void AddOneNewCard(BattleCardModel card, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_AddOneNewCard(card, nextState, CallBack));
    }

    /// <summary>
    /// Adds an existing model to both lists, raises GetNewCard, and moves it from whatever
    /// CardState the caller gave it, so that state chooses the branch in
    /// IE_ChangeCardDeckSourceState.
    /// </summary>
    IEnumerator IE_AddOneNewCard(BattleCardModel card, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);
        //播放显示新卡牌动画
        bool animationRet = false;
        AddCardToAllCard(card);
        // Raised before the view exists, so listeners see the card already in the lists.
        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.GetNewCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), card);
        //显示卡牌
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero,
                Vector3.one, CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(IE_ChangeCardDeckSourceState(null, cardView, nextState, () =>
        {
            animationRet = true;
        }));
        yield return new WaitUntil(() =>
        {
            bool ret = true;
            return animationRet == ret;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    public void AddOneNewCardNoEvent(Card card, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_AddOneNewCardNoEvent(card, nextState, CallBack));
    }

    IEnumerator IE_AddOneNewCardNoEvent(Card card, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);
        //播放显示新卡牌动画
        bool animationRet = false;
        // Wraps the Card in a new MIDDLE model and raises no GetNewCard event.
        BattleCardModel newCard = new BattleCardModel(card, BattleCardState.MIDDLE, false);
        AddCardToAllCard(newCard);
        //显示卡牌
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(newCard, Vector3.zero,
                Vector3.one, CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(IE_ChangeCardDeckSourceState(null, cardView, nextState, () =>
        {
            animationRet = true;
        }));
        yield return new WaitUntil(() =>
        {
            bool ret = true;
            return animationRet == ret;
        });
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }
    /// <summary>
    /// 任意牌改变到指定
    /// </summary>
    /// <param name="card"></param>
    /// <param name="cardView"></param>
    /// <param name="nextState"></param>
    public void ChangeCardDeckState(BattleCardModel card, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        // Either argument may be null: with no model, the model is read from the view, and with no
        // view, one is found or spawned as the source state needs.
        StartCoroutine(IE_ChangeCardDeckSourceState(card, cardView, nextState, CallBack));
    }

    IEnumerator IE_ChangeCardDeckSourceState(BattleCardModel card, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        // The source state is read before anything changes. UpdateCardState commits the new state
        // at the end of IE_AddCardToTargetDeck.
        var source = card != null ? card.CardState : cardView.GetBattleCardModel().CardState;
        // The hand is checked once, up front: any hand target becomes M_DIS when no slot is free,
        // so hand moves never need a slot that does not exist.
        bool full = GetOneCardSlot() == null ? true : false;
        if (nextState == BattleCardState.M_HAND || nextState == BattleCardState.HAND)
        {
            if (full)
            {
                nextState = BattleCardState.M_DIS;
            }
        }
        // delayTime is the wait given to IE_AddCardToTargetDeck. waitTime is the wait before the
        // callback and, in the MIDDLE branch, also before that coroutine starts.
        float delayTime = 0f;
        float waitTime = 0.2f;
        switch (source)
        {
            // MIDDLE cards already have a view in the effects area. Only hand targets re-parent it
            // to the shared anchor so the Addtohand animation carries it.
            case BattleCardState.MIDDLE:

                switch (nextState)
                {
                    case BattleCardState.DECK:
                    case BattleCardState.M_DECK:
                        waitTime = 0.1f;
                        CommonPlayAnimation("Addtocard");
                        break;
                    case BattleCardState.HAND:
                    case BattleCardState.M_HAND:
                        cardView.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
                        cardView.transform.localPosition = Vector3.zero;
                        waitTime = 0.1f;
                        CommonPlayAnimation("Addtohand");
                        break;
                    case BattleCardState.DIS:
                    case BattleCardState.M_DIS:
                        CommonPlayAnimation("Discard");
                        waitTime = 0.133f;
                        break;
                    case BattleCardState.M_CONSUME:
                        break;
                    case BattleCardState.M_Destroy:
                        break;
                    default:
                        break;
                }
                yield return new WaitForSeconds(waitTime);
                StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                break;
            // NEWCARD plays only the destination animation and starts the move with no pause.
            case BattleCardState.NEWCARD:
                switch (nextState)
                {
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        break;
                    case BattleCardState.HAND:
                        CommonPlayAnimation("Addtohand");
                        break;
                    case BattleCardState.DIS:
                        CommonPlayAnimation("Discard");
                        break;
                    default:
                        break;
                }

                StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                break;
            // From the deck there is no view yet. A HAND target gets its view created in a slot by
            // IE_AddCardToTargetDeck, while M_ targets spawn a view at CommonCard, turn it for
            // CommonTurnTime, then play the destination animation.
            case BattleCardState.DECK:
                DrawDeckPlayAnimation("DealCard");
                // Dealing to hand skips this pause and uses DeckDealTime as the callback delay
                // instead.
                if (nextState != BattleCardState.HAND)
                {
                    yield return new WaitForSeconds(DeckDealTime);
                }
                switch (nextState)
                {
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.DIS:
                    case BattleCardState.AUTODIS:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                        card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = DeckDealTime;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DIS:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                        card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Discard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_CONSUME:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_Destroy:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // Without a view, the matching hand view is found by model reference. The M_ targets
            // pull it to CommonCard and reset position, scale and rotation so InstantHand animates
            // it from the center.
            case BattleCardState.HAND:
                if (cardView == null)
                {
                    var cardViews = handCardDeck.gameObject.GetComponentsInChildren<CardView>();
                    foreach (var item in cardViews)
                    {
                        if (item.GetBattleCardModel() == card)
                        {
                            cardView = item;
                        }
                    }
                }
                switch (nextState)
                {
                    case BattleCardState.M_DECK:
                    case BattleCardState.M_DIS:
                    case BattleCardState.M_CONSUME:
                    case BattleCardState.M_Destroy:
                        CommonPlayAnimation("InstantHand");
                        cardView.transform.SetParent(CommonCard);
                        cardView.transform.localPosition = Vector3.zero;
                        cardView.transform.localScale = Vector3.one;
                        cardView.transform.localEulerAngles = Vector3.zero;
                        break;
                    default:
                        break;
                }
                switch (nextState)
                {
                    case BattleCardState.DIS:
                    case BattleCardState.AUTODIS:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DECK:
                        CommonPlayAnimation("Addtocard");
                        delayTime = 0.2f;
                        waitTime = 0.2f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DIS:
                        CommonPlayAnimation("Discard");
                        delayTime = 0.2f;
                        waitTime = 0.2f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_CONSUME:
                        // Consume and destroy wait 0.3 s so their effects play before the
                        // callback.
                        waitTime = 0.3f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_Destroy:
                        waitTime = 0.3f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }

                break;
            // The discard and consume branches mirror the deck branch. Plain targets move at once,
            // and M_ targets spawn and turn a view first.
            case BattleCardState.DIS:
                switch (nextState)
                {
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                        card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;

                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            case BattleCardState.M_CONSUME:
                switch (nextState)
                {
                    case BattleCardState.M_Destroy:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;

                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(
                            card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // Source and target pairs not listed start no move, so the state does not change, but
            // the callback still runs after waitTime.
            default:
                break;
        }
        // The callback is timed by waitTime, not by the end of the IE_AddCardToTargetDeck
        // coroutine started above.
        yield return new WaitForSeconds(waitTime);
        CallBack?.Invoke();
    }


    /// <summary>
    /// 添加一张卡到目标牌堆 且没有目标牌堆时 丢预置卡到指定牌堆
    /// </summary>
    /// <param name="cardModel"></param>
    /// <param name="cardView"></param>
    /// <param name="battleCardState"></param>
    /// <param name="waitTime"></param>
    /// <returns></returns>

    IEnumerator IE_AddCardToTargetDeck(BattleCardModel cardModel, CardView cardView, BattleCardState battleCardState, float waitTime)
    {
        // Callers may pass only a view, so the model is read from it.
        if (cardModel == null)
        {
            cardModel = cardView.GetBattleCardModel();
        }
        switch (battleCardState)
        {
            // Both lists and the deck count change only in UpdateCardState.
            case BattleCardState.DECK:
                yield return new WaitForSeconds(waitTime);
                DrawDeckPlayAnimation("DisCard");
                break;
            // Creates a new view in the first free slot and plays its turn-over. This point is
            // reached only if a slot was free when the move began.
            case BattleCardState.HAND:
                yield return new WaitForSeconds(waitTime);
                Transform cardSlot = GetOneCardSlot();
                cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(cardModel, Vector3.zero,
                                Vector3.one, cardSlot);
                cardView.m_animator.SetTrigger("Turn");
                break;
            // AUTODIS runs the card's TurnOffEvent before it leaves the hand, then the view
            // returns to the pool.
            case BattleCardState.AUTODIS:
                SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.TurnOffEvent,
                BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                yield return new WaitForSeconds(waitTime);
                DisDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.DIS:
                yield return new WaitForSeconds(waitTime);
                DisDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.M_DECK:
                yield return new WaitForSeconds(waitTime);
                DrawDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            // Re-checks for a free slot, since the hand may have filled during the animation. If
            // none is free, the card is discarded instead and the target becomes M_DIS, so
            // UpdateCardState files it as DIS.
            case BattleCardState.M_HAND:
                Transform slot = GetOneCardSlot();
                if (slot != null)
                {
                    SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                    cardView.transform.SetParent(slot);
                    cardView.transform.localPosition = Vector3.zero;
                    cardView.transform.localScale = Vector3.one;
                }
                else
                {
                    //手牌区域已满就丢弃到丢弃牌库
                    battleCardState = BattleCardState.M_DIS;
                    SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                    DisDeckPlayAnimation("DisCard");
                    if (cardModel.CardState == BattleCardState.HAND)
                    {
                        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DisCard,
                        BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DropEvent,
                        BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    }
                }
                break;
            case BattleCardState.M_DIS:
                DisDeckPlayAnimation("DisCard");

                // CardState still holds the source state here, so the discard listener and
                // DropEvent fire only when the card leaves the hand, not when it moves between
                // other piles.
                if (cardModel.CardState == BattleCardState.HAND)
                {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DisCard,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DropEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                }
                yield return new WaitForSeconds(waitTime);
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            // ConsumeEvent runs only for cards consumed from the hand. The Consume animation and
            // sound follow after waitTime.
            case BattleCardState.M_CONSUME:
                if (cardModel.CardState == BattleCardState.HAND)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.ConsumeEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                }
                yield return new WaitForSeconds(waitTime);
                CommonPlayAnimation("Consume");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.M_Destroy:
                yield return new WaitForSeconds(waitTime);
                CommonPlayAnimation("Destroy");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            default:
                break;
        }
        if (cardModel == null)
        {
            cardModel = cardView.GetBattleCardModel();
        }
        // Commits the state after the visual step, so the counters and listeners see the card in
        // its new pile.
        UpdateCardState(cardModel, cardView, battleCardState);
    }

    /// <summary>
    /// Maps the target to the stored state. M_ targets and AUTODIS collapse into DECK, HAND or DIS,
    /// while M_CONSUME and M_Destroy are stored as they are. Hand entry and exit trees fire only
    /// when Inhand actually changes.
    /// </summary>
    private void UpdateCardState(BattleCardModel battleCardModel, CardView cardView, BattleCardState targetState)
    {
        switch (targetState)
        {
            case BattleCardState.MIDDLE:
            case BattleCardState.NEWCARD:
                battleCardModel.CardState = targetState;
                break;
            // M_DECK places the card at a random spot in the draw pile instead of leaving it where
            // it was.
            case BattleCardState.M_DECK:
                battleCardModel.CardState = BattleCardState.DECK;
                battleCardModel.FreeAmmoTem = 0;
                if (battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                // Removed first so the card, already marked DECK, is not counted or picked as its
                // own insert target.
                CardsinBattle.Remove(battleCardModel);
                // Example: the list is [H1, D1, D2] after removal and r = 1, so the target is D2,
                // allindex is 2 and fackindex is 1. X is inserted before D2, giving [H1, D1, X,
                // D2]. With no deck cards, both indices stay 0 and X goes to the front.
                int allindex = GetAllDeckCard().Count;
                int fackindex = 0;
                if (allindex > 0)
                {
                    allindex = Utils_Mathf.Range(0, allindex);
                    BattleCardModel targetCard = GetAllDeckCard()[allindex];
                    allindex = GetAllCard().IndexOf(targetCard);
                    // This is the target's position within the deck-only list, and it is used as
                    // the insert position in FakeList.
                    fackindex = GetAllDeckCard().IndexOf(targetCard);
                }

                RemoveCardToAllCard(battleCardModel);
                InsertCardToAllCard(allindex, fackindex, battleCardModel);
                battleCardModel.Inhand = false;
                break;
            // A plain DECK target keeps the card's list position. Only M_DECK reorders.
            case BattleCardState.DECK:
                battleCardModel.CardState = BattleCardState.DECK;
                battleCardModel.FreeAmmoTem = 0;
                if (battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }
                battleCardModel.Inhand = false;
                break;
            case BattleCardState.HAND:
            case BattleCardState.M_HAND:
                if (!battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.AddInHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }
                battleCardModel.Inhand = true;
                battleCardModel.CardState = BattleCardState.HAND;
                // Each card entering the hand is bound to the hand's CanvasGroup for dragging and
                // gets a battle tooltip.
                cardView.BindDragEvent(GameObject.Find("HandCardDeck").GetComponent<CanvasGroup>());
                cardView.GetComponent<TipViewHelper>().Init(GameFlow.Battle, (int)TipObjType.Card, battleCardModel.Card, null);
                break;
            // Moving to the end of both lists keeps the discard pile ordered by discard time.
            case BattleCardState.DIS:
            case BattleCardState.AUTODIS:
            case BattleCardState.M_DIS:
                if (battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }

                battleCardModel.Inhand = false;
                battleCardModel.CardState = BattleCardState.DIS;
                RemoveCardToAllCard(battleCardModel);
                AddCardToAllCard(battleCardModel);
                break;
            case BattleCardState.M_Destroy:
                if (battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }
                battleCardModel.Inhand = false;
                BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DestroyCard,
                BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                battleCardModel.CardState = BattleCardState.M_Destroy;
                // A destroyed card leaves both battle lists. A player card is also removed from
                // the adventure deck by DeckID, so it is gone after the battle too.
                RemoveCardToAllCard(battleCardModel);
                //移除卡组容器中的卡牌
                if (battleCardModel.IsPlayerCard)
                {
                    BattleCardModel playerCard = AdventureData.Cards.Find(x => x.DeckID == battleCardModel.DeckID);
                    SingletonComponent<AdventureControl>.Instance.RemoveCard(playerCard);
                }

                break;
            case BattleCardState.M_CONSUME:
                if (battleCardModel.Inhand)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent,
                    BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }
                battleCardModel.Inhand = false;
                BattleHelper.GetHeroData().EventListener(EventTriggerEnum.ConsumeCard,
                BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                // Stays in both lists with state M_CONSUME, so GetAllCard still returns it but no
                // pile filter does.
                battleCardModel.CardState = targetState;
                break;

        }

        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();
        // Refreshes the browse view if it has been created, using browseType to choose the list.
        if (ViewBase<CardBrowseView>.isInit)
        {
            //当前缩放状态刷新
            if (browseType == 1)
            {
                ViewBase<CardBrowseView>.Instance.ShowCards(GetFakeDeckCard());
            }
            else
            {
                ViewBase<CardBrowseView>.Instance.ShowCards(GetAllDisCard());
            }
        }
        // Raised after the counters and the browser have been updated, then the hand views are
        // redrawn.
        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.CardStateChange,
        BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
        RefreshHandCard(); //卡牌状态变动时刷新卡牌状态上的展示
    }
   
    /// <summary>
    /// Bulk state change used by Shuffle. It clears temporary free ammo and updates the counters,
    /// but does not reorder the lists or fire any events.
    /// </summary>
    private void SetCardsState(List<BattleCardModel> battleCardModels, BattleCardState battleCardState)
    {
        foreach (var battleCardModel in battleCardModels)
        {
            battleCardModel.FreeAmmoTem = 0;
            battleCardModel.CardState = battleCardState;
        }
        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();
    }


    private void SetCardOnCardSlot(Transform card, bool reSetPos = true)
    {
        foreach (var item in CardSlots)
        {
            // Puts the transform in the first slot whose only Transform is itself. If no slot is
            // free, the card is left where it is.
            if (item != handCardDeck.transform && item.GetComponentsInChildren<Transform>().Length == 1)
            {
                card.SetParent(item);
                if (reSetPos)
                {
                    card.localPosition = Vector3.zero;
                }
                break;
            }
        }
    }
    /// <summary>
    /// 清除所有卡牌的无视消耗
    /// </summary>
    public void ClearAllCardFreeAmmo()
    {
        // Clears FreeAmmoTem on every card in the battle list, whatever its pile. Permanent
        // FreeAmmo is left alone.
        List<BattleCardModel> cardList = GetAllCard();
        foreach (var item in cardList)
        {
            item.FreeAmmoTem = 0;
        }
    }
    /// <summary>
    /// Returns the first empty slot, or null if every slot is taken. The dragged card's home slot
    /// counts as taken even though the card is outside it while dragged.
    /// </summary>
    private Transform GetOneCardSlot()
    {
        Transform ret = null;
        foreach (var item in CardSlots)
        {
            if (CurrentDrag != null)
            {
                if (CurrentDrag.setTransform == item)
                {
                    continue;
                }
            }
            if (item != handCardDeck.transform && item.GetComponentsInChildren<Transform>().Length == 1)
            {
                ret = item;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// 展示可消耗卡牌
    /// </summary>
    public List<CardView> ShowCanDisCard(int type, bool hide = false)
    {
        // Returns hand cards of the given type, or of any type for CardType.All, that lack
        // CK_CannotConsume. With hide set, every other slot is deactivated, empty ones included,
        // until RecoveryAllHandCard runs.
        List<CardView> ret = new List<CardView>();
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardView cardView = CardSlots[i].GetComponentInChildren<CardView>();
            if (cardView != null)
            {
                if (cardView.GetCardModel().CardType == (CardTypeEnum)type || type == (int)CardType.All)
                {
                    if (cardView.GetCardModel().KeyWords.Contains("CK_CannotConsume") == false)
                    {
                        ret.Add(cardView);
                        continue;
                    }
                }
            }

            if (hide)
            {
                CardSlots[i].gameObject.SetActive(false);
            }

        }
        return ret;
    }

    /// <summary>
    /// 展示可升级卡
    /// </summary>
    public List<CardView> ShowCanUpGradeCard(int type, bool hide = false)
    {
        // Same filter and hiding as ShowCanDisCard, but keeps cards that
        // Utils_Card.CheckCardHasUpgrad accepts.
        List<CardView> ret = new List<CardView>();

        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardView cardView = CardSlots[i].GetComponentInChildren<CardView>();
            if (cardView != null)
            {
                if (cardView.GetCardModel().CardType == (CardTypeEnum)type || type == (int)CardType.All)
                {
                    if (Utils_Card.CheckCardHasUpgrad(cardView.GetCardModel()))
                    {
                        ret.Add(cardView);
                        continue;
                    }
                }
            }
            if (hide)
            {
                CardSlots[i].gameObject.SetActive(false);
            }
        }
        return ret;
    }



    /// <summary>
    /// Undoes the hiding done by the two Show methods above.
    /// </summary>
    public void RecoveryAllHandCard()
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardSlots[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps effect names to triggers on the shared animator, with sounds for destroy, consume,
    /// upgrade and shuffle. An unknown name does nothing.
    /// </summary>
    public void CommonPlayAnimation(string triggerName)
    {
        switch (triggerName)
        {
            case "Destroy":
                CommonAnimator.SetTrigger("Destroy");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove", 0f);
                break;
            case "Consume":
                CommonAnimator.SetTrigger("Consume");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove", 0f);
                break;
            case "Discard":
                CommonAnimator.SetTrigger("Discard");
                break;
            case "Addtohand":
                CommonAnimator.SetTrigger("Addtohand");
                break;
            case "Addtocard":
                CommonAnimator.SetTrigger("Addtocard");
                break;
            case "Turn":
                CommonAnimator.SetTrigger("Turn");
                break;
            case "InstantHand":
                CommonAnimator.SetTrigger("InstantHand");
                break;
            case "Transform":
                CommonAnimator.SetTrigger("Transform");
                break;
            case "Fusion":
                CommonAnimator.SetTrigger("Fusion");
                break;
            case "Duplicate":
                CommonAnimator.SetTrigger("Duplicate");
                break;
            case "Upgrade":
                CommonAnimator.SetTrigger("Upgrade");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)", 0.4f);
                break;
            case "Shuffle":
                CommonAnimator.SetTrigger("Shuffle");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/Shuffle", 0.2f);
                break;
            case "Defeat":
                CommonAnimator.SetTrigger("Defeat");
                break;
        }
    }
    /// <summary>
    /// Draw-pile animations: "DealCard" when a card leaves the pile and "DisCard" when one is put
    /// back. Both play the same sound.
    /// </summary>
    public void DrawDeckPlayAnimation(string triggerName)
    {
        switch (triggerName)
        {
            case "DealCard":
                DrawCardAnimator.SetTrigger("DealCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
            case "DisCard":
                DrawCardAnimator.SetTrigger("DisCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
        }
    }
    public void DisDeckPlayAnimation(string triggerName)
    {
        switch (triggerName)
        {
            case "DisCard":
                DisCardAnimator.SetTrigger("DisCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
        }
    }

    /// <summary>
    /// Returns true if at least one hand card is affordable. An empty hand returns false.
    /// </summary>
    private bool CheckHaveAnyCardCanUse()
    {
        List<BattleCardModel> handCard = GetAllHandCard();

        bool ret = false;
        for (int i = 0; i < handCard.Count; i++)
        {
            int needammo = AttributeInterPreter.ConvorStringToInt(handCard[i].Card.CardAmmo,
                BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), handCard[i]);
            // An evaluated cost of exactly 99 counts as usable without checking ammo.
            if (needammo == 99)
            {
                ret = true;
            }
            else
            {
                // Effective cost is the base cost minus card-temporary, card and hero free ammo,
                // clamped to 0..99. Example: cost 3, FreeAmmoTem 1, FreeAmmo 0 and hero FreeAmmo 1
                // give 1, which is usable with 1 ammo.
                needammo = Mathf.Clamp(needammo -
                    (handCard[i].FreeAmmoTem + handCard[i].FreeAmmo +
                    BattleHelper.GetHeroData().FreeAmmo)
                    , 0, 99);
                if (SingletonComponent<BattleControl>.Instance.Ammo.GetValue() >= needammo)
                {
                    ret = true;
                }
            }
        }
        return ret;
    }


    /// <summary>
    /// Filters by card type using exclusive bounds min &lt; type &lt; max.
    /// </summary>
    public static List<BattleCardModel> GetCardInListByType(List<BattleCardModel> list, int type)
    {
        int min = 0;
        int max = 0;
        // Attack selects types 1 through Power, and All selects 1 through All - 1. Type 0 is never
        // matched by either.
        if (type == (int)CardType.Attack)
        {
            min = 0;
            max = (int)CardType.Power + 1;
        }
        else if (type == (int)CardType.All)
        {
            min = 0;
            max = (int)CardType.All;
        }
        else
        {
            min = type - 1;
            max = type + 1;
        }
        // For any other type, min = type - 1 and max = type + 1, so only that exact value passes.
        // Example: type 3 gives 2 < t < 4.
        return list.FindAll(x => (int)x.Card.CardType < max && (int)x.Card.CardType > min);
    }
}
