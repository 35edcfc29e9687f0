/*
 * Drives a hero selection screen: it builds one icon per hero, and selecting an icon fills a
 * scrollable info panel with that hero's stats, ability text, ammo slots, deck cards and shop
 * skins. Clicking an icon leads through OnHeroSelect to UpdateInfo, which resizes the three info
 * sections and then calls SwitchSkin, RefreshBuyButton and LockView.Refresh. AblityHigh, CardsHigh
 * and SkinsHigh are written by UpdateInfo and read by JumpToPart and OnValueChange, so the section
 * offsets are only right after a hero has been shown. The chosen skin is written to
 * Global.CurrentSelectSkin and to the LastSkin entries of Global.SingleDatas, and only when the
 * hero is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using DG.Tweening;


public class HeroSelectView : ViewBase<HeroSelectView>
{
	//SelectElement
	SelectGroup HeroContent;

	LockView lockView;

	LocalizationListener HeroNameText;//名字
	SpriteRenderer HeroImage;//图番

	//底部Button
	Button ShopBtn;
	Button BackBtn;
	Button BuyHeroBtn;
	Text BuyHeroBtnText;

	//InfoPanel
	RectTransform InfoPanelViewContent;
	RectTransform InfoPanelContent;

	Text healthText;//血量
	Text coinText;//金币

	LocalizationListener AblityDesText;//技能描述
	LocalizationListener AblityTittleText;//技能标题

	Transform AmmoContent;//子弹
	RectTransform CardsContent;//卡牌
	Transform SkinsContent;//皮肤

	/// <summary>
	/// Holds the skin shown by the previous UpdateInfo call, so the panel can keep its scroll
	/// offset when the same skin object is shown again.
	/// </summary>
	Skin heroSkin;//记录上一个皮肤

	Button AblityBtn;
	Button CardsBtn;
	Button SkinsBtn;

	/// <summary>
	/// Fixed layout sizes for the info panel, in UI units: section width, stats block height,
	/// spacing between blocks and section title height.
	/// </summary>
	int baseWidth = 760;
	int baseAttributeHigh = 200;
	int baseOffset = 25;
	int basetitle = 90;

	/// <summary>
	/// Section heights derived in UpdateInfo from the current skin's text, card count and skin
	/// count.
	/// </summary>
	int AblityHigh;
	int CardsHigh;
	int SkinsHigh;

	ScrollRect InfoScrollRect;

	/// <summary>
	/// Name of the hero icon to select when the list is rebuilt; OnHeroSelect overwrites it with
	/// the selected hero's ID.
	/// </summary>
	int selectID;
	public HeroSelectView()
	{
	}

	/// <summary>
	/// Stores SkinID as the icon to preselect, then opens the player state view alongside this one.
	/// </summary>
	public void Open(UnityEngine.Events.UnityAction OnBack, int SkinID)
	{
		selectID = SkinID;
		ViewBase<PlayerStateView>.Instance.Open(null);
		base.Open(null);
	}

	public override void Open(UnityAction OnBack)
	{
		int Network = Utils_NetWork.CheckNetwork();
		ViewBase<PlayerStateView>.Instance.Open(null);
		base.Open(null);
	}

	public override void Close()
	{
		ReleaseCard();
		base.Close();
	}

	public override void Refresh()
	{
		// Finds the UI parts, wires the buttons and builds the hero list only on the first
		// refresh; later refreshes only reach base.Refresh.
		if (!ViewBase<HeroSelectView>.isInit)
		{
			InfoScrollRect = transform.Find("BodyPanel/InfoPanel").GetComponent<ScrollRect>();
			HeroContent = transform.Find("BodyPanel/HeroSelect/Viewport/Content").GetComponent<SelectGroup>();
			HeroNameText = transform.Find("BodyPanel/HeroNameText").GetComponent<LocalizationListener>();
			HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
			lockView = transform.Find("BodyPanel/LockView").GetComponent<LockView>();
			lockView.Init();

			BackBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
			BuyHeroBtn = transform.Find("BodyPanel/Button_Buy").GetComponent<Button>();
			BuyHeroBtnText = BuyHeroBtn.transform.Find("Text").GetComponent<Text>();

			InfoPanelViewContent = transform.Find("BodyPanel/InfoPanel").GetComponent<RectTransform>();
			InfoPanelContent = transform.Find("BodyPanel/InfoPanel/Viewport/Content").GetComponent<RectTransform>();
			healthText = InfoPanelContent.Find("HeroBaseInfo/Health/Text").GetComponent<Text>();
			coinText = InfoPanelContent.Find("HeroBaseInfo/Coins/Text").GetComponent<Text>();
			AblityDesText = InfoPanelContent.Find("HeroAblity/Des").GetComponent<LocalizationListener>();
			AblityTittleText = InfoPanelContent.Find("HeroAblity/Tittle").GetComponent<LocalizationListener>();
			AmmoContent = InfoPanelContent.Find("HeroBaseInfo/Ammo");
			CardsContent = InfoPanelContent.Find("Content_Cards").GetComponent<RectTransform>();
			SkinsContent = InfoPanelContent.Find("Content_Skins");
			AblityBtn = transform.Find("BodyPanel/Button_Ablity").GetComponent<Button>();
			SkinsBtn = transform.Find("BodyPanel/Button_Skins").GetComponent<Button>();
			CardsBtn = transform.Find("BodyPanel/Button_Cards").GetComponent<Button>();
			// The numbers 1, 2 and 3 match the section indices that JumpToPart and OnValueChange
			// use.
			AblityBtn.onClick.AddListener(() => JumpToPart(1));
			CardsBtn.onClick.AddListener(() => JumpToPart(2));
			SkinsBtn.onClick.AddListener(() => JumpToPart(3));
			BackBtn.onClick.AddListener(BacklastView);
			// The tab highlight is recomputed each time the info panel scrolls.
			InfoScrollRect.onValueChanged.AddListener(OnValueChange);
			RefreshHeroSelectContent();
		}
		base.Refresh();
	}

	public void RefreshHeroSelectContent()
	{
		Hero[] Heroes = HeroDictionary.GetParamAll();
		// Removes the old icons before the loop adds one icon per hero.
		Utils_Transform.DeleteAllChildNow(HeroContent.transform);
		HeroContent.InitComponent(false, 1, 1, null, null);
		InfoPanelContent.GetComponent<VerticalLayoutGroup>().spacing = baseOffset;


		for (int i = 0; i < Heroes.Length; i++)
		{
			//创建Icon
			GameObject HeroSelectElement = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HeroSelectElement", Vector3.zero, Vector3.one, HeroContent.transform);
			// The icon is named by hero ID so that later code can find it with Transform.Find and
			// parse the ID back from the name.
			HeroSelectElement.name = Heroes[i].ID.ToString();
			HeroSelectElement.transform.Find("HeroIcon").GetComponent<UnityEngine.UI.Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", CharacterDictionary.GetParam(Heroes[i].CharacherID).Icon);

			//添加Callback
			SelectComponent sc= HeroSelectElement.AddComponent<SelectComponent>();
			sc.OnSelected = (state) => OnHeroSelect(state, HeroSelectElement);
			sc.canDoubleClick = true;

			// Every hero gets an icon and a click callback, but only heroes unlocked in
			// Global.UnlockDatas join the selection group.
			if (Global.UnlockDatas.GetValue("Hero_" + Heroes[i].ID) == 1)
			{
				//加入Group
				HeroContent.AddElement(sc);
			}

			HeroSelectElement.transform.Find("Image").gameObject.SetActive(false);
		}

		// Simulates a click on the preselected icon, or on the current skin's hero when selectID
		// is 0; that icon must exist under HeroContent, otherwise the .gameObject access throws.
		if (selectID != 0)
		{
			//保存状态
			GameObject go = HeroContent.transform.Find(selectID.ToString()).gameObject;
			SelectComponent s = go.GetComponent<SelectComponent>();
			s.OnPointerClick(null);
		}
		else
		{
			GameObject go = HeroContent.transform.Find(Global.CurrentSelectSkin.HeroID.ToString()).gameObject;
			SelectComponent s = go.GetComponent<SelectComponent>();
			s.OnPointerClick(null);
		}

		// Two icons per row and 120 units per row, minus 500 for the visible area; for example, 9
		// heroes give (10/2)*120-500 = 100, and 8 heroes give 480-500, clamped to 0.
		HeroContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Clamp((Heroes.Length + 1) / 2 * 120 - 500, 0, 9999));
	}

	private void BacklastView()
	{
		ViewBase<ModeView>.Instance.Open(null);
		Close();
	}

	private void OpenShop()
	{
		ViewBase<MainShopView>.Instance.Open(null);
		Close();
	}

	private void OnHeroSelect(bool state, GameObject heroIconGO)
	{
		int heroID = Utils_Mathf.StrToInt(heroIconGO.name);
		int savedSkinID = Global.SingleDatas.GetValue("LastSkin_" + heroID);
		// A stored LastSkin value of 0 means no skin was saved, so the first skin in the
		// dictionary list with this hero's ID is used.
		Skin skin = savedSkinID == 0 ? SkinDictionary.GetParamList().Find(x => x.HeroID == heroID) : SkinDictionary.GetParam(savedSkinID);

		SDKHelper.Instance.Event("SwitchHero", "Hero" + heroID );

		//被锁住的Hero不能保存
		if (Global.UnlockDatas.GetValue("Hero_" + heroIconGO.name) == 1)
		{
			GameObject image = heroIconGO.transform.Find("Image").gameObject;
			image.SetActive(state);

			Image bg = heroIconGO.transform.GetComponent<Image>();
			if (state)
			{
				bg.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk01");
				Global.CurrentSelectSkin = skin;

				Global.SingleDatas.SetData("LastSkin_" + skin.HeroID, skin.ID);
				Global.SingleDatas.SetData("LastSkin", skin.ID);
			}
			else
			{
				bg.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk02");
			}
		}

		// Only the select event rebuilds the info panel; deselecting an icon only changes its
		// highlight.
		if (state)
		{
			selectID = heroID;
			UpdateInfo(skin);
		}
	}

	private void UpdateInfo(Skin skin)
	{
		// Stores the scroll offset before the sizes change, so it can be restored at the end when
		// the skin is the same.
		Vector3 saveInfoPanelPos = InfoPanelContent.localPosition;
		healthText.text = skin.maxHealth.ToString();
		coinText.text = skin.StartCoins.ToString();
		AblityTittleText.Key = skin.HeroAbilityNameKey;
		AblityDesText.Key = skin.HeroDesKey;
		// The ability block is 180 units plus the measured height of the description; a
		// description 120 high gives 300.
		AblityHigh = 180 + (int)AblityDesText.GetComponent<Text>().preferredHeight;
		AblityDesText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(baseWidth, AblityHigh);
		InfoPanelContent.Find("HeroAblity/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_Ability" + skin.HeroID);
		//子弹
		Utils_Transform.DeleteAllChild(AmmoContent);
		// One ammo slot prefab is added for each unit of StartAmmo.
		for (int i = 0; i < skin.StartAmmo; i++)
		{
			SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, AmmoContent);
		}

		//卡牌
		int CardNum = skin.Cards.Length;
		// Three cards per row, rounded up, at 350 units per row; 7 cards give (2+1)*350 = 1050, 6
		// cards give 700, and 0 cards give 0.
		CardsHigh = (CardNum / 3 + (CardNum % 3 == 0 ? 0 : 1)) * 350;
		SelectGroup CardGroup = CardsContent.GetComponent<SelectGroup>();
		CardGroup.InitComponent(1, 1, OnSelectElenent, null);
		CardsContent.sizeDelta = new Vector2(baseWidth, CardsHigh);
		// Sends the previous hero's card views back to the pool before new ones are taken from it.
		ReleaseCard();
		for (int i = 0; i < CardNum; i++)
		{
			CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(new BattleCardModel(CardDictionary.GetParam(skin.Cards[i]), BattleCardState.DECK, true, 1), Vector3.zero, Vector3.one, CardsContent);
			cardView.GetComponent<TipViewHelper>().Init(GameFlow.SelectHero, (int)TipObjType.Card, CardDictionary.GetParam(skin.Cards[i]), null);
			//添加Callback
			SelectComponent sc = cardView.gameObject.AddComponent<SelectComponent>();
			CardGroup.AddElement(sc);
			sc.OnSelected = cardView.OnSelected;
			sc.canDoubleClick = false;
		}
		//皮肤层

		Utils_Transform.DeleteAllChild(SkinsContent);
		SelectGroup SkinGroup = SkinsContent.GetComponent<SelectGroup>();
		SkinGroup.InitComponent(false, 1, 1, null, null);

		List<Skin> skinList = SkinDictionary.GetParamList().FindAll(x => x.HeroID == skin.HeroID);
		int skinCount = 0;
		for (int i = 0; i < skinList.Count; i++)
		{
			Skin skintmp = skinList[i];
			// A skin is listed only if an enabled shop entry with Type 6 has the skin's ID as
			// ItemID; skinCount counts only the listed skins, so hidden skins add no height.
			MainShopItemInfo itemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => (x.Enable == 1 && x.Type == 6 && x.ItemID == skintmp.ID));
			if (itemInfo != null)
			{
				skinCount++;
				GameObject SkinItem = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/SkinItem", Vector3.zero, Vector3.one, SkinsContent);
				SkinItemView skinv = SkinItem.AddComponent<SkinItemView>();
				skinv.SetSkin(skintmp, itemInfo);

				SelectComponent sc = skinv.transform.Find("Image").gameObject.AddComponent<SelectComponent>();
				SkinGroup.AddElement(sc);
				sc.OnSelected = skinv.OnSelectedEvemt;
				sc.canDoubleClick = true;
			}
		}
		SkinsHigh = (skinCount / 3 + (skinCount % 3 == 0 ? 0 : 1)) * 350;
		// The sum is 645 fixed units (three titles, seven spacings and the stats block) plus the
		// three section heights, so the scroll content fits exactly.
		InfoPanelContent.sizeDelta = new Vector2(0, basetitle + baseOffset + baseAttributeHigh + baseOffset + AblityHigh + baseOffset + basetitle + baseOffset + CardsHigh + baseOffset + basetitle + baseOffset + SkinsHigh + baseOffset);
		// The scroll offset is kept only when the same skin object is shown again; any other skin
		// starts at offset 0.
		InfoPanelContent.anchoredPosition = new Vector2(-410,((object)skin == (object)heroSkin) ? saveInfoPanelPos.y : 0);
		SwitchSkin(skin);

		MainShopItemInfo itemInfo2 = MainShopItemInfoDictionary.GetParamList().Find(x => (x.Enable == 1 && x.Type == 2 && x.ItemID == skin.HeroID));
		RefreshBuyButton(itemInfo2, () =>
		{
			MessageView.BuyItem(itemInfo2, () =>
			{
				// After a successful purchase, the hero's icon joins the selection group and is
				// selected, so its skin is saved through OnHeroSelect.
				HeroContent.AddElement(HeroContent.transform.Find(itemInfo2.ItemID.ToString()).GetComponent<SelectComponent>());
				HeroContent.OnSelected(true, HeroContent.transform.Find(itemInfo2.ItemID.ToString()).GetComponent<SelectComponent>());
			}, null);
		});
		lockView.Refresh(itemInfo2);
		// Updates the section tab highlight for the new layout without waiting for a scroll event.
		OnValueChange(Vector2.zero);
		heroSkin = skin;
	}

	private void RefreshBuyButton(MainShopItemInfo itemInfo, UnityAction BuyItem)
	{
		// Resets the button to the gold-price layout, and SwitchButtonViaNetwork clears the
		// listeners on every Button in its hierarchy; this must run before the switch below adds
		// the listener for the current buy state.
		BuyHeroBtn.onClick.RemoveAllListeners();
		BuyHeroBtnText.text = itemInfo.Gold.ToString();
		BuyHeroBtn.gameObject.SetActive(true);
		SwitchButtonViaNetwork(BuyHeroBtn.transform, 1);
		BuyHeroBtnText.rectTransform.localPosition = new Vector3(-70, 10, 0);
		BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(164, 116);
		BuyHeroBtnText.alignment = TextAnchor.MiddleRight;
		BuyHeroBtn.transform.Find("Image").gameObject.SetActive(true);

		switch (MainShopHelper.CaculateItemBuyStateDetermine(itemInfo))
		{
			case (int)ItemBuyReturnState.ALREADER_OWD://拥有
				// An owned item hides the button, so no listener is added.
				BuyHeroBtn.gameObject.SetActive(false);
				break;
			case (int)ItemBuyReturnState.NOT_ENOUGH_REPUTE://需店铺等级来解锁
				BuyHeroBtn.onClick.AddListener(MainShopHelper.NotEnoughRepute);
				break;
			case (int)ItemBuyReturnState.CONDITION_NOT_SATISFY://不符合条件
				BuyHeroBtn.onClick.AddListener(() =>
				{
					MainShopHelper.DetermineFalseTip(lockView.transform, itemInfo);
				});
				break;
			case (int)ItemBuyReturnState.NOT_ENOUGH_GOLD://金币不足
				BuyHeroBtn.onClick.AddListener(() =>
				{
					MainShopHelper.NotEnoughGold(itemInfo, () =>
					{
						// After the not-enough-gold flow finishes, the button is rebuilt, because
						// the buy state may have changed.
						RefreshBuyButton(itemInfo, BuyItem);
					});
				});
				break;
			case (int)ItemBuyReturnState.REAL_MONEY:
				// A real-money price shows the localized store price centered without the coin
				// image, and the network switch replaces the click with the network-check prompt
				// and darkens the button.
				BuyHeroBtnText.rectTransform.localPosition = new Vector3(-10, 10, 0);
				BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(260, 116);
				BuyHeroBtnText.alignment = TextAnchor.MiddleCenter;
				BuyHeroBtn.transform.Find("Image").gameObject.SetActive(false);
				BuyHeroBtnText.text = LocalizationManager.GetParam(SDKHelper.Instance.GetItemPrice(itemInfo));
				SwitchButtonViaNetwork(BuyHeroBtn.transform, 0);
				break;
			case (int)ItemBuyReturnState.ENOUGH_GOLD://钱够
				BuyHeroBtn.onClick.AddListener(BuyItem);
				break;
			case (int)ItemBuyReturnState.AD_UNLOCK:
				// An ad unlock uses the same centered price layout but keeps the button active and
				// attaches the purchase callback.
				BuyHeroBtnText.rectTransform.localPosition = new Vector3(-10, 10, 0);
				BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(260, 116);
				BuyHeroBtnText.alignment = TextAnchor.MiddleCenter;
				BuyHeroBtn.transform.Find("Image").gameObject.SetActive(false);
				BuyHeroBtnText.text = LocalizationManager.GetParam(SDKHelper.Instance.GetItemPrice(itemInfo));
				BuyHeroBtn.onClick.AddListener(BuyItem);
				break;
		}
	}

	public void SelectSkin(SkinItemView SkinItemView, Skin skin, MainShopItemInfo itemInfo)
	{
		// Shows the skin at once; the buy button is refreshed for this skin only when its hero is
		// unlocked, while the lock overlay is refreshed in every case.
		SDKHelper.Instance.Event("SwitchSkin", "Hero" + skin.ID);
		SwitchSkin(skin);

		if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
		{
			RefreshBuyButton(itemInfo, () =>
			{
				MessageView.BuyItem(itemInfo, () =>
				{
					// After a purchase, the skin item is rebuilt with its new state, and a click
					// on it is simulated to select it.
					SkinItemView.SetSkin(skin, itemInfo);
					SkinItemView.SimOnClick();
				}, null);
			});
		}
		lockView.Refresh(itemInfo);

	}

	/// <summary>
	/// The name and sprite are always updated, so locked skins can be previewed; they are saved as
	/// the current and last skin only when both the skin and its hero are unlocked.
	/// </summary>
	public void SwitchSkin(Skin skin)
	{
		Character character = CharacterDictionary.GetParam(skin.CharacherID);
		#region *************Title*************
		HeroNameText.Key = character.Name;
		#endregion

		#region *************Image*************
		HeroImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(character.SpritePackage, character.Sprite);
		#endregion

		//保存设置
		if (Global.UnlockDatas.GetValue("Skin_" + skin.ID) == 1 && Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
		{
			Global.SingleDatas.SetData("LastSkin_" + skin.HeroID, skin.ID);
			Global.SingleDatas.SetData("LastSkin", skin.ID);
			Global.CurrentSelectSkin = skin;
		}
	}

	//判断卡牌着陆点
	private void OnSelectElenent(bool state, GameObject go)
	{
		// When a selected card lies outside the visible info panel, the content is scrolled to
		// bring it into view, using one offset for cards above the canvas center and another for
		// cards below, before its tip detail is shown.
		if (state)
		{
			RectTransform cardRect = go.GetComponent<RectTransform>();
			if (!Utils_Transform.IsFallInContent(cardRect, InfoPanelViewContent, Vector2.zero))//不在范围内
			{
				if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), cardRect).y > 0)
				{
					InfoPanelContent.anchoredPosition = new Vector3(InfoPanelContent.anchoredPosition.x, -885 - (cardRect.anchoredPosition + CardsContent.anchoredPosition).y, 0);
				}
				else
				{
					InfoPanelContent.anchoredPosition = new Vector3(InfoPanelContent.anchoredPosition.x, -1185 - (cardRect.anchoredPosition + CardsContent.anchoredPosition).y, 0);
				}
				go.SendMessage("ShowTipDetail");
			}
		}
		else
		{
			// Deselection is passed on to TipView.
			TipView.OnUnselectElement(state, go);
		}
	}

	//拖拽回弹过程中频繁调用
	private void OnValueChange(Vector2 pos)
	{
		// Measures the point half a viewport below the top of the content and checks which section
		// holds it, using the same boundaries that JumpToPart scrolls to.
		float viewportHight = InfoPanelContent.transform.parent.parent.GetComponent<RectTransform>().rect.height/2;
		float targetPos = (InfoPanelContent.anchoredPosition.y + viewportHight);
		// The cards section starts 365 units plus AblityHigh down; for example, with AblityHigh
		// 300 it starts at 665, and the skins section starts CardsHigh plus 140 units after that.
		int AblityPanelHeight = basetitle + baseOffset + baseAttributeHigh + baseOffset + AblityHigh + baseOffset;
		int CardPanelHeight = basetitle + baseOffset + baseAttributeHigh + baseOffset + AblityHigh + baseOffset + basetitle + baseOffset + CardsHigh + baseOffset;
		int target = 1;
		if (targetPos < AblityPanelHeight)
		{
			target = 1;
		}
		else if (targetPos < CardPanelHeight)
		{
			target = 2;
		}
		else
		{
			target = 3;
		}
		if (lastPart == target)
			return;
		// Only the tab for the section in view is highlighted.
		changeButtonState(1, target == 1, AblityBtn);
		changeButtonState(2, target == 2, CardsBtn);
		changeButtonState(3, target == 3, SkinsBtn);
	}


	//Ablity    1
	//Cards     2
	//Skins     3
	private void JumpToPart(int partIndex)
	{
		// Inertia is turned off while the position is set so that the jump is not carried on by
		// scroll velocity.
		InfoScrollRect.inertia = false;
		int targetPos = 0;
		switch (partIndex)
		{
			case 1:
				targetPos = 0;
				break;
			case 2:
				targetPos = basetitle + baseOffset + baseAttributeHigh + baseOffset + AblityHigh + baseOffset;
				break;
			case 3:
				targetPos = basetitle + baseOffset + baseAttributeHigh + baseOffset + AblityHigh + baseOffset + basetitle + baseOffset + CardsHigh + baseOffset;
				break;
		}
		// Section 1 is the top of the content at offset 0; any other index also leaves the offset
		// at 0.
		InfoPanelContent.anchoredPosition = new Vector3(-410, targetPos);
		InfoScrollRect.inertia = true;
	}

	public void ReleaseCard()
	{
		// Returns each card view under the cards section to the shared card pool, instead of
		// destroying it.
		CardView[] cards = CardsContent.GetComponentsInChildren<CardView>();
		foreach (CardView card in cards)
		{
			SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(card.gameObject);
		}
	}

	int lastPart = 0;

	private void changeButtonState(int index, bool state, Button btn)
	{
		btn.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", state ? "Button_angular_01" : "Button_angular_04");
		btn.transform.Find("Text").GetComponent<Text>().color = state ? Utils_Color.Black_Text : Utils_Color.Yellow_Text;
		// The cards button has no icon tint, so its Image child is left unchanged.
		if (index != 2)
			btn.transform.Find("Image").GetComponent<Image>().color = state ? Utils_Color.Green_Btn : Utils_Color.Yellow_Text;

	}

	public override void Doback()
    {
        // Going back opens the mode view and closes this one before the base handling runs.
        BacklastView();
        base.Doback();
    }

	private void AskThemCheckNetwork()
	{
		MessageView.ShowCheckNetwork();
	}

	private void SwitchButtonViaNetwork(Transform item, int network, UnityAction BuyItem = null)
	{
		// GetComponentsInChildren also returns a Button on the item itself, so the buy button's
		// own listeners are replaced as well.
		Button[] buttons = item.GetComponentsInChildren<Button>();
		// A network value of 0 makes every button show the network-check prompt and turn dark; any
		// other value clears the listeners, adds BuyItem when one is given, and restores the
		// normal look.
		if (network == 0)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].onClick.RemoveAllListeners();
				buttons[i].onClick.AddListener(AskThemCheckNetwork);
			}
			SwitchButtonsStates( item.transform,false);
		}
		else
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].onClick.RemoveAllListeners();
				if (BuyItem != null)
				{
					buttons[i].onClick.AddListener(BuyItem);
				}
			}
			SwitchButtonsStates(item.transform,true);
		}
	}

	private void SwitchButtonsStates(Transform item,bool turnOn)
	{
		Image img = item.GetComponent<Image>();
		Text itemdes = item.Find("Text").GetComponent<Text>();

		Color textColor = new Color(40f / 255f, 12f / 255f, 1f / 255f);
		Sprite buy = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Button_big");
        Sprite nothing = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Button_bigDark");
		// Switches between the dark and normal button sprites and sets the matching text color.
		if (!turnOn)
		{
			img.sprite = nothing;
			itemdes.color = Utils_Color.Green_Btn_NoNetwork;
		}
		else
		{
			img.sprite = buy;
			itemdes.color = textColor;
		}

	}
}
