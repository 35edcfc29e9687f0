/*
 * Static entry points that open the game's popups by forwarding to singleton instances of
 * dedicated ViewBase popups: card or relic rewards, confirm and confirm/cancel messages, quit
 * prompts and the network warning. BuyItem is the shop's router: it logs a TryToBuy event, then
 * picks by item type and price between an SDK money purchase, a direct gold purchase, a typed buy
 * panel, a gold confirm dialog or the coin shop. The private Buy helpers are instance methods, so
 * BuyItem reaches them through the MessageView singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class MessageView : ViewBase<MessageView>
{
	static UnityAction ReturnAction;

	/// <summary>
	/// 一个显示成功获取物品奖励的弹窗。
	/// 可以是装备，遗物，等待
	/// </summary>
	public static void ShowCard(Card card, string str = "UI_Text_Confirm", bool canSkip = false, UnityAction Onfinish = null)
	{
		ViewBase<MessageView_ShowCardOrRelics>.Instance.ShowCard(card, str, canSkip, Onfinish);
	}
	public static void ShowRelics(Relics relics, string str = "UI_Text_Confirm", bool canSkip = false, UnityAction Onfinish = null)
	{
		ViewBase<MessageView_ShowCardOrRelics>.Instance.ShowRelics(relics, str, canSkip, Onfinish);
	}

	public static void ConfirmOrCancelMessage(string body, string confirmText, string cancelText, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		ViewBase<MessageView_ConfirmCancel>.Instance.Open(body, confirmText, cancelText, ConfirmEvent, CancelEvent);
	}
	public static void ShowConfirmMessage(string body, uint time = 0, UnityAction CallBack = null)
	{
		ViewBase<MessageView_Confirm>.Instance.Open(body, time, CallBack);
	}

	void BuyUpgrade(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		ViewBase<MessageView_BuyUpgrade>.Instance.BuyUpgrade(itemInfo, ConfirmEvent, CancelEvent);
	}

	void BuyHero(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		ViewBase<MessageView_BuyHero>.Instance.BuyHero(itemInfo, ConfirmEvent, CancelEvent);
	}

	void BuySkin(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		ViewBase<MessageView_BuySkin>.Instance.BuySkin(itemInfo, ConfirmEvent, CancelEvent);
	}


	void BuyPackage(MainShopItemInfo itemInfo, UnityAction ConfirmEvent, UnityAction CancelEvent, MainShopItemView itemView)
	{
		ViewBase<MessageView_BuyPackage>.Instance.BuyPackage(itemInfo, ConfirmEvent, CancelEvent, itemView);
	}

	/// <summary>
	/// ConfirmEvent is passed unchanged to whichever path finishes the purchase, and itemView
	/// matters only for packages. The TryToBuy event goes out first, so it is logged even when the
	/// flow ends in the coin shop or a cancelled dialog.
	/// </summary>
	public static void BuyItem(MainShopItemInfo itemInfo, UnityAction ConfirmEvent = null, MainShopItemView itemView = null)
	{
		SDKHelper.Instance.Event("TryToBuy", itemInfo.ID.ToString());

		if (itemInfo.Type == (int)ShopItemType.SoulCore)
		{
			// Item 1006 skips the hero panel and goes straight to the SDK money purchase; any
			// other SoulCore item opens the hero buy panel with no cancel callback.
			if (itemInfo.ID == 1006)
			{
				SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
			}
			else
			{
				ViewBase<MessageView>.Instance.BuyHero(itemInfo, ConfirmEvent, null);
			}
		}
		else if (itemInfo.Type == (int)ShopItemType.Package)
		{
			ViewBase<MessageView>.Instance.BuyPackage(itemInfo, ConfirmEvent, null, itemView);
		}
		else if (itemInfo.Type == (int)ShopItemType.Upgrade)
		{
			ViewBase<MessageView>.Instance.BuyUpgrade(itemInfo, ConfirmEvent, null);
		}
		else if (itemInfo.Type == (int)ShopItemType.Coin)
		{
			// Coin items are bought at once with no confirm dialog when gold suffices. The check
			// is inclusive: 150 gold against a price of 150 buys, while 120 opens the coin shop
			// for this item and shows the short-gold notice.
			if (Global.Gold >= itemInfo.Gold)
			{
				GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
			}
			else
			{
				ViewBase<CoinShopView>.Instance.Open(itemInfo);
				ViewBase<PlayerStateView>.Instance.NotEnoughGold();
			}
		}
		else
		{
			// A positive Money price always goes through the SDK, whatever the gold price.
			// Otherwise an affordable gold price is confirmed first, with the prompt built from
			// the localized buy word, a space and the localized item name.
			if( itemInfo.Money > 0)
			{
				SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
			}
			else if (Global.Gold >= itemInfo.Gold)
			{
				ConfirmOrCancelMessage(LocalizationManager.GetParam("UI_Text_Buy") + " " + LocalizationManager.GetParam(itemInfo.Name), LocalizationManager.GetParam("UI_Text_Buy"), LocalizationManager.GetParam("UI_Text_Cancel"), delegate () { GameManager.BuyItembyGold(itemInfo, ConfirmEvent); }, null);
			}
			else
			{
				ViewBase<CoinShopView>.Instance.Open(itemInfo);
                ViewBase<PlayerStateView>.Instance.NotEnoughGold();
			}
		}
	}

	public static void Msg_QuitGame()
	{
		//问是否退出游戏？->确定退出【游戏】，取消
		ViewBase<MessageView_SmallConfirmCancel>.Instance.Open(LocalizationManager.GetParam("UI_Text_AskQuit"), LocalizationManager.GetParam("UI_Text_Yes"), LocalizationManager.GetParam("UI_Text_No"),
			new UnityAction(Application.Quit), null,true);
	}
	public static void Msg_QuitPlay()
	{
		//问是否退出游戏？->确定退出【游戏】，取消
		ViewBase<MessageView_SmallConfirmCancel>.Instance.Open(LocalizationManager.GetParam("UI_Text_Quit"), LocalizationManager.GetParam("UI_Text_Yes"), LocalizationManager.GetParam("UI_Text_No"),
			new UnityAction(SingletonComponent<GameManager>.Instance.GiveUpGame), null, true);
	}
	public static void ShowCheckNetwork()
	{
        ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_CheckNetwork"), 0, null);
    }
	public override void OnEnable()
	{
		
	}
	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
