/*
 * Runs the arena lobby screen. Opening it records the arena mode and world in globals, and the
 * first Refresh finds the child widgets, builds one icon per hero and simulates a click on the
 * stored hero's icon, which is wired to OnHeroSelect. OnHeroSelect picks that hero's last-used
 * skin, or the first skin listed for the hero, and passes it to UpdateInfo. UpdateInfo sets up the
 * buy button, rebuilds the layer reward icons, and shows the play button and the best arena result
 * and time. The selectID field holds the hero in focus across these methods and is read again by
 * the reward tip handler.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArenaMainView : ViewBase<ArenaMainView>
{
	SelectGroup HeroContent;
	Text unlockConditionText;
	LocalizationListener HeroNameText;
	SpriteRenderer HeroImage;
	Button BackBtn;
	Button BuyHeroBtn;
    Button PlayBtn;
	Text BuyHeroBtnText;
	RectTransform rewardContent;
	SelectGroup rewardSelectGroup;
    Text arenaBest;
    Text arenaBestTime;
    /// <summary>
    /// Hero ID currently shown. When it is 0, RefreshHeroSelectContent selects the hero of
    /// Global.CurrentSelectSkin instead, so it must match the name of one of the hero icons.
    /// </summary>
    int selectID = 0;
    /// <summary>
    /// The SkinID argument is stored in selectID, where it is later matched against hero IDs and
    /// icon names. Unlike the parameterless overload, this one leaves Global.Mode, Global.World and
    /// the saved "LastMode" unchanged, and OnBack is never used.
    /// </summary>
    public void Open(UnityAction OnBack, int SkinID)
    {
        selectID = SkinID;
        PlayerStateView.Instance.Open(null);
        base.Open(null);
    }
	/// <summary>
	/// Switches the globals to arena mode and world 91 and saves the mode under "LastMode".
	/// BacklastView later sets them back to adventure and world 1. The hero in focus starts as the
	/// hero of the current skin.
	/// </summary>
	public override void Open(UnityAction OnBack = null){
        Global.Mode = (int)Mode.Arena;
        Global.World = 91;
        PlayerStateView.Instance.Open(null);
        selectID = Global.CurrentSelectSkin.HeroID;
        PlayerPrefs.SetInt("LastMode", Global.Mode);
        AchievementUnlockView.CheckNewAchievementOrTrophyTip();
		base.Open(null);
	}

	/// <summary>
	/// Lookups, the hero list, the music, the background and the back listener all run only while
	/// isInit is false. Later refreshes keep the icons built the first time, and the back listener
	/// is added only once.
	/// </summary>
	public override void Refresh(){
		if(!isInit){
			HeroContent = transform.Find("BodyPanel/HeroSelect/Viewport/Content").GetComponent<SelectGroup>();
			HeroNameText = transform.Find("BodyPanel/HeroNameText").GetComponent<LocalizationListener>();
			HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
			unlockConditionText = transform.Find("BodyPanel/UnlockCondition/Text").GetComponent<Text>();
			BackBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
			BuyHeroBtn = transform.Find("BodyPanel/Button_Buy").GetComponent<Button>();
			BuyHeroBtnText = BuyHeroBtn.transform.Find("Text").GetComponent<Text>();
            rewardContent = transform.Find("BodyPanel/RewardScrollView/Viewport/Content").GetComponent<RectTransform>();
            PlayBtn = transform.Find("BodyPanel/Button_Play").GetComponent<Button>();
            arenaBest = transform.Find("BodyPanel/Image_Title/Image_Title/Text").GetComponent<Text>();
            arenaBestTime = transform.Find("BodyPanel/Time/Text_Content").GetComponent<Text>();
			RefreshHeroSelectContent();
			AudioManager.Instance.BGMPlay("SOUNDTRACKS/MENU", 1f);
            BackgroundManager.Instance.LoadBackGroundSprite_Name(string.Empty, "Arena_Background");
			BackBtn.onClick.AddListener(BacklastView);
		}
		base.Refresh();
	}
    /// <summary>
    /// Starts a run with the same arena mode and world 91 that Open records, the fixed array {2101}
    /// and the current skin's ID, then closes this view.
    /// </summary>
    public void StartMode2()
    {
        GameManager.Instance.StartAdventure((int)Mode.Arena, 91, new int[] { 2101 }, Global.CurrentSelectSkin.ID);
        Close();
    }
    /// <summary>
    /// Handler for the reward icons built in UpdateInfo. The matching reward record is found
    /// through the text of the icon's "LockedMark/Text" label, which UpdateInfo fills with
    /// LayerToUnlock. For example, the label "10" matches the record for this hero with
    /// LayerToUnlock 10.
    /// </summary>
    void OnSelectElement(bool state, GameObject go)
    {
        ArenaLayerRewardInfo item = ArenaLayerRewardInfoDictionary.GetParamList().Find(x => x.Hero == selectID && x.LayerToUnlock.ToString() == go.transform.Find("LockedMark/Text").GetComponent<Text>().text);
        if (state)
        {
            // Every reward icon is reset to normal size before the chosen one is enlarged by 10%,
            // so at most one icon appears enlarged at a time.
            for (int i = 0; i < rewardSelectGroup.selectElememts.Count; i++)
            {
                rewardSelectGroup.selectElememts[i].gameObject.transform.localScale = Vector3.one;
            }
            go.transform.localScale = Vector3.one * 1.1f;
            Vector2 tipPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), go.transform);
            // An unlock state of 0 shows the locked description. States 1 and 2 (see UpdateInfo)
            // both show the unlocked description.
            string tipString = Global.UnlockDatas.GetValue(
                                   "ArenaLayerReward_" + selectID + "_" + item.LayerToUnlock) == 0 ? item.LockedDes : item.UnlockedDes;
            // The tip is placed 150 units below the icon's canvas position.
            TipView.Instance.ShowTip(Vector2.zero, (int)TipsViewType.UnderEverything, tipPos + new Vector2(0, -150), new Vector2(0, 50), tipString, true);
        }
        else
        {
            go.transform.localScale = Vector3.one;
            TipView.Instance.Close();
        }
    }
    /// <summary>
    /// Deletes and recreates every hero icon. Each icon is named after its hero ID so it can be
    /// looked up later with transform.Find. Every hero gets an icon, but only unlocked heroes are
    /// added to the SelectGroup.
    /// </summary>
    public void RefreshHeroSelectContent()
    {
        Hero[] heroList = HeroDictionary.GetParamAll();
        Utils_Transform.DeleteAllChildNow(HeroContent.transform);
        HeroContent.InitComponent();
        for (int i = 0; i < heroList.Length; i++)
        {
            GameObject HeroSelectElement =
                SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HeroSelectElement", Vector3.zero, Vector3.one, HeroContent.transform);
            HeroSelectElement.name = heroList[i].ID.ToString();
            HeroSelectElement.transform.Find("HeroIcon").GetComponent<Image>().sprite =
                SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", CharacterDictionary.GetParam(heroList[i].CharacherID).Icon);
            SelectComponent item = HeroSelectElement.AddComponent<SelectComponent>();
            // The lambda captures this loop's HeroSelectElement, so each icon reports itself to
            // OnHeroSelect.
            item.OnSelected = (state) =>
            {
                OnHeroSelect(state, HeroSelectElement);
            };
            item.canDoubleClick = true;
            if (Global.UnlockDatas.GetValue("Hero_" + heroList[i].ID) == 1)
            {
                HeroContent.AddElement(item);
            }
            // Hides the selection highlight child, which OnHeroSelect turns on and off.
            HeroSelectElement.transform.Find("Image").gameObject.SetActive(false);

        }
        // A simulated pointer click on the icon whose name equals the hero ID starts the
        // OnHeroSelect → UpdateInfo path for the initial hero.
        if (selectID != 0)
        {
            GameObject go = HeroContent.transform.Find(selectID.ToString()).gameObject;
            SelectComponent sc = go.GetComponent<SelectComponent>();
            sc.OnPointerClick(null);
        }
        else
        {
            GameObject go = HeroContent.transform.Find(Global.CurrentSelectSkin.HeroID.ToString()).gameObject;
            SelectComponent sc = go.GetComponent<SelectComponent>();
            sc.OnPointerClick(null);
        }
        // Icons are laid out two per row at 120 units per row, less 500 units of visible area,
        // clamped to 0..9999. For example, 9 heroes give (10/2)*120-500 = 100, while 7 heroes give
        // 4*120-500 = -20, which clamps to 0.
        HeroContent.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(0, Mathf.Clamp(((heroList.Length + 1) / 2) * 120 - 500, 0, 9999));
    }

    /// <summary>
    /// The hero ID is parsed from the icon's name, which RefreshHeroSelectContent set. The
    /// analytics event is sent on every call, including deselection.
    /// </summary>
    void OnHeroSelect(bool state, GameObject heroIconGO)
    {
        int heroID = Utils_Mathf.StrToInt(heroIconGO.name);
        int skin = Global.SingleDatas.GetValue("LastSkin_" + heroID);
        // A stored "LastSkin_<hero>" of 0 means no skin was saved, so the first skin listed for
        // that hero is used.
        Skin lastSelectSkin = skin == 0 ? SkinDictionary.GetParamList().Find(x => x.HeroID == heroID) : SkinDictionary.GetParam(skin);
        SDKHelper.Instance.Event("SwitchHero", "Hero" + heroID);
        // Only unlocked heroes change their highlight, background sprite and the current skin. A
        // locked hero is still previewed through UpdateInfo, but Global.CurrentSelectSkin stays
        // unchanged, so the play button is hidden for it.
        if (Global.UnlockDatas.GetValue("Hero_" + heroIconGO.name) == 1)
        {
            GameObject Image = heroIconGO.transform.Find("Image").gameObject;
            Image.SetActive(state);
            UnityEngine.UI.Image imageCompo = heroIconGO.transform.GetComponent<UnityEngine.UI.Image>();
            if (state == true)
            {
                imageCompo.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk01");
                Global.CurrentSelectSkin = lastSelectSkin;
                Global.SingleDatas.SetData("LastSkin_" + lastSelectSkin.HeroID, lastSelectSkin.ID);
                Global.SingleDatas.SetData("LastSkin", lastSelectSkin.ID);
            }
            else
            {
                imageCompo.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk02");
            }
       
        }
        if (state)
        {
            selectID = heroID;
            UpdateInfo(lastSelectSkin);
        }
    }

    /// <summary>
    /// SwitchSkin runs first. For an owned skin it updates Global.CurrentSelectSkin, and the play
    /// button check near the end of this method depends on that.
    /// </summary>
    void UpdateInfo(Skin skin)
    {
        SwitchSkin(skin);

        // Shop entry of Type 2 whose ItemID is the hero ID. It supplies the repute requirement and
        // the gold or money price.
        MainShopItemInfo itemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.Type == 2 && x.ItemID == skin.HeroID);
        if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 0)
        {
            BuyHeroBtn.gameObject.SetActive(true);
            BuyHeroBtn.onClick.RemoveAllListeners();
            // The repute requirement is shown only while the player's repute is below it.
            if (Global.Repute < itemInfo.UnlockRepute)
            {
                unlockConditionText.text = itemInfo.UnlockRepute.ToString();
                unlockConditionText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                unlockConditionText.transform.parent.gameObject.SetActive(false);
            }
            // With network 1 this clears the button's listeners and adds none, because no action
            // is passed, and gives it the bright look. The gold branch then adds its own listener.
            SwitchButtonViaNetwork(BuyHeroBtn.transform, 1);
            if (itemInfo.Gold > 0)
            {
                BuyHeroBtnText.rectTransform.localPosition = new Vector3(-70, 10, 0);
                BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(164, 116);
                BuyHeroBtnText.alignment = TextAnchor.MiddleRight;
                BuyHeroBtnText.GetComponent<Text>().text = itemInfo.Gold.ToString();
                BuyHeroBtn.transform.Find("Image").gameObject.SetActive(true);
                BuyHeroBtn.onClick.AddListener(() =>
                {
                    MessageView.BuyItem(itemInfo, () =>
                    {
                        // After a purchase the hero icon joins the SelectGroup, which it could not
                        // do in RefreshHeroSelectContent while locked, and is then selected.
                        HeroContent.AddElement(HeroContent.transform.Find(itemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                        HeroContent.OnSelected(true, HeroContent.transform.Find(itemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                    });
                });
            }
            else if (itemInfo.Money > 0)
            {
                BuyHeroBtnText.rectTransform.localPosition = new Vector3(-10, 10, 0);
                BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(260, 116);
                BuyHeroBtnText.alignment = TextAnchor.MiddleCenter;
          
                // Real-money heroes hide the repute requirement even when the repute check above
                // showed it.
                unlockConditionText.transform.parent.gameObject.SetActive(false);
                BuyHeroBtn.transform.Find("Image").gameObject.SetActive(false);
                string itemPrice = SDKHelper.Instance.GetItemPrice(itemInfo);
                BuyHeroBtnText.text = LocalizationManager.GetParam(itemPrice);
                BuyHeroBtn.onClick.RemoveAllListeners();
                // Without a network connection the buy button only asks the player to check the
                // network and is shown dark. With a connection it starts the purchase.
                SwitchButtonViaNetwork(BuyHeroBtn.transform, Utils_NetWork.CheckNetwork(), () =>
                {
                    MessageView.BuyItem(itemInfo, () =>
                    {
                        HeroContent.AddElement(HeroContent.transform.Find(itemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                        HeroContent.OnSelected(true, HeroContent.transform.Find(itemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                    });
                });
            }
        }
        else
        {
            unlockConditionText.transform.parent.gameObject.SetActive(false);
            BuyHeroBtn.gameObject.SetActive(false);
        }

        // DestroyImmediate removes each child at once, so index 0 always holds the next remaining
        // child, and the loop runs the original count of times.
        int rewardCount = rewardContent.childCount;
        for (int i = 0; i < rewardCount; i++)
        {
            GameObject.DestroyImmediate(rewardContent.GetChild(0).gameObject);
        }
        List<ArenaLayerRewardInfo> canUseRewardList = ArenaLayerRewardInfoDictionary.GetParamList().FindAll(x => x.CanUse == 1 && x.Hero == selectID);
        for (int i = 0; i < canUseRewardList.Count; i++)
        {
            // The unlock state is 0 while locked, 1 when unlocked but not yet shown, and 2 once
            // shown.
            int state = Global.UnlockDatas.GetValue("ArenaLayerReward_" + selectID + "_" + canUseRewardList[i].LayerToUnlock);

            GameObject rewardElement = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/RewardSelectElement",
                                                                                    Vector3.zero, Vector3.one, rewardContent);
            Image unlockedRewardIcon = rewardElement.transform.Find("UnlockedRewardIcon").GetComponent<Image>();
            Image unlockedMark = rewardElement.transform.Find("UnlockedMark").GetComponent<Image>();
            Animation unlockedMark_Animation = unlockedMark.GetComponent<Animation>();
            Image lockedRewardIcon = rewardElement.transform.Find("LockedRewardIcon").GetComponent<Image>();
            Text text = rewardElement.transform.Find("LockedMark/Text").GetComponent<Text>();
            text.text = canUseRewardList[i].LayerToUnlock.ToString();
            if (state == 0)
            {
                unlockedRewardIcon.gameObject.SetActive(false);
                unlockedMark.gameObject.SetActive(false);
                lockedRewardIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", canUseRewardList[i].LockedSpriteName);
            }
            else if (state == 1)
            {
                lockedRewardIcon.gameObject.SetActive(false);
                text.transform.parent.gameObject.SetActive(false);
                unlockedMark_Animation.Play();
                unlockedMark_Animation.wrapMode = WrapMode.Once;
                // State 1 plays the unlock animation once and is then stored as 2, so the
                // animation appears only the first time the unlocked reward is displayed.
                Global.UnlockDatas.SetData("ArenaLayerReward_" + selectID + "_" + canUseRewardList[i].LayerToUnlock, 2);
                unlockedRewardIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", canUseRewardList[i].UnlockedSpriteName);
            }
            else if (state == 2)
            {
                lockedRewardIcon.gameObject.SetActive(false);
                text.transform.parent.gameObject.SetActive(false);
                unlockedRewardIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", canUseRewardList[i].UnlockedSpriteName);
            }
        }
        // The reward SelectGroup is added once and re-initialised on each call. Every rebuilt icon
        // receives a new SelectComponent.
        if (rewardSelectGroup == null)
        {
            rewardSelectGroup = rewardContent.gameObject.AddComponent<SelectGroup>();
        }
        rewardSelectGroup.InitComponent(1, 1, OnSelectElement);
        for (int i = 0; i < rewardContent.childCount; i++)
        {
            SelectComponent item = rewardContent.GetChild(i).gameObject.AddComponent<SelectComponent>();
            rewardSelectGroup.AddElement(item);
        }

        // Play is offered only when the current skin belongs to the shown hero. This happens only
        // after an unlocked hero was selected or an owned skin of it was switched to.
        if (Global.CurrentSelectSkin.HeroID == selectID)
        {
            PlayBtn.onClick.RemoveAllListeners();
            PlayBtn.onClick.AddListener(StartMode2);
            PlayBtn.gameObject.SetActive(true);
        }
        else
        {
    
            PlayBtn.gameObject.SetActive(false);
        }
        arenaBest.text = LocalizationManager.GetParam("UI_Text_Arena") + " " + Global.SingleDatas.GetValue("Arena_Best_" + selectID);
        // The best time is stored in seconds. Hours are shown only when present: for example, 3725
        // s gives "01:02:05" and 125 s gives "02:05". TimeSpan.Hours leaves out whole days.
        TimeSpan now = TimeSpan.FromSeconds(Global.SingleDatas.GetValue("Arena_Best_Time_" + selectID));
        if (now.Hours > 0)
        {
            arenaBestTime.text = String.Format("{0}:{1}:{2}", now.Hours.ToString().PadLeft(2, '0'),
                                                              now.Minutes.ToString().PadLeft(2, '0'),
                                                              now.Seconds.ToString().PadLeft(2, '0'));
        }
        else
        {
            arenaBestTime.text = String.Format("{0}:{1}", now.Minutes.ToString().PadLeft(2, '0'),
                                                          now.Seconds.ToString().PadLeft(2, '0'));
        }
    }
    /// <summary>
    /// Always previews the skin. The buy button is changed only when the hero is unlocked: an
    /// unowned skin shows its gold price, and a purchase updates the skin item view and simulates a
    /// click on it.
    /// </summary>
    public void SelectSkin(SkinItemView SkinItemView, Skin skin, MainShopItemInfo itemInfo)
    {
        SDKHelper.Instance.Event("SwitchSkin", "Hero" + skin.ID);
        SwitchSkin(skin);
        if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
        {
            if (Global.UnlockDatas.GetValue("Skin_" + skin.ID) != 1)
            {
                BuyHeroBtnText.GetComponent<Text>().text = itemInfo.Gold.ToString();
                BuyHeroBtn.gameObject.SetActive(true);
                BuyHeroBtn.onClick.RemoveAllListeners();
                BuyHeroBtn.onClick.AddListener(() =>
                {
                    MessageView.BuyItem(itemInfo, () =>
                    {
                        SkinItemView.SetSkin(skin, itemInfo);
                        SkinItemView.SimOnClick();
                    });
                });
            }
            else
            {
                BuyHeroBtn.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// The name and sprite always change, as a preview. The skin is saved and made current only if
    /// both the skin and its hero are unlocked.
    /// </summary>
    public void SwitchSkin(Skin skin)
    {
        Character chara = CharacterDictionary.GetParam(skin.CharacherID);
        HeroNameText.Key = chara.Name;
        HeroImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(chara.SpritePackage, chara.Sprite);
        if (Global.UnlockDatas.GetValue("Skin_" + skin.ID) == 1 && Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
        {
            Global.SingleDatas.SetData("LastSkin_" + skin.HeroID, skin.ID);
            Global.SingleDatas.SetData("LastSkin", skin.ID);
            Global.CurrentSelectSkin = skin;
        }
    }
    /// <summary>
    /// Reverses what Open sets: adventure mode, world 1, the saved "LastMode", then opens ModeView
    /// and closes this view.
    /// </summary>
    void BacklastView()
    {
        Global.Mode = (int)Mode.Adventure;
        Global.World = 1;
        PlayerPrefs.SetInt("LastMode", Global.Mode);
        ViewBase<ModeView>.Instance.Open(null);
        Close();
    }
    void AskThemCheckNetwork()
    {
        MessageView.ShowCheckNetwork();
    }
    /// <summary>
    /// GetComponentsInChildren also returns a Button on the item itself. With network 0, every
    /// button gets only the network prompt. Otherwise the listeners are cleared and BuyItem is
    /// added if one is given, so a null BuyItem leaves the buttons with no action.
    /// </summary>
    void SwitchButtonViaNetwork(Transform item, int network, UnityAction BuyItem = null)
    {
        Button[] btns = item.GetComponentsInChildren<Button>();
        if (network == 0)
        {
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].onClick.RemoveAllListeners();
                btns[i].onClick.AddListener(AskThemCheckNetwork);
            }
            SwitchButtonsStates(item.transform, false);
        }
        else
        {
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].onClick.RemoveAllListeners();
                if (BuyItem != null)
                {
                    btns[i].onClick.AddListener(BuyItem);
                }
            }
            SwitchButtonsStates(item.transform, true);
        }
    }

    /// <summary>
    /// Expects an Image on the item and a child named "Text". When turned off it uses the dark
    /// sprite and the no-network colour; when turned on, the bright sprite and a fixed text colour.
    /// </summary>
    void SwitchButtonsStates(Transform item, bool turnOn)
    {
        Image image = item.GetComponent<Image>();
        Text text = item.Find("Text").GetComponent<Text>();
        Color originalTextColor = new Color(40f / 255, 12f / 255, 1f / 255, 1);
        Sprite brightSprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Button_big");
        Sprite darkSprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("", "Button_bigDark");
        if (turnOn == false)
        {
            image.sprite = darkSprite;
            text.color = Utils_Color.Green_Btn_NoNetwork;
        }
        else
        {
            image.sprite = brightSprite;
            text.color = originalTextColor;
        }
    }
	
    /// <summary>
    /// The platform back action behaves like the back button before the base handling runs.
    /// </summary>
    public override void Doback()
    {
        BacklastView();
        base.Doback();
    }

}
