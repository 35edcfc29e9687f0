/*
 * Runs the post-battle reward screen and a queue of fixed reward panels. Open grants coins for the
 * current level and starts RefreshReward, which fills the row with randomly rolled cards or
 * relics. GetFixedReward queues preset rewards in AllOnceRewards, and only the head of the queue
 * is on screen. Selecting enough elements makes OnSelectEnough place the submit button under the
 * first pick. OnSubmitEvent then runs IE_GetReward, which grants the picks, fires the reward's
 * callback, and either shows the next queued panel or closes. CanCheck locks input while rolls or
 * grants are running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RewardView : ViewBase<RewardView>
{
    /// <summary>
    /// Number of coins spent per reroll. It is also the text on the refresh button and the amount
    /// checked to pick the button's sprite and colour.
    /// </summary>
    private int RefreshPrice = 25;

    private Transform HorizontalLayoutGroup;

    private SelectGroup selectGroup;

    public LocalizationListener buttonText;

    private Text CoinText;

    private Text TipText;

    private Button MapButton;

    private Button submitButton;

    private Button glossaryButton;

    private Button RefreshButton;
    private Text RefreshText;
    private Image RefreshImage;

    private CanvasGroup canvasGroup;

    private UnityAction OnGetReward;
    /// <summary>
    /// FIFO queue of fixed rewards. Index 0 is the panel on screen, and IE_GetReward removes it
    /// once its picks are granted.
    /// </summary>
    private List<OnceReward> AllOnceRewards;

    /// <summary>
    /// Reward-type filter used by RefreshReward: 2 folds relic rolls into card tiers, 3 lifts card
    /// rolls into relic tiers and hides the refresh button, and any other value keeps the rolls
    /// unchanged. The debug flags only ever raise it to 2 or 3.
    /// </summary>
    public int TheRewardType = 1;

    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null)
    {
        OnClose = CloseEvent;
        base.Open(OnInit);
        // Init reads CoinText, RefreshButton and selectGroup, which Refresh looks up on first run,
        // so those fields must be assigned before this call.
        Init();
    }

    public void GetFixedReward(string[] value, UnityAction CloseEvent = null)
    {
        // Fixed rewards can arrive before the view has been opened, so the one-time lookups in
        // Refresh are forced here, and isInit is set so they don't run twice.
        if (!isInit)
        {
            Refresh();
            isInit = true;
        }

        CoinText.gameObject.SetActive(false);

        OnceReward TheReward = new OnceReward();

        TheReward.value = value;
        TheReward.CloseEvent = CloseEvent;

        AllOnceRewards.Add(TheReward);
        // A reward is shown right away only when the queue was empty. If another panel is already
        // showing, this one waits until IE_GetReward dequeues the head and calls ShowRewardPanel
        // on the next entry.
        if (AllOnceRewards.Count == 1)
        {
            ShowRewardPanel(TheReward);
        }
    }

    public override void Refresh()
    {
        if (!isInit)
        {
            canvasGroup = transform.GetComponent<CanvasGroup>();

            AllOnceRewards = new List<OnceReward>();

            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");

            TipText = transform.Find("BodyPanel/TipText").GetComponent<Text>();
            CoinText = transform.Find("BodyPanel/CoinText").GetComponent<Text>();

            submitButton = transform.Find("BodyPanel/Button").GetComponent<Button>();
            RefreshButton = transform.Find("BodyPanel/RefreshButton").GetComponent<Button>();
            glossaryButton = transform.Find("BodyPanel/GlossaryButton").GetComponent<Button>();
            glossaryButton.onClick.RemoveAllListeners();
            glossaryButton.onClick.AddListener(() =>
            {
                ViewBase<GlossaryView>.Instance.Open(null);
            });

            RefreshImage = RefreshButton.GetComponent<Image>();
            RefreshText = RefreshButton.transform.Find("Text").GetComponent<Text>();

            submitButton.onClick.AddListener(OnSubmitEvent);
            buttonText = transform.Find("BodyPanel/Button/Text").GetComponent<LocalizationListener>();
            HorizontalLayoutGroup = transform.Find("BodyPanel/Horizontal");

            selectGroup = gameObject.AddComponent<SelectGroup>();

            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();

            // The map shortcut is wired only in Adventure mode; in other modes the button is
            // hidden instead.
            if (Global.Mode == (int)Mode.Adventure)
            {
                MapButton.onClick.AddListener(CheckMapEvent);
            }
            else
            {
                MapButton.gameObject.SetActive(false);
            }

            // Submit, tip and refresh start hidden. RefreshReward or OnSelectEnough shows them
            // once rewards exist.
            submitButton.gameObject.SetActive(false);

            TipText.gameObject.SetActive(false);
            RefreshButton.gameObject.SetActive(false);

            RefreshButton.onClick.AddListener(RefreshRewardByCoin);
        }

        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Reward");
        base.Refresh();
    }

    public override void Close()
    {
        Global.SingleDatas.SetData("Tutorial_Reward", 1);

        TipView.HideTip();

        if (OnClose != null)
        {
            OnClose();
        }

        base.Close();
    }

    public override void Doback()
    {
        MessageView.Msg_QuitPlay();
        base.Doback();
    }

    public void CloseRefresh()
    {
        RefreshButton.gameObject.SetActive(false);
    }

    void Init()
    {
        AdventureData.ShowRelics.Clear();
        AdventureData.ShowCards.Clear();

        // Levels are 1-based while rewardConfigs is 0-based, so Level 1 reads element 0.
        RewardConfig rewardConfig = AdventureData.rewardConfigs[AdventureData.Level - 1];

        int baseCoin = Utils_Mathf.Range(rewardConfig.minCoin, rewardConfig.maxCoin);
        // Integer percentage bonus with truncation, e.g. baseCoin 30 and Event_CoinImprove 50 give
        // 30*50/100 = 15, for a total of 45 coins. With a bonus of 0 the second text format below
        // is used.
        int coinImprove = baseCoin * AdventureData.Event_CoinImprove / 100;

        SingletonComponent<AdventureControl>.Instance.ChangeCoin(baseCoin + coinImprove);

        CoinText.text = AdventureData.Event_CoinImprove > 0 ?
            string.Format("+{0} {2}\n" + "{3}" + " +{1} " + LocalizationManager.GetParam("UI_Text_Coins"),
            baseCoin, coinImprove,
            LocalizationManager.GetParam("UI_Text_Coins"),
            LocalizationManager.GetParam("UI_Text_ExtraCoins"))
            : string.Format("+{0} {1}", baseCoin, LocalizationManager.GetParam("UI_Text_Coins"));

        StartCoroutine(RefreshReward(rewardConfig, 0));
    }

    void CheckMapEvent()
    {
        // The reward view hides itself while the map is open, and the map's close callback shows
        // it again.
        ViewBase<MapView>.Instance.Open_CheckMap(() =>
        {
            ViewBase<RewardView>.Instance.gameObject.SetActive(true);
        });

        ViewBase<RewardView>.Instance.gameObject.SetActive(false);
    }

    void RefreshRewardByCoin()
    {
        // The reroll runs only if UseCoin succeeds. It then rolls with a 0.2 s gap between slot
        // reveals, while the first roll from Init uses no gap.
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(RefreshPrice))
        {
            StartCoroutine(RefreshReward(AdventureData.rewardConfigs[AdventureData.Level - 1], 0.2f));
        }
    }

    IEnumerator RefreshReward(RewardConfig rc, float yieldTime)
    {
        AdventureData.ShowingCards.Clear();
        AdventureData.ShowingRelics.Clear();
        // Input stays locked until every slot has been rolled and revealed, and it is released at
        // the end of the coroutine.
        CanCheck(false);

        RefreshText.text = RefreshPrice.ToString();
        // The button's look reflects whether the price can be paid at the moment of the roll:
        // Button_01 with black text if affordable, Button_03 with red text if not.
        if (SingletonComponent<AdventureControl>.Instance.CheckCoin(RefreshPrice))
        {
            RefreshImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Button_01");
            RefreshText.color = Utils_Color.Black_Text;
        }
        else
        {
            RefreshImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Button_03");
            RefreshText.color = Utils_Color.Red_Text;
        }

        RefreshButton.gameObject.SetActive(true);

        // The submit button may still be parented to a reward element from the previous selection,
        // so it is moved back to BodyPanel before DeleteAllChild wipes the row. Otherwise it would
        // be destroyed along with that element.
        submitButton.transform.SetParent(transform.Find("BodyPanel"));
        submitButton.gameObject.SetActive(false);

        buttonText.Key = "UI_Text_Confirm";
        Utils_Transform.DeleteAllChild(HorizontalLayoutGroup.transform);

        // Selection limit is the config's canGetNum plus any event bonus, and reaching it triggers
        // OnSelectEnough.
        selectGroup.InitComponent(rc.canGetNum + AdventureData.Event_RewardCardImprove, 1, TipView.OnUnselectElement, OnSelectEnough);

        int rewardNum = rc.selectNum + AdventureData.Event_RewardcanSelectCardImprove;
        // Slot count is selectNum plus the event bonus. All slot prefabs are created first so that
        // the reveal loop can fill and animate them one by one.
        Transform[] rewardSet = new Transform[rewardNum];

        for (int i = 0; i < rewardNum; i++)
        {
            rewardSet[i] = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CommonAnimator", Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform).transform;
        }


        // If both debug flags are on, the relics-only check runs second, so it wins.
        if (SingletonComponent<Test_Debug>.Instance.RewardOnlyCard)
        {
            TheRewardType = 2;
        }
        if (SingletonComponent<Test_Debug>.Instance.RewardOnlyRelics)
        {
            TheRewardType = 3;
        }

        for (int i = 0; i < rewardNum; i++)
        {
            int rewardType = Utils_Reward.MathfReward(rc);

            // Roll values 1 to 3 are card tiers and values above 3 are relic tiers offset by 3.
            // For example, in card-only mode a roll of 5 becomes card tier 2, and in relic-only
            // mode a roll of 2 becomes 5, which is relic tier 2.
            if (TheRewardType == 2)
            {
                if (rewardType > 3)
                {
                    rewardType -= 3;
                }
            }
            else if (TheRewardType == 3)
            {
                CloseRefresh();
                if (rewardType < 4)
                {
                    rewardType += 3;
                }
            }

            if (rewardType <= 3)
            {
                Card reward = Utils_Reward.GetRewardCard(rewardType, rc, (int)CardGetWay.GetByEnemy);
                AddCardToReward(reward, rewardSet[i].transform.Find("Shuffle/Card_Type"));
            }
            else
            {
                if (rewardType > 3)
                {
                    // Removes the relic offset again, so a roll of 5 asks GetRelicsNoRepeat for
                    // tier 2.
                    rewardType -= 3;
                }
                Relics reward = Utils_Reward.GetRelicsNoRepeat(rewardType, rc, (int)CardGetWay.GetByEnemy);
                AddRelicsToReward(reward, rewardSet[i].transform.Find("Shuffle/Card_Type"));
            }

            rewardSet[i].GetComponent<Animator>().SetTrigger("Turn");
            // A yieldTime of 0 still yields once per slot, so reveals are spread over frames even
            // on the initial roll.
            yield return new WaitForSeconds(yieldTime);
        }

        CanCheck(true);
    }

    void ShowRewardPanel(OnceReward onceReward)
    {
        ViewBase<MaskView>.TryClose();

        MapButton.gameObject.SetActive(false);

        OnGetReward = onceReward.CloseEvent;

        // A fixed panel reinitialises the group with both limits set to 1, replacing the limits
        // from any earlier random roll.
        selectGroup.InitComponent(1, 1, TipView.OnUnselectElement, OnSelectEnough);

        Utils_Transform.DeleteAllChild(HorizontalLayoutGroup.transform);

        // value is read as pairs [type, id, ...], so it needs an even length or value[i+1] goes
        // out of range. Type "1" is a card and any other string is a relic; e.g.
        // {"1","12","2","5"} shows card 12 and relic 5.
        for (int i = 0; i < onceReward.value.Length; i += 2)
        {
            int index = Utils_Mathf.StrToInt(onceReward.value[i + 1]);
            if (onceReward.value[i] == "1")
            {
                Card reward = CardDictionary.GetNewParam(index);
                AddCardToReward(reward, HorizontalLayoutGroup.transform);
            }
            else
            {
                Relics reward = RelicsDictionary.GetParam(index);
                AddRelicsToReward(reward, HorizontalLayoutGroup.transform);
            }
        }
    }

    void AddCardToReward(Card card, Transform parent)
    {
        // The card is wrapped in a deck-state battle model because GetCardPrefab builds its view
        // from a BattleCardModel.
        BattleCardModel battleCardModel = new BattleCardModel(card, BattleCardState.DECK, true, 0);

        CardView cardItem = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCardModel, Vector3.zero, Vector3.one, parent);
        SelectComponent SelectElements = cardItem.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(SelectElements);
        // Plain assignment first, so the view's own handler replaces any delegate already on the
        // new component, and ChangeState is chained after it.
        SelectElements.OnSelected = cardItem.OnSelected;
        SelectElements.OnSelected += SelectElements.ChangeState;
        cardItem.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Card, card, null);
    }

    void AddRelicsToReward(Relics relics, Transform parent)
    {
        GameObject relicObj = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, parent);
        RelicsView relicsView = relicObj.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);

        SelectComponent SelectElements = relicObj.gameObject.AddComponent<SelectComponent>();
        SelectElements.OnSelected = relicsView.OnSelected;
        SelectElements.OnSelected += SelectElements.ChangeState;

        selectGroup.AddElement(SelectElements);

        // The relic image is made a raycast target so clicks reach its SelectComponent.
        relicObj.GetComponent<Image>().raycastTarget = true;
        relicObj.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relics);
    }

    void OnSelectEnough(bool state)
    {
        if (state)
        {
            // When enough elements are picked, the confirm button is attached to the first
            // selected element and placed 215 units below it, so it follows that element on
            // screen.
            submitButton.transform.SetParent(selectGroup.selectedList[0].transform);
            submitButton.transform.localScale = Vector3.one;
            submitButton.transform.localPosition = new Vector3(0, -215f);
            submitButton.gameObject.SetActive(true);

            buttonText.Key = "UI_Text_Confirm";
            TipText.gameObject.SetActive(false);
        }
        else
        {
            submitButton.gameObject.SetActive(false);
            TipText.gameObject.SetActive(false);
            buttonText.Key = "UI_Text_Confirm";
        }
    }

    void OnSubmitEvent()
    {
        TipView.HideTip();
        // Return the button to BodyPanel before the reward elements are destroyed or cleared, so
        // it survives for the next roll or panel.
        submitButton.transform.SetParent(transform.Find("BodyPanel"));
        submitButton.gameObject.SetActive(false);
        StartCoroutine(IE_GetReward());
    }

    IEnumerator IE_GetReward()
    {
        ViewBase<MaskView>.Instance.Open(null);

        CanCheck(false);

        List<BattleCardModel> rewardCard = new List<BattleCardModel>();
        List<Relics> rewardRelics = new List<Relics>();

        for (int i = 0; i < selectGroup.selectElememts.Count; i++)
        {
            // Selected elements are sorted into card or relic grants depending on whether they
            // carry a CardView. Every element that isn't selected is destroyed right away.
            if (selectGroup.isNeedSelect(selectGroup.selectElememts[i]))
            {
                if (selectGroup.selectElememts[i].GetComponent<CardView>())
                {
                    rewardCard.Add(selectGroup.selectElememts[i].GetComponent<CardView>().GetBattleCardModel());
                }
                else
                {
                    rewardRelics.Add(selectGroup.selectElememts[i].GetComponent<RelicsView>().Relics);
                }
            }
            else
            {
                Destroy(selectGroup.selectElememts[i].gameObject);
            }
        }

        bool getState = false;

        for (int j = 0; j < rewardCard.Count; j++)
        {
            SingletonComponent<AdventureControl>.Instance.AddCard(rewardCard[j], null);
            yield return new WaitForSeconds(0.1f);
        }

        for (int j = 0; j < rewardRelics.Count; j++)
        {
            getState = false;
            // Either AddRelics callback releases the wait, so the loop moves on whether the relic
            // is taken or not.
            SingletonComponent<AdventureControl>.Instance.AddRelics(rewardRelics[j], () => { getState = true; }, () => { getState = true; });
            yield return new WaitUntil(() => getState == true);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.33f);

        if (OnGetReward != null)
        {
            OnGetReward();
            // Cleared after one call so that a later panel without a CloseEvent can't fire the
            // previous panel's callback.
            OnGetReward = null;
        }

        CanCheck(true);
        ViewBase<MaskView>.Instance.Close();

        if (AllOnceRewards.Count > 0)
        {
            // Removes the panel just granted. In the normal Open flow the queue is empty, so
            // nothing is removed and the view closes below.
            AllOnceRewards.RemoveAt(0);
        }

        if (AllOnceRewards.Count > 0)
        {
            ShowRewardPanel(AllOnceRewards[0]);
        }
        else
        {
            Close();
        }
    }

    public void CanCheck(bool state)
    {
        // blocksRaycasts is turned off as well as interactable, so clicks fall through the whole
        // view rather than just greying out its controls.
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;

        glossaryButton.interactable = state;
        // HeroStateView may not exist yet, so its browse button is only toggled once that view is
        // initialised.
        if (ViewBase<HeroStateView>.isInit)
        {
            ViewBase<HeroStateView>.Instance.SetCardBrowsesButtonInteractable(state);
        }
    }
}
