/*
 * Builds a horizontally scrolling list of worlds and handles showing a world's details, buying it
 * with gold and starting it. While isInit is false, Open looks up child objects and creates one
 * element per world whose ID is below 90. RefreshWorldElement sets each element's progress, lock
 * display and click handlers. Clicking an element calls Event_worldInfo, which shows the info
 * panel and binds the Go button to start, buy with gold or warn about repute, based on repute and
 * the "World_<ID>" unlock flag. A purchase callback redraws both the panel and the list element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldSelectView : ViewBase<WorldSelectView>
{
	private Button BackButton;
	private GameObject WorldInfoPanel;
	private GameObject BodyPanel;
	private RectTransform ContentTransform;
	private List<LevelConfig> AllLevelConfig;

	public override void Open(UnityEngine.Events.UnityAction CallBack = null)
	{
		// PlayerStateView is opened on every call, not only during the first setup.
		ViewBase<PlayerStateView>.Instance.Open();

		if (!isInit)
		{
			ContentTransform = transform.Find("BodyPanel/Scroll View/Viewport/Content").GetComponent<RectTransform>();
			WorldInfoPanel = transform.Find("WorldInfoPanel").gameObject;
			BodyPanel = transform.Find("BodyPanel").gameObject;
			BackButton = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
			// HideInfoPanel uses WorldInfoPanel and BodyPanel, so it has to come after the Find
			// calls above.
			HideInfoPanel();

			Button button = WorldInfoPanel.transform.Find("CloseButton").GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(HideInfoPanel);

			BackButton.onClick.AddListener(Event_Back);

			// RefreshWorldElement reads AllLevelConfig, so it has to be filled before the element
			// loop below.
			AllLevelConfig = LevelConfigDictionary.GetParamList();

			List<WorldConfig> worldConfig = WorldConfigDictionary.GetParamList().FindAll(x => x.ID < 90);
			// Each world adds 490 to the content width, minus three worlds' worth; 7 worlds give a
			// width of 1960.
			ContentTransform.sizeDelta = new Vector2((worldConfig.Count - 3) * 490, 0);
			for (int i = 0; i < worldConfig.Count; i++)
			{
				GameObject tempWorldElement = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/WorldElement", Vector3.zero, Vector3.one, ContentTransform);
				// Elements are named "worldElement" plus the world ID, and Event_worldInfo
				// finds them by world ID.
				tempWorldElement.name = "worldElement" + worldConfig[i].ID;

				WorldConfig worldC = worldConfig[i];
				RefreshWorldElement(worldC, tempWorldElement);
			}
		}

		base.Open(CallBack);
	}

	public override void Refresh()
	{
		base.Refresh();
	}

	private void HideInfoPanel()
	{
		// Puts back the cave background sprite before hiding it, so an earlier world's background
		// is not kept.
		transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Chapter1_BG_cave");
		transform.Find("BackgroundImage").gameObject.SetActive(false);
		WorldInfoPanel.SetActive(false);
		BodyPanel.gameObject.SetActive(true);
	}

	private void ShowInfoPanel()
	{
		WorldInfoPanel.SetActive(true);
		BodyPanel.gameObject.SetActive(false);
		transform.Find("BackgroundImage").gameObject.SetActive(true);
	}

	private void Event_Back()
	{
		ViewBase<ModeView>.Instance.Open(Close);
	}

	public override void Doback()
	{
		// Back first closes an open info panel, and only otherwise returns to ModeView;
		// base.Doback runs in both cases.
		if (WorldInfoPanel.activeSelf)
			HideInfoPanel();
		else
			Event_Back();

		base.Doback();
	}

	/// <summary>
	/// index is a world ID, since callers pass wc.ID, and levelConfig is that world's current level
	/// config.
	/// </summary>
	private void Event_worldInfo(int index, LevelConfig levelConfig)
	{
		WorldConfig wc = WorldConfigDictionary.GetParam(index);
		ShowInfoPanel();
		transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", wc.BackGround);
		WorldInfoPanel.transform.Find("Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Chapter" + wc.ID + "_" + LocalizationManager.GetCurrentLanguageCode());
		WorldInfoPanel.transform.Find("Des").GetComponent<LocalizationListener>().Key = wc.Des;

		Button button_go = WorldInfoPanel.transform.Find("GoButton").GetComponent<Button>();
		LocalizationListener text = WorldInfoPanel.transform.Find("GoButton/Text").GetComponent<LocalizationListener>();
		Text text_price = WorldInfoPanel.transform.Find("GoButton/Text_Price").GetComponent<Text>();
		Image image_coin = WorldInfoPanel.transform.Find("GoButton/Image").GetComponent<Image>();
		// Listeners are cleared because the same Go button is rebound each time a world is shown.
		button_go.onClick.RemoveAllListeners();
		button_go.gameObject.SetActive(true);

		List<MainShopItemInfo> singleShopItemInfos = new List<MainShopItemInfo>(MainShopItemInfoDictionary.GetParamAll());
		MainShopItemInfo itemInfo = singleShopItemInfos.Find(x => x.Type == (int)RewardType.World && x.ItemID == wc.ID);

		//声望解锁
		Text text_repute = WorldInfoPanel.transform.Find("Text_Locked/Text").GetComponent<Text>();
		// The repute row is hidden when the world needs no repute or is already unlocked;
		// otherwise the lock icon is hidden once Global.Repute reaches the requirement.
		if (itemInfo.UnlockRepute == 0 || Global.UnlockDatas.GetValue("World_" + wc.ID) == 1)
		{
			text_repute.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			text_repute.text = itemInfo.UnlockRepute.ToString();
			text_repute.transform.parent.gameObject.SetActive(true);

			if (Global.Repute >= itemInfo.UnlockRepute)
				text_repute.transform.parent.Find("Image_Lock").gameObject.SetActive(false);
			else
				text_repute.transform.parent.Find("Image_Lock").gameObject.SetActive(true);
		}

		//声望和金币解锁
		text.gameObject.SetActive(false);
		text_price.gameObject.SetActive(false);
		image_coin.gameObject.SetActive(false);
		// With UnlockRepute 50: repute 60 and flag 1 gives Go; repute 60 and flag 0 shows the
		// price and sells on click; repute 40 binds NotEnoughRepute.
		if (Global.Repute >= itemInfo.UnlockRepute && Global.UnlockDatas.GetValue("World_" + index) == 1)
		{
			button_go.onClick.AddListener(() => { Event_SelectWorld(index, levelConfig); });
			text.Key = "UI_Text_Go";
			text.gameObject.SetActive(true);
		}
		else if (Global.Repute >= itemInfo.UnlockRepute)
		{
			text_price.gameObject.SetActive(true);
			image_coin.gameObject.SetActive(true);
			text_price.text = itemInfo.Gold.ToString();
			// Finds the list element by the "worldElement" + ID name set in Open.
			GameObject element = ContentTransform.transform.Find("worldElement" + index).gameObject;
			button_go.onClick.AddListener(() =>
			{
				// Gold is checked when the button is clicked, not when the panel is built.
				if (Global.Gold >= itemInfo.Gold)
				{
					GameManager.BuyItembyGold(itemInfo, () =>
					{
						// After purchase the panel is built again from current state, and the list
						// element is redrawn to match.
						Event_worldInfo(index, levelConfig);
						RefreshWorldElement(wc, element);
					});
				}
				else
				{
					// Without enough gold, the coin shop opens with this item and the player state
					// view shows the gold warning.
					ViewBase<CoinShopView>.Instance.Open(itemInfo);
					ViewBase<PlayerStateView>.Instance.NotEnoughGold();
				}
			});
		}
		else
		{
			text_price.gameObject.SetActive(true);
			image_coin.gameObject.SetActive(true);
			text_price.text = itemInfo.Gold.ToString();
			GameObject element = ContentTransform.transform.Find("worldElement" + index).gameObject;
			button_go.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
		}
	}

	private void Event_UnlockCards(int index)
	{
	}

	private void Event_SelectWorld(int index, LevelConfig level)
	{
		// Global.World is set before the adventure starts, which also uses Global.Mode and the
		// selected skin's ID.
		Global.World = index;
		SingletonComponent<GameManager>.Instance.StartAdventure((GameModeType)Global.Mode, index, level.Stages, Global.CurrentSelectSkin.ID);

		Close();
	}

	public void RefreshWorldElement(WorldConfig wc, GameObject worldElement)
	{
		Button btn = worldElement.transform.Find("ConfirmButton").GetComponent<Button>();
		// Both buttons' listeners are cleared, so this can run again on the same element after a
		// purchase without stacking handlers.
		btn.onClick.RemoveAllListeners();

		Button btn_world = worldElement.GetComponent<Button>();
		btn_world.onClick.RemoveAllListeners();
		LocalizationListener text = btn.transform.Find("Text").GetComponent<LocalizationListener>();

		Text text_lock = worldElement.transform.Find("Text_Locked/Text").GetComponent<Text>();
		Text text_degree = worldElement.transform.Find("Degree/CompleteDegree").GetComponent<Text>();
		Text text_solid = worldElement.transform.Find("Degree/Text_Slider").GetComponent<Text>();
		Slider slider = worldElement.transform.Find("Degree/Slider").GetComponent<Slider>();
		Text text_complete = worldElement.transform.Find("Degree/Text_Complete").GetComponent<Text>();
		Image image = worldElement.transform.Find("Image").GetComponent<Image>();
		Image package = worldElement.transform.Find("Degree/Package").GetComponent<Image>();

		package.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_rewardbag0" + wc.ID);
		image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "Chapter" + wc.ID + "_" + LocalizationManager.GetCurrentLanguageCode());
		worldElement.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", wc.Image);

		List<MainShopItemInfo> singleShopItemInfos = new List<MainShopItemInfo>(MainShopItemInfoDictionary.GetParamAll());
		MainShopItemInfo item = singleShopItemInfos.Find(x => x.Type == (int)RewardType.World && x.ItemID == wc.ID);

		LevelConfig levelConfig = null;
		// This world's levels, in AllLevelConfig order; the saved level count indexes into this
		// list.
		List<LevelConfig> LevelConfig_World = AllLevelConfig.FindAll(x => x.World == wc.ID);
		//声望解锁
		if (item.UnlockRepute == 0 || Global.UnlockDatas.GetValue("World_" + wc.ID) == 1)
		{
			text_lock.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			text_lock.text = item.UnlockRepute.ToString();
			text_lock.transform.parent.gameObject.SetActive(true);

			//如果声望够解锁,则改变上锁状态
			if (Global.Repute >= item.UnlockRepute)
				text_lock.transform.parent.Find("Image_Lock").gameObject.SetActive(false);
			else
				text_lock.transform.parent.Find("Image_Lock").gameObject.SetActive(true);
		}

		//声望和金币解锁
		int levelLevel = Global.SingleDatas.GetValue("Level_World_" + wc.ID);
		int levelExp = Global.SingleDatas.GetValue("Exp_World_" + wc.ID);

		// A world with no level configs only hides its confirm button and gets no click handler.
		if (LevelConfig_World.Count > 0)
		{
			// A saved level below the level count means the world is unfinished, and the entry at
			// that index is the current level.
			if (levelLevel < LevelConfig_World.Count)
			{
				text_complete.gameObject.SetActive(false);
				levelConfig = LevelConfig_World[levelLevel];
				// The whole element opens the info panel whatever the lock state; the lambda
				// captures the levelConfig chosen here.
				btn_world.onClick.AddListener(() => { Event_worldInfo(wc.ID, levelConfig); });

				if (Global.Repute >= item.UnlockRepute && Global.UnlockDatas.GetValue("World_" + wc.ID) == 1)
				{
					btn.gameObject.SetActive(false);
					// The slider shows experience toward the current level's LevelExp.
					slider.maxValue = levelConfig.LevelExp;
					slider.value = levelExp;
					// Integer division rounds down: level 2 of 5 levels shows 40%.
					text_degree.text = (levelLevel * 100 / LevelConfig_World.Count) + "%";
					text_solid.text = slider.value + "/" + slider.maxValue;
					worldElement.transform.Find("Degree").gameObject.SetActive(true);
				}
				else if (Global.Repute >= item.UnlockRepute)
				{
					worldElement.transform.Find("Degree").gameObject.SetActive(false);
					// An unlocked-by-repute but unbought world shows its gold price on the confirm
					// button, which also opens the info panel.
					text.Key = item.Gold.ToString();
					btn.onClick.AddListener(() => { Event_worldInfo(wc.ID, levelConfig); });
				}
				else
				{
					worldElement.transform.Find("Degree").gameObject.SetActive(false);
					text.Key = item.Gold.ToString();
					btn.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
				}
			}
			else
			{
				// Finished world: shows 100% and the complete label and hides reward and
				// next-reward details.
				text_degree.text = "100%";
				slider.maxValue = 100;
				slider.value = 100;
				text_complete.gameObject.SetActive(true);
				package.gameObject.SetActive(false);
				text_solid.gameObject.SetActive(false);
				worldElement.transform.Find("Degree/Text_NextReward").gameObject.SetActive(false);

				// When the saved level equals the level count, the last level config is passed to
				// the info panel.
				levelConfig = LevelConfig_World[levelLevel - 1];
				btn_world.onClick.AddListener(() => { Event_worldInfo(wc.ID, levelConfig); });

				btn.gameObject.SetActive(false);
			}
		}
		else
			btn.gameObject.SetActive(false);
	}
}
