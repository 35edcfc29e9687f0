/*
 * Runs the screen where the player picks one loot option or enters the arena shop. The first Open
 * builds it: it clears the shown relic and card lists, sets the health bonus tip, adds an arena
 * shop entry that is either open or on cooldown, and makes one element per generated loot action.
 * Each element is wrapped in an ItemView tied to one shared SelectGroup, and confirming an option
 * pays its cost and runs it. Later opens reuse what was built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LootActionView : ViewBase<LootActionView>
{

    private GameObject EventElementPrefab;
    private HorizontalLayoutGroup OptionsPanel;
    private SelectGroup selectGroup;
    private Text hpTip;
    private GameObject[] options;
    private Transform arenaShop;

    private List<ItemView> itemViews;

    public LootActionView()
    {
    }
    public void Open(UnityEngine.Events.UnityAction OnInit = null, UnityAction OnClose = null)
    {
        // Stored before the isInit check, so each call replaces the close callback, even on later
        // opens.
        this.OnClose = OnClose;
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
        if (!isInit)
        {
            itemViews = new List<ItemView>();
            AdventureData.ShowRelics.Clear();
            AdventureData.ShowCards.Clear();
            EventElementPrefab = Resources.Load("Prefab/ViewElement/EventElement") as GameObject;
            OptionsPanel = transform.Find("BodyPanel/OptionsPanel").GetComponent<HorizontalLayoutGroup>();
            hpTip= transform.Find("BodyPanel/HPTip").GetComponent<Text>();
            arenaShop = transform.Find("BodyPanel/ArenaShop");

            if (selectGroup == null)
            {
                selectGroup = gameObject.AddComponent<SelectGroup>();
            }
            selectGroup.InitComponent(1, 1, TipView.OnUnselectElement);

            // Levels ending in 9 or 0, for example 19 or 20, show a bonus of half the maximum
            // health. A maximum of 80 gives "+40"; any other level shows nothing.
            if (AdventureData.Level % 10 == 9 || AdventureData.Level % 10 == 0)
            {
                hpTip.text = "+" + BattleHelper.GetHeroData().health.GetMaxValue() / 2;
            }
            else
            {
                hpTip.text = string.Empty;
            }

            // When the shop is usable, its item opens the arena shop on confirm. Otherwise it
            // shows the cooldown value and gets no confirm action.
            if (Mode2Control.Instance.CanUseArenaShop())
            {
                arenaShop.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "ChooseCard_Merchant");
                Transform tmp = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/ItemView", arenaShop.localPosition, Vector3.one, transform.Find("BodyPanel")).transform; ;
                var it = tmp.gameObject.AddComponent<ItemView>();
                it.SetItem(arenaShop, "UI_Text_Confirm", selectGroup, OpenArenaShop);
                arenaShop.Find("TextCD").GetComponent<Text>().text = string.Empty;
                itemViews.Add(it);
            }
            else
            {
                arenaShop.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "ChooseCard_MerchantClose");
                arenaShop.Find("TextCD").GetComponent<Text>().text = Mode2Control.Instance.ArenaShopCD().ToString();
                arenaShop.GetComponent<PlaySounds>().clipName = "VFX COMMONS/protect_shield (wood)";
                Transform tmp = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/ItemView", arenaShop.localPosition, Vector3.one, transform.Find("BodyPanel")).transform; ;
                var it = tmp.gameObject.AddComponent<ItemView>();
                it.SetItem(arenaShop, "UI_Text_Confirm", selectGroup, null);
                itemViews.Add(it);
            }
            // Leftover option objects are deleted before the new ones are added to the panel.
            ClearOption();
            //获取选项配置
            LootAction[] LootActions = LootActionCreater.GetLootAction(AdventureData.Level, 3);
            options = new GameObject[LootActions.Length];
            for (int i = 0; i < options.Length; i++)
            {
                EventOptionConfig optionConfig = EventOptionConfigDictionary.GetNewParam(LootActions[i].OptionID);
                options[i] = GameObject.Instantiate(EventElementPrefab, OptionsPanel.transform);
                // Each option object is named after its OptionID.
                options[i].name = LootActions[i].OptionID.ToString();
                Image image = options[i].transform.Find("Image").GetComponent<Image>();
                image.sprite = AssetbundleLoader.Instance.LoadSprite("eventicon", optionConfig.ImageName);
                LocalizationListener text = image.transform.Find("Text").GetComponent<LocalizationListener>();
                text.Key = optionConfig.Describe;
                // A detail tooltip is added only when the config has a non-empty detail text.
                if (optionConfig.DetailDes!=null&&optionConfig.DetailDes.Length>0)
                {
                    TipViewHelper tip = options[i].AddComponent<TipViewHelper>();
                    tip.InitNoTitle(optionConfig.DetailDes, 7);
                }
                var itemView  = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/ItemView", Vector3.zero, Vector3.one, OptionsPanel.transform).transform;
                ItemView itProc = itemView.gameObject.AddComponent<ItemView>();
                // A per-iteration copy is captured, because the shared loop variable would make
                // every lambda see the final index.
                LootAction lootAction = LootActions[i];
                // A positive PayData shows as a price on the item; otherwise a plain confirm label
                // is shown.
                if (LootActions[i].PayData > 0)
                {
                    itProc.SetItem(options[i].transform, LootActions[i].PayData, selectGroup, () => { OnConfirm(lootAction, optionConfig); });
                }
                else
                {
                    itProc.SetItem(options[i].transform, "UI_Text_Confirm", selectGroup, () => { OnConfirm(lootAction, optionConfig); });
                }
                itemViews.Add(itProc);
            }
            // CloseArenaShop is added only during the build pass, to the OnClose set on that same
            // call.
            OnClose += CloseArenaShop;
        }
        base.Open(OnInit);
        HeroStateView.Instance.Open();
    }

    public override void Refresh()
    {
        foreach (var item in itemViews)
        {
            item.Refresh();
        }
        base.Refresh();
    }


    public void OnConfirm(LootAction lootAction, EventOptionConfig optionConfig)
    {
        // The option runs and is logged only when UseCoin returns true. A zero cost passes as zero
        // coins.
        if (AdventureControl.Instance.UseCoin(lootAction.PayData) == true)
        {
            SDKHelper.Instance.Event("EventOptions", optionConfig.ID.ToString());
            EventActionInterpreter.Instance.InterpreterOptions(optionConfig, AdventureData.heroData);
        }
    }

    public void OpenArenaShop()
    {
        // Saves the current level under the key "CanUseArenaShop" before the shop opens.
        PlayerPrefs.SetInt("CanUseArenaShop",AdventureData.Level);
        ArenaShopView.Instance.Open();
    }

    public void CloseArenaShop()
    {
        ArenaShopView.Instance.Close();
    }

    public static void ClearOption()
    {
        // Being static, this checks isInit so it never touches OptionsPanel before the instance is
        // built.
        if (LootActionView.isInit)
        {
            Utils_Transform.DeleteAllChild(LootActionView.Instance.OptionsPanel.transform);
        }
    }

    public override void Close()
    {
        if (OnClose != null)
        {
            OnClose();
        }
        base.Close();
    }

    public override void Doback()
    {
        // Backing out shows the quit message before the base back handling runs.
        MessageView.Msg_QuitPlay();
        base.Doback();
    }
}
