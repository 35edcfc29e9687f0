/*
 * Lets the player pick cards from the hand for a battle effect. InitView opens the view, counts
 * the cards eligible for the effect code and creates one empty slot per card to pick. If none can
 * be picked, it runs the callback and closes at once. Each placed or removed card is reported to
 * AddorRemoveOneElement, which shows the confirm button only at the exact target count. Discard
 * then hands the slotted cards to BattleDeckView with the chosen effect and destination. HideView
 * and Recovery toggle the panel so the board can be seen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PickCardView : ViewBase<PickCardView>
{
    private Transform MaskImage;
    private Transform Horizontal;
    private Button Button_confirm;
    private Button Button_Hide;
    private GameObject HideFlag;

    //需要的卡牌数量
    private int useCardCount;
    /// <summary>
    /// Destination code for the picked cards, read in Discard: 5 deck, 6 hand, 7 discard, 8
    /// consume, 9 destroy.
    /// </summary>
    private int UseCardType;
    /// <summary>
    /// Effect code: 11 upgrade, 12 clone, 13 fuse, 14 transform; any other value discards.
    /// </summary>
    private int UseCardFunction;
    private int selectCardNum;
    /// <summary>
    /// Extra effect parameters; only values[2] is read, as the transform argument.
    /// </summary>
    public int[] values;
    private Transform[] sets;

    //回调函数
    private UnityAction CallBack;

    public void InitView(int selectCardNum, int selectCardType, int UseCardFunction, int UseCardType, UnityAction CallBack)
    {
        // Horizontal is looked up in Refresh, which must have run before the slot loop below.
        Open();

        int sum = 0;
        // Only codes 10 to 14 give a pool size. Any other code leaves sum at 0, which skips
        // picking.
        switch (UseCardFunction)
        {
            case 10:
                sum = BattleDeckView.Instance.ShowCanDisCard(selectCardType, true).Count;
                break;
            case 11:
                sum = BattleDeckView.Instance.ShowCanUpGradeCard(selectCardType, true).Count;
                break;
            case 12:
                sum = BattleDeckView.Instance.GetAllHandCard().Count;
                break;
            case 13:
                sum = BattleDeckView.Instance.GetAllHandCard().Count;
                break;
            case 14:
                sum = BattleDeckView.Instance.GetAllHandCard().Count;
                break;
        }

        // The target is capped at the pool size. For example, asking for 3 with only 2 upgradable
        // cards creates 2 slots.
        if (selectCardNum >= sum)
        {
            selectCardNum = sum;
        }

        if (selectCardNum > 0)
        {
            sets = new Transform[selectCardNum];
            for (int i = 0; i < selectCardNum; i++)
            {
                //创建卡牌槽
                GameObject CardSlotGo = SingletonComponent<PrefabManager>.Instance.GetCardSlotPerfab(Vector3.zero, Vector3.one, Horizontal);
                CardSlotGo.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Empty_01");
                CardSlotGo.name = "CardSlot";
                sets[i] = CardSlotGo.transform;
            }

            // UI raycasting stays on while picking and is reset in OnDestroy.
            Global.raycastUI = true;
            useCardCount = 0;
            this.selectCardNum = selectCardNum;
            this.UseCardFunction = UseCardFunction;
            this.UseCardType = UseCardType;
            this.CallBack = CallBack;
        }
        else
        {
            // With nothing to pick, the effect goes on through the callback and the view closes.
            CallBack();
            Close();
        }
    }

    public override void Refresh()
    {
        MaskImage = transform.Find("BackgroundImage");
        Horizontal = transform.Find("BodyPanel/Horizontal");
        Button_confirm = transform.Find("BodyPanel/Button").GetComponent<Button>();
        Button_Hide = transform.Find("BodyPanel/Button_Hide").GetComponent<Button>();
        HideFlag = transform.Find("BodyPanel/Button_Hide/Image").gameObject;
        Button_confirm.onClick.AddListener(Discard);
        Button_Hide.onClick.AddListener(HideView);
        HideFlag.SetActive(false);
        // Refresh resets the effect parameters to five zeros.
        values = new int[5];
        SetButtonState(1);//设置button
        // The view moves under BattleDeckView at depth 200 and takes the hand deck's sibling
        // index. This pushes the hand one place later, so hand cards draw above this panel.
        transform.SetParent(BattleDeckView.Instance.transform);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 200);
        transform.SetSiblingIndex(BattleDeckView.Instance.HandCardDeck.transform.GetSiblingIndex());
        if (BattleDeckView.isInit)
        {
            // End turn is hidden while picking and shown again in Close.
            BattleMainView.Instance.EndTurnButton.gameObject.SetActive(false);
        }
    }

    public override void Close()
    {
        // Cards left in the hand are restored before the end-turn button comes back.
        BattleDeckView.Instance.RecoveryAllHandCard();
        if (BattleDeckView.isInit)
        {
            BattleMainView.Instance.EndTurnButton.gameObject.SetActive(true);
        }
        base.Close();
    }

    public void Discard()
    {
        //清除DragComponent
        var selectList = GetComponentsInChildren<CardView>();


        foreach (var item in selectList)
        {
            Destroy(item.GetComponent<DragCompent>());
            // Cards lose dragging and move to the parent so they survive this view closing.
            item.transform.SetParent(transform.parent);
        }

        //此操作会移动卡牌
        BattleCardState destState = BattleCardState.M_HAND;
        switch (UseCardType)
        {
            case 5:
                destState = BattleCardState.M_DECK;
                break;
            case 6:
                destState = BattleCardState.M_HAND;
                break;
            case 7:
                destState = BattleCardState.M_DIS;
                break;
            case 8:
                destState = BattleCardState.M_CONSUME;
                break;
            case 9:
                destState = BattleCardState.M_Destroy;
                break;
        }
        if (UseCardFunction == 11)
        {
            BattleDeckView.Instance.UpGradeCard(selectList, BattleCardState.M_HAND, destState, CallBack);
        }
        else if (UseCardFunction == 12)
        {
            BattleDeckView.Instance.CloneCard(selectList, BattleCardState.M_HAND, destState, CallBack);
        }
        else if (UseCardFunction == 13)
        {
            // Fusion uses the first two picked cards, so it needs at least two.
            BattleDeckView.Instance.FusionCard(selectList[0], selectList[1], BattleCardState.M_HAND, destState, CallBack);
        }
        else if (UseCardFunction == 14)
        {
            BattleDeckView.Instance.TransformCard(selectList, values[2], BattleCardState.M_HAND, destState, CallBack);
        }
        else
        {
            BattleDeckView.Instance.DisCards(selectList, destState, CallBack);
        }
        Close();
    }

    public void AddorRemoveOneElement(int state)
    {
        // state is added to the count. With a target of 2, the counts 1 and 3 keep confirm hidden
        // and only 2 shows it.
        useCardCount += state;
        if (useCardCount == selectCardNum)
        {
            SetButtonState(3);
        }
        else
        {
            SetButtonState(1);
        }
    }

    public void SetButtonState(int state)
    {
        switch (state)
        {
            case 1:
                //修改为不可用
                Button_confirm.gameObject.SetActive(false);
                break;
            // State 2 leaves the button as it is.
            case 2:
                break;
            //可以被点击
            case 3:
                Button_confirm.gameObject.SetActive(true);
                break;
        }
    }

    public override void OnDestroy()
    {
        Global.raycastUI = false;
        base.OnDestroy();
    }

    public void HideView()
    {
        HideFlag.SetActive(true);
        MaskImage.gameObject.SetActive(false);
        Horizontal.gameObject.SetActive(false);
        Button_confirm.gameObject.SetActive(false);
        // Swapping the listener makes the same button toggle between hiding and restoring.
        Button_Hide.onClick.RemoveAllListeners();
        Button_Hide.onClick.AddListener(Recovery);
    }

    public void Recovery()
    {
        HideFlag.SetActive(false);
        MaskImage.gameObject.SetActive(true);
        Horizontal.gameObject.SetActive(true);
        // Confirm comes back only if exactly the target number of cards is picked.
        Button_confirm.gameObject.SetActive(useCardCount == selectCardNum ? true : false);
        Button_Hide.onClick.RemoveAllListeners();
        Button_Hide.onClick.AddListener(HideView);
    }

    public override void Doback()
    {
        // Back while picking shows the quit-play message.
        MessageView.Msg_QuitPlay();
        base.Doback();
    }
}
