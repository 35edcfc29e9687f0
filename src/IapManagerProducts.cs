/// <summary>
/// ProductItem holds one store product as IAPManager sees it: shop-table ID, store product ID and
/// the price string to display. The two InAppPurchase backends here do not talk to a store for most
/// calls; they build reply strings and pass them straight to SDKHelper.SDKCallback, so the
/// IAPManager flow runs locally. StandAlonePurchase treats the product IDs as numeric table IDs and
/// separates fields with colons, while SteamMobilePurchase matches rows by GoogleProductID,
/// separates the status and pairs with commas, and sends real purchases to Android through
/// UnityCallAndroid.
/// </summary>
public class ProductItem
{
	public int ID;
	public int type;//0=永久性购买 1=消耗性购买
	public string ProductID;
	public string price;
}

public class StandAlonePurchase : InAppPurchase
{
	public void InitIAP(string ProductIDs, string ConsumeProductIDs)
	{
		// Each entry must parse as an int and match a table row, or int.Parse or .Money throws;
		// IDs 5 and 7 with Money 0.99 and 1.99 give ":5:$0.99:7:$1.99".
		var AllItems = ProductIDs.Split(',');
		var AllInfo = string.Empty;
		for (int i = 0; i < AllItems.Length; i++)
		{
			AllInfo += ":" + AllItems[i] +
			           ":$"+MainShopItemInfoDictionary.GetParamList().Find(x => x.ID == int.Parse(AllItems[i])).Money;
		}
		// Init success is sent before the product info, so InitFinish is already set when
		// CallBackMsg parses the list.
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_IAPINIT + ":0");
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_GetInfo + ":0" + AllInfo);
	}

	public void BuyProduct(string id)
	{
		// Reports status 0 for the ID at once, so IAPManager grants the item without any store
		// transaction.
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_BuyItem + ":0:" + id);
    }

	public void ConsumePurchase(string id)
    {
		 // Sends the same success message as BuyProduct, so a consume call also grants the item.
		 SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_BuyItem + ":0:" + id);
    }

	public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
		var AllItems = ProductIDs.Split(',');
		var AllInfo = string.Empty;
		for (int i = 0; i < AllItems.Length; i++)
		{
			AllInfo += ":" + AllItems[i] +
			           ":$"+MainShopItemInfoDictionary.GetParamList().Find(x => x.ID == int.Parse(AllItems[i])).Money;
		}
	}

	public void GetAllPurchase()
	{
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_Restore + ":0"+":1006:3001");
	}

	public void UnFinishPurchase()
	{
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_UnFinish + ":0");
    }

    public void CallBack(string msg)
    {
    }
}

public class SteamMobilePurchase : InAppPurchase
{
	public void InitIAP(string ProductIDs, string ConsumeProductIDs)
	{
		var AllItems = ProductIDs.Split(',');
		var AllInfo = string.Empty;
		for (int i = 0; i < AllItems.Length; i++)
		{
			// Comma separators here, e.g. ",idA,$1.99" for one product.
			AllInfo += ","+ AllItems[i]+
			           ",$"+MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == AllItems[i]).Money;
		}
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_IAPINIT + ",0");
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_GetInfo + ",0" + AllInfo);
    }

	public void BuyProduct(string id)
	{
		var itemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == id);
		// Price goes as Money times 100 in text, e.g. 2.5 becomes "250"; the third argument is the
		// localized text for the row's Des key. An unknown ID leaves itemInfo null and throws.
		UnityCallAndroid.Instance().CallAndroid("BuyProduct",id,(itemInfo.Money*100).ToString(),LocalizationManager.GetParam(itemInfo.Des));
	}

	public void ConsumePurchase(string id)
	{

	}

	public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
	{
		var AllItems = ProductIDs.Split(',');
		var AllInfo = string.Empty;
		for (int i = 0; i < AllItems.Length; i++)
		{
			AllInfo += "," + AllItems[i] +
			           ",$" + MainShopItemInfoDictionary.GetParamList().Find(x => x.GoogleProductID == AllItems[i]).Money;
		}
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_GetInfo + ",0" + AllInfo);
    }

	public void GetAllPurchase()
	{
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_Restore + ",0");
    }

	public void UnFinishPurchase()
	{
		SDKHelper.Instance.SDKCallback(SDKHelper.PL_IAP + ":" + IAPManager.PL_UnFinish + ",0");
	}

    public void CallBack(string msg)
    {
    }
}
