/*
 * Shows the player's relics, each with a sell button that grants its Sell value in coins. Open
 * rebuilds the row from the given array: each relic gets a slot holding a RelicsView and an
 * ItemButton. Selecting a relic expands its button, and confirming it calls SellRelics. Close runs
 * the stored callback.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;


public class SellRelicsView : ViewBase<SellRelicsView>
{
    GameObject NoRelicsTipTitle;
    Transform horizontal;
    Button confirmButton;
    UnityAction CallBack;

    SelectGroup SelectGroup;
    List<Item> allShopItem;

    public override void Refresh()
    {
        TipView.HideTip();
        base.Refresh();
    }

    public void Open(Relics[] relicss, UnityAction CallBack)
    {
        if (!isInit)
        {
            NoRelicsTipTitle = transform.Find("BodyPanel/Text").gameObject;
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            allShopItem = new List<Item>();
            SelectGroup = gameObject.AddComponent<SelectGroup>();
            SelectGroup.InitComponent(1, 1, TipView.OnUnselectElement, null);

            horizontal = transform.Find("BodyPanel/Horizontal");
            confirmButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();

            confirmButton.onClick.AddListener(OnCloseEvent);

            if (ViewBase<HeroStateView>.isInit)
            {
                ViewBase<HeroStateView>.Instance.HideBottomButton(false);
                HeroStateView.StaticRefresh();
            }

            if (CallBack != null)
            {
                this.CallBack = CallBack;
            }
        }

        base.Open(null);

        for (int i = 0; i < allShopItem.Count; i++)
        {
            // Slots from the previous opening are hidden rather than destroyed. The relic's parent
            // is the item slot built in the loop below.
            allShopItem[i].RelicsView.transform.parent.gameObject.SetActive(false);
        }
        allShopItem.Clear();

        if (relicss.Length == 0)
        {
            NoRelicsTipTitle.gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < relicss.Length; i++)
            {
                NoRelicsTipTitle.gameObject.SetActive(false);

                Transform _item = SingletonComponent<PrefabManager>.Instance.GetItemSetPrefab(Vector3.zero, Vector3.one, horizontal).transform;

                GameObject relics = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new Vector3(0f, 0f, 0f), Vector3.one, _item);

                RelicsView relicsView = relics.AddComponent<RelicsView>();
                relicsView.SetRelices(relicss[i]);

                relicsView.gameObject.name = "Item";
                relicsView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relicss[i]);

                SelectComponent SelectElements = relicsView.gameObject.AddComponent<SelectComponent>();
                // Double-click is off, so a sale always goes through selecting the relic and then
                // pressing the expanded button.
                SelectElements.canDoubleClick = false;
                SelectGroup.AddElement(SelectElements);
                SelectElements.OnSelected += SelectElements.GetComponent<RelicsView>().OnSelected;
                SelectElements.OnSelected += SelectElements.ChangeState;

                GameObject ButtonView = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new Vector3(0, -230), Vector3.one, _item);
                ButtonView.gameObject.name = "ItemButton";
                ItemButton itemButton = ButtonView.AddComponent<ItemButton>();

                Item item = new Item(2, null, relicsView, itemButton, false, relicss[i].Sell);
                allShopItem.Add(item);

                // Each relic's selection toggles its own item button. The lambda captures that
                // loop iteration's item.
                SelectElements.OnSelected += (bool state) => OnSelectItem(state, item);
            }

            RefresItem();
        }
    }

    void OnSelectItem(bool state, Item item)
    {
        item.ItemButton.SetActiveState(state);        
    }

    public void RefresItem()
    {
        for (int i = 0; i < allShopItem.Count; i++)
        {
            Item _item = allShopItem[i];

            ItemButtonState ButtonUnSelect = new ItemButtonState();
            // Both states show the sell price, e.g. Sell 40 gives "+40[Icon_Coin]". Only the
            // selected state, with black text on Button_02, carries the confirm action that sells
            // the relic.
            ButtonUnSelect.text = "+" + _item.Price + "[Icon_Coin]";
            ButtonUnSelect.Color = Utils_Color.Yellow_Text;
            ButtonUnSelect.BackGroundImageName = "";

            ItemButtonState ButtonSelect = new ItemButtonState();
            ButtonSelect.text = "+" + _item.Price + "[Icon_Coin]";
            ButtonSelect.Color = Utils_Color.Black_Text;
            ButtonSelect.BackGroundImageName = "Button_02";
            ButtonSelect.ConfirmEvent = () =>
            {
                SellRelics(_item);
            };
            ButtonSelect.needBig = true;

            _item.ItemButton.InitItemButton(ButtonUnSelect, ButtonSelect);

            // Every button starts collapsed, since nothing is selected after a rebuild.
            _item.ItemButton.SetActiveState(false);
        }
    }

    public void SellRelics(Item item)
    {
        // The relic is removed before the coins are paid, and its slot is hidden and dropped from
        // allShopItem, so it can't be sold twice from this view.
        SingletonComponent<AdventureControl>.Instance.RemoveRelics(item.RelicsView.Relics);
        SingletonComponent<AdventureControl>.Instance.ChangeCoin(item.RelicsView.Relics.Sell);
        item.RelicsView.transform.parent.gameObject.SetActive(false);

        allShopItem.Remove(item);

        HeroStateView.StaticRefresh();
    }

    public void OnCloseEvent()
    {
        // Restores the hero bar's bottom buttons before closing.
        ViewBase<HeroStateView>.Instance.HideBottomButton(true);
        Close();        
    }
    
    public override void Close()
    {
        if (CallBack != null)
        {
            CallBack();
        }

        TipView.HideTip();
        base.Close();
    }

    public override void Doback()
    {
        Close();
        base.Doback();
    }
}
