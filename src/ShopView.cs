/// <summary>
/// Runs a shop screen that offers three cards and up to two relics, rolled from the reward config
/// for the current adventure level, each in its own slot with a price button. Stock is built by
/// RefreshItem inside the first-open block of Open, while every Open reprices it through Refresh.
/// Selecting an item reveals its button, whose confirm action calls BuyItem when coins suffice. A
/// successful purchase marks that Item sold and refreshes every price. allShopItem links building,
/// pricing and buying: slots 0 to 2 hold cards, 3 and 4 hold relics.
/// </summary>
public class ShopView : ViewBase<ShopView>
{
	private UnityEngine.UI.Button MapButton;

	private UnityEngine.UI.Button LeaveButton;

	private UnityEngine.UI.Button UpgradeButton;

	private SelectGroup ItemSelectGroup;

	/// <summary>
	/// Five fixed slots: indices 0 to 2 are cards and 3 and 4 are relics; a relic slot stays null
	/// when no relic was rolled, which is why RefresPrice skips null entries.
	/// </summary>
	private Item[] allShopItem = new Item[5];

	/// <summary>
	/// Drives GeUpgradeMoney and is reset to zero on every Open, so the upgrade cost goes back to
	/// 50 on each visit.
	/// </summary>
	public int UpgradeCount;

	public override void Open(UnityEngine.Events.UnityAction OnInit = null)
	{
		AdventureData.ShowRelics.Clear();
		AdventureData.ShowCards.Clear();
		UpgradeCount = 0;
		// Stock is rolled inside this block, so opens made while isInit is already set keep the
		// same items and only reprice them.
		if (!ViewBase<ShopView>.isInit)
		{
			base.transform.Find("BackgroundImage").GetComponent<UnityEngine.UI.Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
			MapButton = base.transform.Find("BodyPanel/CheckMapButton").GetComponent<UnityEngine.UI.Button>();
			LeaveButton = base.transform.Find("BodyPanel/Leave").GetComponent<UnityEngine.UI.Button>();
			LeaveButton.onClick.AddListener(new UnityEngine.Events.UnityAction(Close));
			UpgradeButton = base.transform.Find("BodyPanel/upgrade").GetComponent<UnityEngine.UI.Button>();
			RefreshItem();
			// The map button is wired only in adventure mode and hidden in every other mode.
			if (Global.Mode == (int)Mode.Adventure)
			{
				MapButton.onClick.AddListener(new UnityEngine.Events.UnityAction(CheckMapEvent));
			}
			else
			{
				MapButton.gameObject.SetActive(false);
			}
		}
		// Runs on every open, but TutorialOnInit acts only once because it stores the
		// Tutorial_Shop flag.
		TutorialOnInit();
		base.Open(OnInit);
		// Repricing after opening makes button texts and colours match the current coins and
		// discount.
		Refresh();
	}

