/*
 * Reveals a bought package. OpenPackage opens the view with the package art on a face-down card
 * and hides the close button. Clicking that card plays the reveal animation and fills numbered
 * reward slots with cards or relics read from the package's ExtraInfo. Closing runs the optional
 * CloseEvent before the base close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class PackageGetView : ViewBase<PackageGetView> {
    private Transform Unlock_Reward;
    private SelectGroup selectGroup;
    private MainShopItemInfo mainShopItemInfo;
    private Button CloseBtn;
    public UnityAction CloseEvent;
    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null) {
        if (!isInit) {
            // CloseEvent is assigned here only during first-time setup, so the handler passed on
            // that Open is the one kept.
            this.CloseEvent = CloseEvent;
            CloseBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            Unlock_Reward = transform.Find("BodyPanel/Unlock_Reward_Package");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            // Every reward added below joins this one select group.
            selectGroup.InitComponent(1, 1, TipView.OnUnselectElement);
            CloseBtn.onClick.AddListener(Close);
        }
        base.Open(OnInit);
    }
    public override void Close() {
        if (CloseEvent != null) {
            CloseEvent();
        }
        base.Close();
    }
    public override void Doback() {
        MessageView.Msg_QuitGame();
        base.Doback();
    }
    public void OpenPackage(MainShopItemInfo mainShopItemInfo, UnityAction OnInit = null, UnityAction CloseEvent = null) {
        Open(OnInit, CloseEvent);
        // Stored for ShowRewardPanel, which reads it when the card is clicked.
        this.mainShopItemInfo = mainShopItemInfo;
        // The reveal handler is attached once, however many packages are opened.
        Unlock_Reward.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.RemoveListener(PlayPackageAnimation);
        Unlock_Reward.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.AddListener(PlayPackageAnimation);
        Unlock_Reward.Find("Shuffle/Card_Type").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", mainShopItemInfo.SpriteName);
        // The close button stays hidden until the rewards are shown, so the package must be
        // revealed first.
        CloseBtn.gameObject.SetActive(false);
    }

    public void PlayPackageAnimation() {
        Unlock_Reward.GetComponent<Animator>().SetTrigger("on");
        // Rewards are placed right after the animation is triggered, without waiting for it to
        // finish.
        ShowRewardPanel();
    }

    public void ShowRewardPanel() {
        // ExtraInfo holds type-id pairs and needs an even number of fields. For example, 1-5-2-8
        // puts card 5 in Card_Type_1 and relic 8 in Card_Type_2; type 1 means a card and any other
        // type a relic.
        string[] ExtraInfos = mainShopItemInfo.ExtraInfo.Split('-');
        CloseBtn.gameObject.SetActive(true);
        for (int i = 0; i < ExtraInfos.Length; i += 2) {
            // Pair index i maps to slot i / 2 + 1, so slots are numbered from 1.
            Transform r = Unlock_Reward.Find("Shuffle/Card_Type_" + (i / 2 + 1) + "/Image");
            int id = Utils_Mathf.StrToInt(ExtraInfos[i + 1]);
            if (ExtraInfos[i] == "1") {
                Card card = CardDictionary.GetNewParam(id);
                AddCardToReward(card, r);
            }
            else {
                Relics relics = RelicsDictionary.GetParam(id);
                AddRelicsToReward(relics, r);
            }
        }
    }
    public void AddCardToReward(Card card, Transform transformParent) {
        BattleCardModel battleCardItem = new BattleCardModel(card, BattleCardState.DECK, true);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCardItem, Vector3.zero, Vector3.one, transformParent);
        SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);                                                            //加入选择组
        // This assignment replaces any earlier handler. On selection the card's own handler runs
        // first, then the component's state change.
        selectComponent.OnSelected = cardView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Card, card, null);
    }

    public void AddRelicsToReward(Relics relics, Transform transformParent) {
        GameObject itemGo = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, transformParent);
        RelicsView relicsView = itemGo.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);
        SelectComponent selectComponent = itemGo.gameObject.AddComponent<SelectComponent>();
        // Same order as for cards: the relic's handler runs first, then the state change.
        selectComponent.OnSelected = relicsView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        selectGroup.AddElement(selectComponent);
        // The raycast target is turned on so the relic can be clicked and selected.
        itemGo.GetComponent<Image>().raycastTarget = true;
        itemGo.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relics);
    }
}
