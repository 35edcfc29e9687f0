/*
 * A tavern screen where the player spends coins to restore action points (repair) or health
 * (cure), and opens the sell-relics, remove-card or fusion views. Refresh finds and wires the UI
 * once, guarded by isInit, then sets texts and calls RefreshButton, which picks an inactive/active
 * ItemButtonState pair for the repair and cure buttons from action points, health and coins.
 * Selecting a slot in selectGroup switches its ItemButton to the active state, whose ConfirmEvent
 * runs Event_RepairBoat, Event_RepairBoatByHealth or Event_Cure. Prices rise with the per-visit
 * counters, which are zeroed in the first-time setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TavernView : ViewBase<TavernView>
{
	/// <summary>
	/// Each price is base plus count times add; see GeRemoveMoney for a worked value.
	/// </summary>
	int RemoveBaseMoney = 50;
	int RemoveAddMoney = 50;
	private ItemButton RepairButton;
	private Text RepairButtonText;
	/// <summary>
	/// With an add of 0 the repair price stays at 100 however many repairs are bought.
	/// </summary>
	int RepairAddMoney = 0;
	int RepairBaseMoney = 100;
	/// <summary>
	/// Health spent by the health-based repair, and also the floor the hero's health must stay
	/// above to use it.
	/// </summary>
	int RepairHealth = 30;
	private ItemButton CureButton;
	private Text cureButtonText;
	int CureBaseMoney = 30;
	int CureAddMoney = 30;
	private SelectGroup selectGroup;
	private Button RemoveButton;
	private Button SellButton;
	private Button LevaeButton;
	private Button MapButton;
	private LocalizationListener talkInfo;
	int RemoveCount = 0;
	int CureCount = 0;
	int RepairCount = 0;

	/// <summary>
	/// On the first tavern visit, while the tutorial is unfinished, leave, repair and cure are
	/// hidden until the tutorial closes. These fields are assigned in Refresh's first-time setup,
	/// so they must exist before base.Open returns. The flag is written right away, so the tutorial
	/// is not shown again even if it is never closed.
	/// </summary>
	public override void Open (UnityEngine.Events.UnityAction OnInit = null)
	{
		base.Open (OnInit);
		if (Global.SingleDatas.GetValue ("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue ("Tutorial_Tavern") == 0) {
			LevaeButton.transform.gameObject.SetActive (false);
			RepairButton.transform.gameObject.SetActive (false);
			CureButton.transform.gameObject.SetActive (false);
			ViewBase<TutorialView>.Instance.OpenNoMask ("Tutorial_Tavern", Vector2.zero, delegate {
				LevaeButton.transform.gameObject.SetActive (true);
				RepairButton.transform.gameObject.SetActive (true);
				CureButton.transform.gameObject.SetActive (true);
			});
			Global.SingleDatas.SetData ("Tutorial_Tavern", 1);
		}
	}

	public override void Refresh ()
	{
        
		ViewBase<HeroStateView>.Instance.ShowHeroState ("UI_Text_Tavern");
		if (!isInit) {
			// One-time lookups and listener wiring; later calls only update texts and button
			// states.
			transform.Find ("BackgroundImage").GetComponent<Image> ().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite ("backgrounds_images", "Market_bk");
			talkInfo = transform.Find ("BodyPanel/Text").GetComponent<LocalizationListener> ();
			RepairButton = transform.Find ("BodyPanel/ItemSet1/ItemButton").gameObject.AddComponent<ItemButton> ();
			CureButton = transform.Find ("BodyPanel/ItemSet2/ItemButton").gameObject.AddComponent<ItemButton> ();
			SellButton = transform.Find ("BodyPanel/ItemSet3").GetComponent<Button> ();
			RemoveButton = transform.Find ("BodyPanel/ItemSet4").GetComponent<Button> ();
			LevaeButton = transform.Find ("BodyPanel/Leave").GetComponent<Button> ();
			MapButton = transform.Find ("BodyPanel/CheckMapButton").GetComponent<Button> ();
			RepairButtonText = RepairButton.transform.Find ("Text").GetComponent<Text> ();
			cureButtonText = CureButton.transform.Find ("Text").GetComponent<Text> ();
			SellButton.onClick.AddListener (Event_ClickSellButton);
			LevaeButton.onClick.AddListener (Event_Leave);
			selectGroup = transform.GetComponent<SelectGroup> ();
			selectGroup.InitComponent (1, 1, null);
			// HeroID 1005 relabels the fourth slot as fusion and wires it to Event_ClickFusion in
			// place of card removal.
			if (AdventureData.CurrentSkin.HeroID == 1005) {
				transform.Find ("BodyPanel/ItemSet4/RemoveCard/Text").GetComponent<LocalizationListener> ().Key = "UI_Text_Fusion";
				transform.Find ("BodyPanel/ItemSet4/RemoveCard/Image").GetComponent<Image> ().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite ("EventIcon", "ChooseCard_Fuse");
				RemoveButton.onClick.AddListener (Event_ClickFusion);
			} else {
				transform.Find ("BodyPanel/ItemSet4/RemoveCard/Image").GetComponent<Image> ().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite ("EventIcon", "ChooseCard_GetCard");
				RemoveButton.onClick.AddListener (Event_ClickRemoveButton);
			}	
			if (AdventureData.CurrentSkin.HeroID == 1007) {
				transform.Find ("BodyPanel/ItemSet1/Item/Image").GetComponent<Image> ().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite ("EventIcon", "ChooseCard_BoatRepair_Carpenter");	
			} else {
				transform.Find ("BodyPanel/ItemSet1/Item/Image").GetComponent<Image> ().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite ("EventIcon", "ChooseCard_BoatRepair");
			}
			// Repair and cure are selected through their parent slots, so that selecting a slot
			// scales its item and activates its ItemButton.
			SelectComponent RepairSCom = RepairButton.transform.parent.gameObject.AddComponent<SelectComponent> ();
			RepairSCom.OnSelected = OnSelectRepaired; 
			selectGroup.AddElement (RepairSCom);
			SelectComponent CureSCom = CureButton.transform.parent.gameObject.AddComponent<SelectComponent> ();
			CureSCom.OnSelected = OnSelectCure;
			selectGroup.AddElement (CureSCom);
			// Outside adventure mode the repair slot and the map button are hidden.
			if (Global.Mode == (int)Mode.Adventure) {
				MapButton.onClick.AddListener (CheckMapEvent);
			} else {
				RepairButton.transform.parent.gameObject.SetActive (false);
				MapButton.gameObject.SetActive (false);
			}
			CureCount = 0;
			RemoveCount = 0;
			RepairCount = 0;
		}
		RepairButtonText.text = GeRepairMoney ().ToString ();
		// The repair tip appears while action points are below 50; HideRepairTip clears it when
		// any of the four slots is clicked.
		if (Mode1Control.ActionPoint < 50) {
			RepairButton.transform.parent.Find ("Tip_Repair").gameObject.SetActive (true);
		}
		transform.Find ("BodyPanel/ItemSet1").GetComponent<Button> ().onClick.AddListener (HideRepairTip);
		transform.Find ("BodyPanel/ItemSet2").GetComponent<Button> ().onClick.AddListener (HideRepairTip);
		transform.Find ("BodyPanel/ItemSet3").GetComponent<Button> ().onClick.AddListener (HideRepairTip);
		transform.Find ("BodyPanel/ItemSet4").GetComponent<Button> ().onClick.AddListener (HideRepairTip);
		Text CureText = CureButton.transform.parent.Find ("Item/Text").GetComponent<Text> ();
		if (AdventureData.Event_CureImproveInTavern > 0)
			CureText.color = UnityEngine.Color.green;
		// Shows the heal amount used by Event_Cure, e.g. a bonus of 5 gives "+25" in green.
		CureText.text = string.Format ("+{0}{1}", 20 + AdventureData.Event_CureImproveInTavern, LocalizationManager.GetParam ("UI_Text_Heal"));
		cureButtonText.text = GetCureMoney ().ToString ();
		RefreshButton ();
		base.Refresh ();
	}

	/// <summary>
	/// Rebuilds both buttons from current state, so it runs after every purchase and as the close
	/// callback of the sell and remove views. When the active and inactive states are the same,
	/// selecting the button offers no confirm action.
	/// </summary>
	void RefreshButton ()
	{
		int repairMoney = GeRepairMoney ();
		int cureMoney = GetCureMoney ();
		//修理变形：是否为本名英雄、是否耐久满
		if (AdventureData.CurrentSkin.HeroID == 1007) {
			// Full action points make the repair slot informational only, for both repair kinds.
			if (Mode1Control.ActionPoint == AdventureData.ActionPointMax) {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = "UI_Text_ActionPointIsFull";
				notactivestate.Color = Utils_Color.Yellow_Text;
				notactivestate.BackGroundImageName = string.Empty;
				RepairButton.InitItemButton (notactivestate, notactivestate);
			}
			else if (BattleHelper.GetHeroData ().health.GetValue () <= RepairHealth) {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = "UI_Text_RepairByHealth";
				notactivestate.Color = Utils_Color.Black_Text;
				notactivestate.BackGroundImageName = string.Empty;
				ItemButtonState activestate = new ItemButtonState ();
				activestate.text = "UI_Text_RepairByHealth";
				activestate.Color = Utils_Color.Red_Text;
				activestate.BackGroundImageName = "Button_03";
				activestate.ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughHp;
				activestate.needBig = true;
				RepairButton.InitItemButton (notactivestate, activestate);
			} else {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = "UI_Text_RepairByHealth";
				notactivestate.Color = Utils_Color.Yellow_Text;
				notactivestate.BackGroundImageName = string.Empty;
				ItemButtonState activestate = new ItemButtonState ();
				activestate.text = "UI_Text_RepairByHealth";
				activestate.Color = Utils_Color.Black_Text;
				activestate.BackGroundImageName = "Button_02";
				activestate.ConfirmEvent = Event_RepairBoatByHealth;
				activestate.needBig = true;
				RepairButton.InitItemButton (notactivestate, activestate);
			}
		} else {
			if (Mode1Control.ActionPoint == AdventureData.ActionPointMax) {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = "UI_Text_ActionPointIsFull";
				notactivestate.Color = Utils_Color.Yellow_Text;
				notactivestate.BackGroundImageName = string.Empty;
				RepairButton.InitItemButton (notactivestate, notactivestate);
			}
			else if (!SingletonComponent<AdventureControl>.Instance.CheckCoin (repairMoney)) {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = repairMoney + "[Icon_Coin]";	
				notactivestate.Color = Utils_Color.Black_Text;
				notactivestate.BackGroundImageName = string.Empty;
				ItemButtonState activestate = new ItemButtonState ();
				activestate.text = repairMoney + "[Icon_Coin]";	
				activestate.Color = Utils_Color.Red_Text;
				activestate.BackGroundImageName = "Button_03";
				activestate.ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin;
				activestate.needBig = true;
				RepairButton.InitItemButton (notactivestate, activestate);
			} else {
				ItemButtonState notactivestate = new ItemButtonState ();
				notactivestate.text = repairMoney + "[Icon_Coin]";	
				notactivestate.Color = Utils_Color.Yellow_Text;
				notactivestate.BackGroundImageName = string.Empty;
				ItemButtonState activestate = new ItemButtonState ();
				activestate.text = repairMoney + "[Icon_Coin]";	
				activestate.Color = Utils_Color.Black_Text;
				activestate.BackGroundImageName = "Button_02";
				activestate.ConfirmEvent = Event_RepairBoat;
				activestate.needBig = true;
				RepairButton.InitItemButton (notactivestate, activestate);
			}
		}



		// Cure follows the same three cases: full health, too few coins (red, coin tip), or
		// payable (confirm runs Event_Cure).
		if (AdventureData.heroData.health.GetValue () == AdventureData.heroData.health.GetMaxValue ()) {
			ItemButtonState notactivestate = new ItemButtonState ();
			notactivestate.text = "UI_Text_HealIsFull";
			notactivestate.Color = Utils_Color.Yellow_Text;
			notactivestate.BackGroundImageName = string.Empty;
			CureButton.InitItemButton (notactivestate, notactivestate);
		}
		else if (!SingletonComponent<AdventureControl>.Instance.CheckCoin (cureMoney)) {
			ItemButtonState notactivestate = new ItemButtonState ();
			notactivestate.text = cureMoney + "[Icon_Coin]";	
			notactivestate.Color = Utils_Color.Black_Text;
			notactivestate.BackGroundImageName = string.Empty;
			ItemButtonState activestate = new ItemButtonState ();
			activestate.text = cureMoney + "[Icon_Coin]";	
			activestate.Color = Utils_Color.Red_Text;
			activestate.BackGroundImageName = "Button_03";
			activestate.ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin;
			activestate.needBig = true;
			CureButton.InitItemButton (notactivestate, activestate);
		} else {
			ItemButtonState notactivestate = new ItemButtonState ();
			notactivestate.text = cureMoney + "[Icon_Coin]";	
			notactivestate.Color = Utils_Color.Yellow_Text;
			notactivestate.BackGroundImageName = string.Empty;
			ItemButtonState activestate = new ItemButtonState ();
			activestate.text = cureMoney + "[Icon_Coin]";	
			activestate.Color = Utils_Color.Black_Text;
			activestate.BackGroundImageName = "Button_02";
			activestate.ConfirmEvent = Event_Cure;
			activestate.needBig = true;
			CureButton.InitItemButton (notactivestate, activestate);
		}
		// Clears any selection so that the rebuilt buttons start in their inactive state.
		selectGroup.UnselectAll ();
	}

	/// <summary>
	/// Selection callback from selectGroup: it enlarges the item by 10%, closes any open tutorial
	/// and mirrors the selection into the button's active state.
	/// </summary>
	public void OnSelectRepaired (bool state)
	{
		if (state) {
			RepairButton.transform.parent.Find ("Item").localScale = Vector3.one * 1.1f;
		} else {
			RepairButton.transform.parent.Find ("Item").localScale = Vector3.one;
		}
		TutorialView.AutoClose ();
		RepairButton.SetActiveState (state);
	}

	public void OnSelectCure (bool state)
	{
		if (state) {
			CureButton.transform.parent.Find ("Item").localScale = Vector3.one * 1.1f;
		} else {
			CureButton.transform.parent.Find ("Item").localScale = Vector3.one;
		}
		TutorialView.AutoClose ();
		CureButton.SetActiveState (state);
	}

	/// <summary>
	/// Action points are checked again here before any coins are taken, so a full bar spends
	/// nothing. UseCoin both checks and deducts, and the action points are changed only when it
	/// succeeds. The counter is raised before RefreshButton so that the new price is shown.
	/// </summary>
	public void Event_RepairBoat ()
	{
		RepairButton.transform.parent.Find ("Tip_Repair").gameObject.SetActive (false);
		if (Mode1Control.ActionPoint == AdventureData.ActionPointMax) {
			talkInfo.Key = "UI_Text_Tavern_NotNeedRepair";
			return;
		}
		if (SingletonComponent<AdventureControl>.Instance.UseCoin (GeRepairMoney ())) {
			talkInfo.Key = "UI_Text_Tavern_Repaired";
			Mode1Control.ActionPoint = AdventureData.ActionPointMax;
			HeroStateView.StaticRefresh ();
			RepairCount++;
			RefreshButton ();
			SingletonComponent<AudioManager>.Instance.SoundPlay ("EVENTACTION/Repair");
		} else {
			talkInfo.Key = "UI_Text_Tavern_NoMoney";
		}
	}

	/// <summary>
	/// Pays with health in place of coins; it needs health above RepairHealth, e.g. 31 health
	/// leaves 1 after the 30-point cost. A refusal reuses the no-money message.
	/// </summary>
	public void Event_RepairBoatByHealth ()
	{
		RepairButton.transform.parent.Find ("Tip_Repair").gameObject.SetActive (false);
		if (Mode1Control.ActionPoint == AdventureData.ActionPointMax) {
			talkInfo.Key = "UI_Text_Tavern_NotNeedRepair";
			return;
		}

		if (BattleHelper.GetHeroData ().health.GetValue () > RepairHealth) {
			BattleHelper.GetHeroData ().health.ChangeValue (-RepairHealth);
			talkInfo.Key = "UI_Text_Tavern_Repaired";
			Mode1Control.ActionPoint = AdventureData.ActionPointMax;
			HeroStateView.StaticRefresh ();
			RepairCount++;
			RefreshButton ();
			SingletonComponent<AudioManager>.Instance.SoundPlay ("EVENTACTION/Repair");
		} else {
			talkInfo.Key = "UI_Text_Tavern_NoMoney";
		}
	}

	/// <summary>
	/// At full health the cure slot's text parent is hidden, the slot is clicked with a null event
	/// and its select component is disabled, so it cannot be chosen again this visit. A paid cure
	/// is counted both in the adventure data and in the local CureCount, which raises the next
	/// price.
	/// </summary>
	public void Event_Cure ()
	{
		if (AdventureData.heroData.health.GetValue () == AdventureData.heroData.health.GetMaxValue ()) {
			talkInfo.Key = "UI_Text_Tavern_NotneedCure";
			cureButtonText.transform.parent.gameObject.SetActive (false);
			CureButton.transform.parent.GetComponent<SelectComponent> ().OnPointerClick (null);
			CureButton.transform.parent.GetComponent<SelectComponent> ().enabled = false;
			return;
		}
		if (SingletonComponent<AdventureControl>.Instance.UseCoin (GetCureMoney ())) {
			Global.AdventureData.AddData ("CureCount", 1);
			CureCount++;
			talkInfo.Key = "UI_Text_Tavern_Cureed";
			AdventureData.heroData.health.ChangeValue (20 + AdventureData.Event_CureImproveInTavern);
			SingletonComponent<AudioManager>.Instance.SoundPlay ("EVENTACTION/Heal_eat");
			HeroStateView.StaticRefresh ();
			RefreshButton ();
		} else {
			talkInfo.Key = "UI_Text_Tavern_NoMoney";
		}
	}


	/// <summary>
	/// OnClose is invoked before Close, and the leave button is hidden first.
	/// </summary>
	private void Event_Leave ()
	{
		LevaeButton.gameObject.SetActive (false);
		TipView.HideTip ();
		if (OnClose != null)
			OnClose ();
		Close ();
	}

    private void Event_ClickRemoveButton()
	{
		selectGroup.UnselectAll ();
		TutorialView.AutoClose ();
		// Only cards without the CK_CannotRemove keyword are offered; RefreshButton is passed as
		// the callback.
		ViewBase<UpgradeOrRemoveCardsView>.Instance.Open (AdventureData.Cards.FindAll (x => !x.Card.KeyWords.Contains ("CK_CannotRemove")), 2, 1, BattleCardState.DECK, RefreshButton);
		if (Global.SingleDatas.GetValue ("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue ("Tutorial_Tavern_Remove") == 0) {
			ViewBase<TutorialView>.Instance.OpenNoMask ("Tutorial_Tavern_Remove", Vector2.zero, null);
			Global.SingleDatas.SetData ("Tutorial_Tavern_Remove", 1);
		}
	}

	private void Event_ClickSellButton ()
	{
		selectGroup.UnselectAll ();
		TutorialView.AutoClose ();
		// Only relics with canRemove equal to 1 are listed for sale.
		ViewBase<SellRelicsView>.Instance.Open (AdventureData.Relics.FindAll (x => x.canRemove == 1).ToArray (), RefreshButton);
	}

	private void Event_ClickFusion ()
	{
		selectGroup.UnselectAll ();
		TutorialView.AutoClose ();
		ViewBase<FusionView>.Instance.Open (AdventureData.Cards, 1, BattleCardState.DECK);
	}

	/// <summary>
	/// For example, after two cures the price is 30 + 2 × 30 = 90.
	/// </summary>
	public int GetCureMoney ()
	{
		return CureBaseMoney + CureCount * CureAddMoney;
	}

	public int GeRepairMoney ()
	{
		return RepairBaseMoney + RepairCount * RepairAddMoney;
	}

	/// <summary>
	/// After two removals the price is 50 + 2 × 50 = 150; AddRemoveCount raises the count.
	/// </summary>
	public int GeRemoveMoney ()
	{
		return RemoveBaseMoney + RemoveCount * RemoveAddMoney;
	}

	public void AddRemoveCount ()
	{
		RemoveCount++;
	}

	public override void Doback ()
	{
		MessageView.Msg_QuitPlay ();
		base.Doback ();
	}

	/// <summary>
	/// The tavern is hidden while the map is checked, and the callback shows it again when the map
	/// view calls back.
	/// </summary>
	public void CheckMapEvent ()
	{
		ViewBase<MapView>.Instance.Open_CheckMap (
			delegate() {
				ViewBase<TavernView>.Instance.gameObject.SetActive (true);
			});
		ViewBase<TavernView>.Instance.gameObject.SetActive (false);
	}

	private void HideRepairTip ()
	{
		RepairButton.transform.parent.Find ("Tip_Repair").gameObject.SetActive (false);
	}
}