	public void RefreshItem()
	{
		// Clearing first stops repeated RefreshItem calls from stacking several OpenUpGradeCard
		// handlers on the button.
		UpgradeButton.onClick.RemoveAllListeners();
		UpgradeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OpenUpGradeCard));
		ItemSelectGroup = gameObject.AddComponent<SelectGroup>();
		ItemSelectGroup.InitComponent(1, 1, TipView.OnUnselectElement);
		// Old slots are deleted and their card views are returned to the pool before the new stock
		// is built.
		Utils_Transform.DeleteAllChild(base.transform.Find("BodyPanel/ItemSets"));
		CardView[] cardViews = base.transform.GetComponentsInChildren<CardView>();
		for (int i = 0; i < cardViews.Length; i++)
		{
			SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardViews[i].gameObject);
		}
		// Level is 1-based, so level 1 reads rewardConfigs[0].
		RewardConfig currentRewardConfig = AdventureData.rewardConfigs[AdventureData.Level - 1];
		Card[] cards = new Card[3];
		Relics[] relicsOnSale = new Relics[2];
		for (int j = 0; j < 3; j++)
		{
			int rarity = Utils_Reward.MathfCardReward(currentRewardConfig);
			cards[j] = Utils_Reward.GetRewardCard(rarity, currentRewardConfig, (int)CardGetWay.GetByShop);
		}
		for (int k = 0; k < 2; k++)
		{
			int relicsRarity = Utils_Reward.MathfRelicsReward(currentRewardConfig);
			relicsOnSale[k] = Utils_Reward.GetRelicsNoRepeat(relicsRarity, currentRewardConfig, (int)CardGetWay.GetByShop);
		}
		for (int l = 0; l < 3; l++)
		{
			int price = CardsFallDictionary.GetParam(cards[l].ID).Price;
			// Card slots sit at x = -680, -420 and -160, and relic slots at 160 and 420.
			UnityEngine.Transform itemSet = SingletonComponent<PrefabManager>.Instance.GetItemSetPrefab(new UnityEngine.Vector3(-680 + 260 * l, 0f, 0f), UnityEngine.Vector3.one, base.transform.Find("BodyPanel/ItemSets")).transform;
			CardView cardPrefab = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(new BattleCardModel(cards[l], BattleCardState.DECK, true, 0), new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Vector3.one, itemSet);
			cardPrefab.gameObject.name = "Item";
			cardPrefab.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Card, cards[l]);
			SelectComponent selectComponent = cardPrefab.gameObject.AddComponent<SelectComponent>();
			selectComponent.canDoubleClick = false;
			ItemSelectGroup.AddElement(selectComponent);
			// One selection fans out in order: the card's own highlight, the SelectComponent
			// state, and then OnSelectItem, which shows or hides the price button.
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, new UnityEngine.Events.UnityAction<bool>(selectComponent.GetComponent<CardView>().OnSelected));
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, new UnityEngine.Events.UnityAction<bool>(selectComponent.ChangeState));
			UnityEngine.GameObject itemButtonPrefab = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new UnityEngine.Vector3(0f, -230f, 0f), UnityEngine.Vector3.one, itemSet);
			itemButtonPrefab.name = "ItemButton";
			ItemButton itemButton = itemButtonPrefab.AddComponent<ItemButton>();
			// Item type 1 marks a card, and BuyItem uses it to route the purchase to BuyCard.
			Item item = new Item(1, cardPrefab, null, itemButton, false, price);
			allShopItem[l] = item;
			// The delegate captures the item made in this pass, so each slot toggles only its own
			// button.
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, (UnityEngine.Events.UnityAction<bool>)delegate(bool state)
			{
				OnSelectItem(state, item);
			});
		}
		for (int m = 0; m < 2; m++)
		{
			Relics relics = relicsOnSale[m];
			// A relic roll that returned null leaves its slot empty and null in allShopItem.
			if (relics == null)
			{
				continue;
			}
			int price = relics.Buy;
			UnityEngine.Transform itemSet = SingletonComponent<PrefabManager>.Instance.GetItemSetPrefab(new UnityEngine.Vector3(160 + 260 * m, 0f, 0f), UnityEngine.Vector3.one, base.transform.Find("BodyPanel/ItemSets")).transform;
			RelicsView relicsView = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new UnityEngine.Vector3(0f, 0f, 0f), UnityEngine.Vector3.one, itemSet).AddComponent<RelicsView>();
			relicsView.SetRelices(relics);
			relicsView.gameObject.name = "Item";
			relicsView.GetComponent<TipViewHelper>().Init(GameFlow.Shop, (int)TipObjType.Relics, null, relics);
			SelectComponent selectComponent = relicsView.gameObject.AddComponent<SelectComponent>();
			selectComponent.canDoubleClick = false;
			ItemSelectGroup.AddElement(selectComponent);
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, new UnityEngine.Events.UnityAction<bool>(selectComponent.GetComponent<RelicsView>().OnSelected));
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, new UnityEngine.Events.UnityAction<bool>(selectComponent.ChangeState));
			UnityEngine.GameObject itemButtonPrefab = SingletonComponent<PrefabManager>.Instance.GetItemButtonPrefab(new UnityEngine.Vector3(0f, -230f, 0f), UnityEngine.Vector3.one, itemSet);
			itemButtonPrefab.name = "ItemButton";
			ItemButton itemButton = itemButtonPrefab.AddComponent<ItemButton>();
			// Item type 2 marks a relic, priced from its Buy value.
			Item item = new Item(2, null, relicsView, itemButton, false, price);
			allShopItem[m + 3] = item;
			selectComponent.OnSelected = (UnityEngine.Events.UnityAction<bool>)System.Delegate.Combine(selectComponent.OnSelected, (UnityEngine.Events.UnityAction<bool>)delegate(bool state)
			{
				OnSelectItem(state, item);
			});
		}
		RefresPrice();
	}

	public override void Refresh()
	{
		ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Shop");
		RefresPrice();
		base.Refresh();
	}

	public void RefresPrice()
	{
		for (int i = 0; i < allShopItem.Length; i++)
		{
			Item item = allShopItem[i];
			if (item == null)
			{
				continue;
			}
			// Applies the discount as a percentage with integer division: price 120 at 75 gives
			// 90, and 75 at 75 gives 56 because 5625 / 100 truncates.
			int price = item.Price * AdventureData.Event_ShopDiscountsImprove / 100;
			if (item.IsSold)
			{
				// A sold item shows the same sold-out state both ways, with no ConfirmEvent, and
				// its click sound is turned off.
				ItemButtonState soldState = new ItemButtonState
				{
					text = "UI_Text_SoldOut",
					Color = Utils_Color.Yellow_Text,
					BackGroundImageName = string.Empty
				};
				item.ItemButton.InitItemButton(soldState, soldState);
				item.ItemButton.GetComponent<PlaySounds>().enabled = false;
			}
			else if (SingletonComponent<AdventureControl>.Instance.CheckCoin(price))
			{
				// If affordable, only stateB carries a ConfirmEvent, and that event calls BuyItem
				// for this item.
				ItemButtonState stateA = new ItemButtonState
				{
					text = price + "[Icon_Coin]",
					Color = Utils_Color.Yellow_Text,
					BackGroundImageName = string.Empty
				};
				ItemButtonState stateB = new ItemButtonState
				{
					text = price + "[Icon_Coin]",
					Color = Utils_Color.Black_Text,
					BackGroundImageName = "Button_02",
					ConfirmEvent = delegate
					{
						BuyItem(item);
					},
					needBig = true
				};
				item.ItemButton.InitItemButton(stateA, stateB);
			}
			else
			{
				// If not affordable, the confirm action shows the not-enough-coin tip instead of
				// buying.
				ItemButtonState stateA = new ItemButtonState
				{
					text = price + "[Icon_Coin]",
					Color = Utils_Color.Black_Text,
					BackGroundImageName = string.Empty
				};
				ItemButtonState stateB = new ItemButtonState
				{
					text = price + "[Icon_Coin]",
					Color = Utils_Color.Red_Text,
					BackGroundImageName = "Button_03",
					ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin,
					needBig = true
				};
				item.ItemButton.InitItemButton(stateA, stateB);
			}
			// Every button starts hidden; OnSelectItem shows one when its item is selected.
			item.ItemButton.SetActiveState(false);
		}
	}

	public int GeUpgradeMoney()
	{
		// The cost grows by 50 per upgrade: 50, then 100, then 150.
		return 50 + UpgradeCount * 50;
	}

	public void AddUpgradeCount()
	{
		UpgradeCount++;
	}

	private void OnSelectItem(bool state, Item item)
	{
		item.ItemButton.SetActiveState(state);
	}

	public void BuyItem(Item item)
	{
		// Uses the same formula as RefresPrice, so the amount charged equals the price shown.
		int price = item.Price * AdventureData.Event_ShopDiscountsImprove / 100;
		// Cards go straight to BuyCard, which relies on UseCoin to refuse a shortfall; relics
		// check coins first so the replace dialog never opens for an item that cannot be paid for.
		if (item.ItemType == 1)
		{
			BuyCard(price, item);
		}
		else if (SingletonComponent<AdventureControl>.Instance.CheckCoin(price))
		{
			// When relic slots are full, the purchase goes through ReplaceRelics, and
			// BuyRelics_Replace runs in its callback; that method only charges and marks the item
			// sold, without calling AddRelics.
			if (AdventureData.Relics.Count < AdventureData.RelicsMax)
			{
				BuyRelics(price, item);
			}
			else
			{
				SingletonComponent<AdventureControl>.Instance.ReplaceRelics(item.RelicsView.Relics, delegate
				{
					BuyRelics_Replace(price, item);
				});
			}
		}
	}

	private void BuyRelics(int price, Item item)
	{
		if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
		{
			SingletonComponent<AdventureControl>.Instance.AddRelics(item.RelicsView.Relics);
			item.IsSold = true;
			Refresh();
		}
		// Deselecting even after a failed payment hides the price button again.
		ItemSelectGroup.UnselectAll();
	}

	private void BuyRelics_Replace(int price, Item item)
	{
		if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
		{
			item.IsSold = true;
			Refresh();
		}
		ItemSelectGroup.UnselectAll();
	}

	private void BuyCard(int price, Item item)
	{
		if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
		{
			SingletonComponent<AdventureControl>.Instance.AddCard(item.CardView.GetBattleCardModel());
			item.IsSold = true;
			// Refresh reprices every slot, because the remaining coins change which items are
			// affordable.
			Refresh();
		}
		ItemSelectGroup.UnselectAll();
	}

	public void TutorialOnInit()
	{
		// The shop tutorial appears only while neither the all-finished flag nor its own flag is
		// set, and the flag is written at once, so it shows a single time.
		if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Shop") == 0)
		{
			// Leaving stays impossible until the tutorial's completion callback shows the button
			// again.
			LeaveButton.gameObject.SetActive(false);
			ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Shop", UnityEngine.Vector2.zero, delegate
			{
				LeaveButton.gameObject.SetActive(true);
			});
			Global.SingleDatas.SetData("Tutorial_Shop", 1);
		}
	}

	public void OpenUpGradeCard()
	{
		// Shows the leave button again in case the tutorial had hidden it.
		LeaveButton.gameObject.SetActive(true);
		ItemSelectGroup.UnselectAll();
		TipView.HideTip();
		// Only deck cards that have an upgrade are offered.
		System.Collections.Generic.List<BattleCardModel> upGradelist = AdventureData.Cards.FindAll((BattleCardModel x) => Utils_Card.CheckCardHasUpgrad(x.Card));
		ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(upGradelist, 1, 1, BattleCardState.DECK, RefresPrice);
		// RefresPrice runs both as the open callback and on close, so prices reflect coins spent
		// on upgrading.
		ViewBase<UpgradeOrRemoveCardsView>.Instance.CloseCallBack = RefresPrice;
		if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Shop_Upgrade") == 0)
		{
			ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Shop_Upgrade");
			Global.SingleDatas.SetData("Tutorial_Shop_Upgrade", 1);
		}
	}

	public override void Close()
	{
		TipView.HideTip();
		// Pooled card views are released before closing, so they are not destroyed with the view.
		CardView[] cardViews = base.transform.GetComponentsInChildren<CardView>();
		for (int i = 0; i < cardViews.Length; i++)
		{
			SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardViews[i].gameObject);
		}
		if (OnClose != null)
		{
			OnClose();
		}
		base.Close();
		ViewBase<HeroStateView>.Instance.HideBottomButton(true);
	}

	public void CheckMapEvent()
	{
		// The shop hides while the map is open and shows again from the map's callback.
		ViewBase<MapView>.Instance.Open_CheckMap(delegate
		{
			gameObject.SetActive(true);
		});
		gameObject.SetActive(false);
	}

	public override void Doback()
	{
		// Going back from the shop asks whether to quit play.
		MessageView.Msg_QuitPlay();
		base.Doback();
	}
}
