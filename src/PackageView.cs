/*
 * Previews a package's contents in a horizontal row. ShowPackagePanel and ShowRewardPanel both
 * open the view, clear the row and add one card or relic for each type-id pair in the item's
 * ExtraInfo. Each entry joins a shared select group and gets a tip helper for its card or relic.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PackageView : ViewBase<PackageView> {
    private Transform HorizontalLayoutGroup;
    private SelectGroup selectGroup;
    private Button CloseBtn;
    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null) {
        // The widgets and the select group are set up only once; later Opens reuse them.
        if (!isInit) {
            CloseBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            HorizontalLayoutGroup = transform.Find("BodyPanel/Horizontal");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            selectGroup.InitComponent(1, 1, TipView.OnUnselectElement);
            CloseBtn.onClick.AddListener(Close);
        }
        base.Open(OnInit);
    }
    public override void Close() {
        base.Close();
    }
    public override void Doback() {
        // Back closes the preview before the base back handling.
        Close();
        base.Doback();
    }
    public void ShowPackagePanel(MainShopItemInfo mainShopItemInfo) {
        Open();
        // ExtraInfo must have an even number of '-' fields, read as a type and then an id. Type 1
        // is a card and any other type is a relic.
        string[] ExtraInfos = mainShopItemInfo.ExtraInfo.Split('-');
        // Clearing first keeps an earlier preview from staying in the row.
        HorizontalLayoutGroup.transform.DeleteAllChild();
        for (int i = 0; i < ExtraInfos.Length; i += 2) {
            int id = Utils_Mathf.StrToInt(ExtraInfos[i + 1]);
            if (ExtraInfos[i] == "1") {
                Card card = CardDictionary.GetNewParam(id);
                AddCardToReward(card);
            }
            else {
                Relics relics = RelicsDictionary.GetParam(id);
                AddRelicsToReward(relics);
            }
        }
    }

    /// <summary>
    /// Takes the same steps as ShowPackagePanel.
    /// </summary>
    public void ShowRewardPanel(MainShopItemInfo mainShopItemInfo) {
        Open();
        string[] ExtraInfos = mainShopItemInfo.ExtraInfo.Split('-');
        HorizontalLayoutGroup.transform.DeleteAllChild();
        for (int i = 0; i < ExtraInfos.Length; i += 2) {
            int id = Utils_Mathf.StrToInt(ExtraInfos[i + 1]);
            if (ExtraInfos[i] == "1") {
                Card card = CardDictionary.GetNewParam(id);
                AddCardToReward(card);
            }
            else {
                Relics relics = RelicsDictionary.GetParam(id);
                AddRelicsToReward(relics);
            }
        }
    }

    public void AddCardToReward(Card card) {
        // The card is built as a deck-state battle card for display.
        BattleCardModel battleCardItem = new BattleCardModel(card, BattleCardState.DECK, true);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCardItem, Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);                                                            //加入选择组
        // This assignment drops any earlier handler, so selection calls the card's handler and
        // then the component's state change.
        selectComponent.OnSelected = cardView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Card, card, null);
    }

    public void AddRelicsToReward(Relics relics) {
        GameObject itemGo = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        RelicsView relicsView = itemGo.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);
        SelectComponent selectComponent = itemGo.gameObject.AddComponent<SelectComponent>();
        selectComponent.OnSelected = relicsView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        selectGroup.AddElement(selectComponent);
        // Turned on so that the relic image receives clicks for selection.
        itemGo.GetComponent<Image>().raycastTarget = true;
        itemGo.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relics);
    }
}
