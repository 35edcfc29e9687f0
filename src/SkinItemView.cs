/*
 * Displays one hero skin in the hero-selection shop along with its ownership state. SetSkin draws
 * the skin image and picks one of three states: owned, where the price is hidden and a mark shows
 * if this is the hero's last chosen skin; buyable, where the price is shown; or locked hero, where
 * the price is shown and a click shows a tip. Selection events pass the skin to HeroSelectView and
 * redraw the item through SetSkin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItemView:MonoBehaviour
{
    private Skin Skin;
    private MainShopItemInfo MainShopItemInfo;

    private Image AlreadyOwned;
    public void SetSkin(Skin skin,MainShopItemInfo mainShopItemInfo)
    {
        Skin = skin;
        MainShopItemInfo = mainShopItemInfo;
        transform.Find("Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", MainShopItemInfo.SpriteName);
        Button skinButton = transform.Find("Image").GetComponent<Button>();
        // SetSkin runs again after every selection change, so the listener is removed first and
        // re-added only in the locked-hero case, which keeps at most one copy.
        skinButton.onClick.RemoveListener(OnClickWhenDonotHaveHero);
        AlreadyOwned = transform.Find("AlreadyOwned").GetComponent<Image>();
        AlreadyOwned.gameObject.SetActive(false);

        if(Global.UnlockDatas.GetValue("Skin_"+skin.ID)==1)
        {
            transform.Find("Button_Icon").gameObject.SetActive(false);
            // The owned mark shows only when the hero is unlocked and that hero's LastSkin_ value
            // equals this skin's ID.
            if(Global.UnlockDatas.GetValue("Hero_"+Skin.HeroID)==1)
            {
                int lastSkin = Global.SingleDatas.GetValue("LastSkin_" + Skin.HeroID);
                AlreadyOwned.gameObject.SetActive(lastSkin== Skin.ID);
            }
         }
        else if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
        {
            transform.Find("Button_Icon/Text").GetComponent<Text>().text = MainShopItemInfo.Gold.ToString() ;
        }
        else
        {
            transform.Find("Button_Icon/Text").GetComponent<Text>().text = MainShopItemInfo.Gold.ToString();
            skinButton.onClick.AddListener(OnClickWhenDonotHaveHero);
        }
    }

    public void SimOnClick()
    {
        // Selects this item's image through its select group without a click.
        transform.Find("Image").GetComponent<SelectComponent>().selectGroup.OnSelected(true, transform.Find("Image").GetComponent<SelectComponent>());
    }

    public void OnSelectedEvemt(bool isSelect)
    {
        if (isSelect)
        {
            ViewBase<HeroSelectView>.Instance.SelectSkin(this, Skin, MainShopItemInfo);
        }
        SetSkin(Skin, MainShopItemInfo);
    }

    public void OnClickWhenDonotHaveHero()
    {
        // The tip is anchored to HeroSelectView's Button_Buy, converted to canvas coordinates and
        // shifted by (120, 170).
        Vector2 tmppoint = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ViewBase<HeroSelectView>.Instance.transform.Find("BodyPanel/Button_Buy"));
        ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 3, tmppoint + new Vector2(120, 170), new Vector2(-120, -70), "UI_Text_PleaseBuyHeroBefore", true);

    }
}
