/*
 * Shows one item in a shop slot. The item is moved under the card holder, gets a selection
 * component registered with a SelectGroup, and is paired with a button whose text, sprite, colours
 * and click action depend on its price. Both public SetItem overloads feed the private SetItem,
 * which caches child references and ends with Refresh. OnSelected, raised by the selection
 * component, redraws the item, scales it up and enables the button only while it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemView : MonoBehaviour
{
    /// <summary>
    /// This label is used only when price is 0.
    /// </summary>
    private string buttonText = string.Empty;
    public int Price
    {
        get { return price; }
    }

    private int price;

    /// <summary>
    /// Public so that outside code can mark the item sold; the change shows on the next Refresh.
    /// SetItem resets it to false for priced items.
    /// </summary>
    public bool soldOut;
    
    private bool isSelect;

	

    private Transform itemSlot;
    private Transform itemParent;

    private Button itemButton;
    private Image itemButtonImage;

    private TextControl priceText;

    private Color selectedColor;
    private Color unselectedColor;

    private SelectGroup group;

    private UnityEngine.Events.UnityAction ButtonEvent;
    SelectComponent sc;

    public void SetItem(Transform item, int price, SelectGroup group, UnityEngine.Events.UnityAction ButtonEvent)
    {
        this.price = price;
        SetItem(item, group, ButtonEvent);
    }

    public void SetItem(Transform item, string buttonText, SelectGroup group, UnityEngine.Events.UnityAction ButtonEvent)
    {
        this.buttonText = buttonText;
        SetItem(item, group, ButtonEvent);
    }

    /// <summary>
    /// Needs a prior SetItem. It unregisters the selection component, destroys the first child
    /// under the card holder, and clears sc so that a later SetItem adds a new component.
    /// </summary>
    public void RemoveItem()
    {
        itemButton.onClick.RemoveAllListeners();

        group.RemoveElement(sc);
        sc = null;
        Object.Destroy(itemParent.GetChild(0).gameObject);
    }

    private void SetItem(Transform item, SelectGroup group, UnityEngine.Events.UnityAction ButtonEvent)
    {
        this.group = group;
        this.ButtonEvent = ButtonEvent;

        itemSlot = transform.Find("ItemSlot");
        itemParent = transform.Find("ItemSlot/CommonAnimator/Shuffle/Card_Type");

        itemButton = transform.Find("ItemButton").GetComponent<Button>();
        itemButtonImage = itemButton.GetComponent<Image>();
        priceText = itemButton.transform.GetComponent<TextControl>();

        item.SetParent(itemParent);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        // A default pick sound is added only when the item has no PlaySounds yet.
        if (item.GetComponent<PlaySounds>() == null)
        {
            PlaySounds ps = item.gameObject.AddComponent<PlaySounds>();
            ps.PS_BuiltInAudio = BuiltInAudio.Unknow;
            ps.clipName = "CARDS/deck_pick_select";
        }

        if (this.ButtonEvent == null)
        {
            itemButton.gameObject.SetActive(false);
        }

        // The component is added and subscribed only once. A second SetItem without RemoveItem
        // keeps the old component and its group entry.
        if (sc == null)
        {
            sc = item.gameObject.AddComponent<SelectComponent>();
            sc.canDoubleClick = false;
            group.AddElement(sc);
            sc.OnSelected += OnSelected;
            sc.OnSelected += sc.ChangeState;
        }

        // A zero price means label mode: the button shows buttonText and its click goes straight
        // to ButtonEvent, with no coin check.
        if (price == 0)
        {
            priceText.SetText(buttonText);
            selectedColor = Utils_Color.Black_Text;
            itemButtonImage.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Button_02");
            itemButton.onClick.RemoveAllListeners();
            itemButton.onClick.AddListener(ButtonEvent);
        }
        else
        {
            soldOut = false;
        }
        Refresh();
    }

    public void Refresh()
    {
        // Every refresh starts the button as non-interactable; OnSelected(true) turns it back on
        // after its own Refresh call.
        itemButton.interactable = false;

        // There are three priced states. Sold out shows the sold-out key with no sprite and no
        // handler. When CheckCoin(price) passes, ButtonEvent is wired. Otherwise the
        // not-enough-coin tip is wired and the selected text turns red.
        if (price != 0)
        {
            itemButton.onClick.RemoveAllListeners();

            if (soldOut)
            {
                selectedColor = Utils_Color.Yellow_Text;
                unselectedColor = Utils_Color.Yellow_Text;
                priceText.SetText("UI_Text_SoldOut");
                itemButtonImage.sprite = null;
            }
            else if (AdventureControl.Instance.CheckCoin(price))
            {
                selectedColor = Utils_Color.Black_Text;
                unselectedColor = Utils_Color.Yellow_Text;
                priceText.SetText(price + "[Icon_Coin]");
                itemButtonImage.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Button_02");
                itemButton.onClick.AddListener(ButtonEvent);
            }
            else
            {
                selectedColor = Utils_Color.Red_Text;
                unselectedColor = Utils_Color.Black_Text;
                priceText.SetText(price + "[Icon_Coin]");
                itemButtonImage.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Button_03");
                itemButton.onClick.AddListener(HeroStateView.Instance.TipNotEnoughCoin);
            }
        }

        priceText.transform.Find("Text").GetComponent<Text>().color = unselectedColor;
    }

    private void OnSelected(bool state)
    {
        this.isSelect = state;
        Refresh();
        if (state)
        {
            itemSlot.localScale = Vector3.one * 1.1f;
            itemButton.transform.localScale = Vector3.one * 1.1f;

            itemButton.interactable = true;
            priceText.transform.Find("Text").GetComponent<Text>().color = selectedColor;

            // The button background is made opaque only when it has a sprite, so sold-out items
            // stay transparent while selected.
            if (itemButtonImage.sprite != null)
            {
                itemButton.GetComponent<Image>().color = Utils_Color.White;
            }

        }
        else
        {
            itemSlot.localScale = Vector3.one;
            itemButton.transform.localScale = Vector3.one;

            itemButton.interactable = false;
            priceText.transform.Find("Text").GetComponent<Text>().color = unselectedColor;
            itemButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
    }
}
