/*
 * Builds the main menu. On first Open it finds its child widgets, wires the hero, shop and mode
 * buttons, schedules a one-time tutorial tip and copies bought equipment into PlayerPrefs. On
 * every Open it then runs store, version and cloud-save checks. Refresh sets the music, the
 * background and the hero shown for the current skin. Each button handler opens a target view and
 * closes this one, and the hero view is given a callback that reopens this menu.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModeView : ViewBase<ModeView>
{
	private LocalizationListener HeroNameText;
	private SpriteRenderer HeroImage;
	private Button ShopButton;
	private Button HeroSelectButton;
	private Button HeroButton;
	private Button Mode1Button;
	private Button Mode2Button;
	private Transform Mode2UnlockCondition;


	public override void Open(UnityAction CallBack = null)
	{
		// Updates the cached screen size only when the current width differs from the stored one.
		if (Screen.width != Global.ScreenSize.x)
		{
			GameManager.UpdateScreenSize();
		}
		if (!isInit)
		{
			HeroSelectButton = transform.Find("BodyPanel/HeroSelectButton").GetComponent<Button>();
			HeroButton = transform.Find("BodyPanel/HeroButton").GetComponent<Button>();
			HeroNameText = transform.Find("BodyPanel/HeroInfoText").GetComponent<LocalizationListener>();
			HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
			ShopButton = transform.Find("BodyPanel/ShopButton").GetComponent<Button>();
			Mode1Button = transform.Find("BodyPanel/Mode1").GetComponent<Button>();
			Mode2Button = transform.Find("BodyPanel/Mode2").GetComponent<Button>();
			Mode2UnlockCondition = transform.Find("BodyPanel/Mode2/UnlockCondition");
			HeroButton.onClick.AddListener(OpenHeroInfo);
			HeroSelectButton.onClick.AddListener(OpenHeroInfo);
			ShopButton.onClick.AddListener(OpenShop);
			Mode1Button.onClick.AddListener(OpenMode1);
			// Repute is checked only during first-time setup. Below 500 the second mode keeps its
			// unlock hint and gets no click handler.
			if (Global.Repute >= 500)
			{
				Mode2UnlockCondition.gameObject.SetActive(false);
				Mode2Button.onClick.AddListener(OpenMode2);
			}
			base.Open(CallBack);

			// Waits 0.1 s before the tutorial check. A Tutorial_FirstModePanel value of 0 means
			// the tip has not been shown yet, and setting it to 1 keeps it from showing again.
			StartCoroutine(Utils_Coroutine.WaitTime(0.1f, () =>
			{
				if (Global.SingleDatas.GetValue("Tutorial_FirstModePanel") == 0)
				{
					// The tip is placed 245 units above the first mode button's canvas position.
					Vector2 endTurnPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), Mode1Button.transform);
					// While WaitView is open, the tip waits for that view to close. It is then
					// skipped, with the flag left at 0, if a sync-save or cancel dialog is
					// showing.
					if (WaitView.isInit)
					{
						WaitView.Instance.OnClose += () =>
						{
							if (!MessageView_AskSyncSave.isInit && !MessageView_ConfirmCancelClose.isInit)
							{
								TipView.Instance.ShowTip(Vector2.zero, 1, endTurnPos + new Vector2(0, 245), new Vector2(280, -120), LocalizationManager.GetParam("Tutorial_ModePanel"), true);
								Global.SingleDatas.SetData("Tutorial_FirstModePanel", 1);
							}
						};
					}
					else if (!MessageView_Confirm.isInit)
					{
						TipView.Instance.ShowTip(Vector2.zero, 1, endTurnPos + new Vector2(0, 245), new Vector2(280, -120), LocalizationManager.GetParam("Tutorial_ModePanel"), true);
						Global.SingleDatas.SetData("Tutorial_FirstModePanel", 1);
					}
				}
			}));

			//根据是否购买装备来解锁装备

			var mainShopItemInfo = MainShopItemInfoDictionary.GetParamAll();
			for (int i = 0; i < mainShopItemInfo.Length; i++)
			{
				// Bought type 4 items are mirrored to PlayerPrefs. For example, item 12 with
				// Shop_12 at 1 sets Shop_Equip_12 to 1.
				if (mainShopItemInfo[i].Type == 4 && Global.UnlockDatas.GetValue("Shop_" + mainShopItemInfo[i].ID) == 1)
				{
					PlayerPrefs.SetInt("Shop_Equip_" + mainShopItemInfo[i].ID, 1);
				}
			}
		}

		AchievementUnlockView.CheckNewAchievementOrTrophyTip();

		// Runs on every Open, after the first-time wiring, and hides the second mode entry.
		Mode2Button.gameObject.SetActive(false);

		SDKHelper.Instance.InitProduct();
		SDKHelper.Instance.CheckUnFinished();
		bool v = SDKHelper.Instance.SignCheck();

		GameManager.CheckVersion();

		if ( SingletonComponent<GameManager>.Instance.UseCloudSave ) {
			SingletonComponent<Utils_CloudSave>.Instance.CheckFirstUseCloud();
		}

		// In test mode Repute is raised to at least 5000, and the player status bar is refreshed
		// to show it.
		if (SingletonComponent<GameManager>.Instance.UseTest)
		{
			if (Global.Repute < 5000)
			{
				Global.Repute = 5000;
			}
			ViewBase<PlayerStateView>.Instance.Refresh();
		}
	}

	public override void Refresh()
	{
		SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/MENU");
		SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", "BG_home");


		PlayerStateView.Instance.Open();
		var characterInfo = CharacterDictionary.GetParam(Global.CurrentSelectSkin.CharacherID);
		HeroNameText.Key = characterInfo.Name;
		HeroImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(characterInfo.SpritePackage, characterInfo.Sprite);
		base.Refresh();
	}

	public void OpenHeroInfo()
	{
		// The hero view gets a callback that reopens this menu, so leaving it returns here.
		HeroSelectView.Instance.Open(() => { ModeView.Instance.Open(); });
		Close();
	}

	public void OpenShop()
	{
		MainShopView.Instance.Open();
		Close();
	}

	public void OpenMode1()
	{
		// Adventure always starts world selection at world 1.
		Global.Mode = (int)Mode.Adventure;
		Global.World = 1;
		WorldSelectView.Instance.Open();
		Close();
	}

	public void OpenMode2()
	{
		ArenaMainView.Instance.Open();
		Close();
	}

	public override void Doback()
	{
		// Back on the main menu shows the quit-game message.
		MessageView.Msg_QuitGame();
		base.Doback();
	}
}
