/*
 * Connects the shop table to a store backend. Init joins all non-null Google product IDs, and
 * separately those of Type 1 rows, into comma lists and hands them to a GooglePurchase. Backend
 * replies arrive in CallBackMsg as colon-separated strings headed by one of the PL_ tags and a
 * status, where "0" is the success case handled here: init success sets InitFinish, product info
 * fills AllCanUseProduct with store prices, and a bought item is granted through
 * GameManager.BuyItem with the callback stored by BuyProduct. Restore and unfinished-purchase
 * replies start coroutines that grant items one at a time, waiting for each grant's callback
 * before the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// Set once UnFinish has run with product info loaded; SDKHelper.CheckUnFinished stops asking
	/// after that.
	/// </summary>
	public bool checkUnFinish;
	private string AllProductID = string.Empty;//所有要加载的商品ID
	private string AllConsumeID = string.Empty;
	bool InitFinish;
	public List<ProductItem> AllCanUseProduct;

	/// <summary>
	/// Only one pending purchase callback is held; a second BuyProduct before the first reply
	/// replaces it.
	/// </summary>
	private UnityAction CallBack;

	InAppPurchase inAppPurchase;

	public const string PL_IAPINIT = "PL_IAPINIT";
	public const string PL_BuyItem = "PL_BuyItem";
	public const string PL_Restore = "PL_Restore";
	public const string PL_UnFinish = "PL_UnFinish";
	public const string PL_GetInfo = "PL_GetInfo";

	/// <summary>
	/// Holds an unfinished-purchase message that arrived before product info, replayed by a later
	/// UnFinish call whose own message carries no IDs.
	/// </summary>
	private string UnFinishPurchaseInfo = string.Empty;

    public void Init()
    {
		AllCanUseProduct = new List<ProductItem>();
        inAppPurchase = new GooglePurchase();
        List<MainShopItemInfo> mainShopItemInfos=	null;
        AllProductID = string.Empty;
        mainShopItemInfos = MainShopItemInfoDictionary.GetParamList().FindAll(x => x.GoogleProductID != null);
        foreach (var item in mainShopItemInfos)
        {
		    AllProductID += item.GoogleProductID + ","	;
        	if (item.Type == 1)
        	{
				AllConsumeID += item.GoogleProductID + ",";
			}
        }
        
        // Drops the trailing comma; with no matching rows the string is empty, Remove gets -1 and
        // throws.
        AllProductID = AllProductID.Remove(AllProductID.Length - 1);
		AllConsumeID = AllConsumeID.Remove(AllConsumeID.Length - 1);
		inAppPurchase.InitIAP(AllProductID, AllConsumeID);
    }

    public void BuyProduct(string productID, UnityAction CallBack)
    {
		this.CallBack = CallBack;
        inAppPurchase.BuyProduct(productID);
    }

    public void ConsumePurchase(string productID)
    {		
        inAppPurchase.ConsumePurchase(productID);
    }

    public void GetAllProduct()
    {
        // Before init succeeds this retries InitIAP; afterwards product info is requested only
        // while none has been received.
        if (!InitFinish)
        {
			inAppPurchase.InitIAP(AllProductID,AllConsumeID);
        }
        else
        {
			if (AllCanUseProduct.Count == 0)
            {
				inAppPurchase.GetAllProduct(AllProductID,AllConsumeID);
            
            }
        }
    }


    public void GetAllPurchase()
    {
        if (!InitFinish)
        {
            inAppPurchase.InitIAP(AllProductID, AllConsumeID);
        }
        else
        {
            inAppPurchase.GetAllPurchase();
        }
    }

	public void UnFinishPurchase()
	{
        inAppPurchase.UnFinishPurchase();
	}
    
    public void CallBackMsg(string msg)
    {
		// Format is TAG:status[:data...], e.g. "PL_BuyItem:0:id" gives tag "PL_BuyItem", info "0"
		// and the product ID in infos[2]; a message with no colon throws at infos[1].
		var infos = msg.Split(':');
		var tag = infos[0];
		var info = infos[1];
		switch (tag)
		{
			case PL_IAPINIT:
				switch (info)
				{
					case "0":
						InitFinish=true;
						break;
					case "1":
					default:
						break;
				}
				break;
			case PL_BuyItem:
				
				switch (info)
				{
					case "0":
						MainShopItemInfo itemInfo = null;
						if (AllCanUseProduct!=null&&AllCanUseProduct.Count>0)
						{
							// Prefers the row matched through the store product list, then falls
							// back to searching the table by GoogleProductID.
							var product = AllCanUseProduct.Find(x=>x.ProductID==infos[2]);
							if (product !=null)
							{
								itemInfo = MainShopItemInfoDictionary.GetParam(product.ID);
							}

						}
						if (itemInfo==null)
						{
							itemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == infos[2]);
						}
						
						GameManager.BuyItem(itemInfo, CallBack);
						ViewBase<WaitView>.TryClose();
						SDKHelper.Event_Pay(itemInfo.Money, 1, itemInfo.ID.ToString(), 1, itemInfo.Money);
						break;
					case "1":
						ViewBase<WaitView>.TryClose();
						break;
					case "2":
						ViewBase<WaitView>.TryClose();
						break;
					case "3":
						// Asks for owned purchases, or re-inits if init has not yet succeeded.
						GetAllPurchase();
						ViewBase<WaitView>.TryClose();
						break;
					case "4":
					default:
						ViewBase<WaitView>.TryClose();
						break;
				}
				break;
			case PL_GetInfo:
				switch (info)
				{
					case "0":
						var ProductItems = new List<ProductItem>();
						// After the status come product ID and price pairs, e.g.
						// ":0:idA:$1.99:idB:$2.99" yields two items; a pair whose ID has no table
						// row throws at .ID and the empty catch drops just that pair.
						for (int i = 2; i < infos.Length; i += 2)
						{
							try
							{
								var item = new ProductItem();
								item.ProductID = infos[i];
								item.ID=MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == item.ProductID).ID;
								item.price = infos[i + 1];
								ProductItems.Add(item);
							}
							catch 
							{
							}
						}

						// Replaces the whole list, so GetItemPrice returns store prices from here
						// on.
						AllCanUseProduct = ProductItems;
						break;
					case "1":
						ViewBase<WaitView>.TryClose();
						break;
					default:
						ViewBase<WaitView>.TryClose();
						break;
				}
				break;
			case PL_Restore:
				switch (info)
				{
					case "0":
						{
							// Passes the whole message; ReStore reads product IDs from index 2.
							StartCoroutine(ReStore(msg));
						}
						break;
					case "1":
						ViewBase<WaitView>.TryClose();
                        MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_RestoreFailed"), 5);
                        break;
					default:
						ViewBase<WaitView>.TryClose();
						break;
				}
				break;
			case PL_UnFinish:
				switch (info)
				{
					case "0":
						StartCoroutine(UnFinish(msg));
						break;
					case "1":
                        MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_RestoreFailed"), 5);
                        break;
					default:
						break;
				}
				break;
			default:
				break;
		}
	}
	IEnumerator UnFinish(string msg)
	{
		var restoreItemIDs = msg.Split(':');
		var hasNext = false;
		MainShopItemInfo itemInfo;
		int ReStoreItemCount = 0;
		// Waits for init success and then half a second more before checking AllCanUseProduct.
		yield return new WaitUntil(() => InitFinish == true);
		yield return new WaitForSeconds(0.5f);
		if (AllCanUseProduct.Count>0)
		{
			// A bare "PL_UnFinish:0" has two parts and replays IDs saved by an earlier call.
			if (restoreItemIDs.Length == 2 && UnFinishPurchaseInfo!=string.Empty)
			{
				restoreItemIDs = UnFinishPurchaseInfo.Split(':');
				UnFinishPurchaseInfo = string.Empty;
			}
			for (int i = 2; i < restoreItemIDs.Length; i++)
			{
						// An ID not in AllCanUseProduct leaves hasNext false, so the wait below
						// returns at once.
						var pi = AllCanUseProduct.Find(x => x.ProductID == restoreItemIDs[i]);
						if (pi != null)
						{
							hasNext = true;
							itemInfo = MainShopItemInfoDictionary.GetParam(pi.ID);
							if (itemInfo != null)
							{
								ReStoreItemCount++;
								GameManager.BuyItem(itemInfo, () =>
								{
									hasNext = false;
								});
							}
						}

					yield return new WaitUntil(() =>
					{
						return !hasNext;
					});
			}
			checkUnFinish = true;
		}
		else
		{
			// Without product info the message is kept for a later call, but only when it carried
			// IDs.
			if (restoreItemIDs.Length > 2)
				UnFinishPurchaseInfo = msg;
		}
		if (ReStoreItemCount>0)
		{
			UnFinishPurchaseInfo = string.Empty;
			MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_UnFinishSuccess"), 5);
		}

	}

	IEnumerator ReStore(string msg)
	{
		var restoreItemIDs = msg.Split(':');
		var hasNext = false;
		MainShopItemInfo itemInfo;
		int ReStoreItemCount = 0;
		yield return new WaitForSeconds(1f);
		ProductItem pi;
		for (int i = 2; i < restoreItemIDs.Length; i++)
		{
			// A product missing from the store list is looked up in the table by Google or Apple
			// product ID instead.
			pi=AllCanUseProduct.Find(x => x.ProductID == restoreItemIDs[i]);
			if (pi==null)
			{
				pi=new ProductItem();
				var mainShopItemInfo=  MainShopItemInfoDictionary.GetParamList()
					.Find(x => x.GoogleProductID == restoreItemIDs[i] || x.AppleProductID == restoreItemIDs[i]);
				if (mainShopItemInfo!=null)
				{
					pi.ID = mainShopItemInfo.ID;	
				}
				else
				{
					pi = null;
				}
			}
			if (pi !=null)
			{
				itemInfo=MainShopItemInfoDictionary.GetParam(pi.ID);
				if (itemInfo!=null)
				{
					hasNext = true;
					//检测是否解锁
					if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
					{
						hasNext = false;
					}
					else
					{
						ReStoreItemCount++;
			   			GameManager.BuyItem(itemInfo, () =>
						{
							hasNext = false;
						});	
					}
				}
			}

			yield return new WaitUntil(() =>
			{
				return !hasNext;
			});
			
			// Half a second between grants, even for skipped IDs.
			yield return new WaitForSeconds(0.5f);
		}
		// Closes the wait view and shows success however many items were granted.
		ViewBase<WaitView>.TryClose();
        MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_RestoreSuccess"), 5);

        if (ViewBase<HeroSelectView>.isInit)
        {
            ViewBase<HeroSelectView>.Instance.RefreshHeroSelectContent();
        }
    }

    public string GetItemPrice(MainShopItemInfo itemInfo)
    {
		var price = "UI_Text_NoNetWork";
		// Table Money with a dollar sign, e.g. "$ 4.99", is used until the store's price string
		// for this item arrives through PL_GetInfo.
		price = "$ " + itemInfo.Money;
		ProductItem productItem=null;

		productItem = AllCanUseProduct.Find(x => x.ID == itemInfo.ID);


		if (productItem!=null)
		{
			price = productItem.price;
		}

		return price;
    }

	public ProductItem GetProduct(MainShopItemInfo itemInfo)
	{
		ProductItem productItem=null;

		// Returns null when the store list has no entry with this table ID.
		productItem = AllCanUseProduct.Find(x => x.ID == itemInfo.ID);
        return productItem;
    }
}
