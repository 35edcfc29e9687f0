/*
 * Drives the hero status bar: health slider and text, coins, card count, action points, relic
 * slots, ammo slots and the arena level flag. Open looks up and wires the child widgets once, and
 * Refresh then redraws all of them from AdventureData, BattleHelper and Mode1Control. Refresh also
 * points AdventureData.Coins.OnValueChange at UpdateCoin, and Close clears it again. UpdateAmmoNum
 * and the bottom-button helpers use objects that Open and Refresh create, so they need at least
 * one of each first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class HeroStateView : ViewBase<HeroStateView>
{
    private Transform ammobar;
    private Text ammoText;
    private Slider healthSlider;
    private Text healthText;
    private Text relicsText;
    private Text coinsText;
    private Button SetButton;
    private Image[] RelicsSets;
    private Image heroImage;
    private Button CardBrowsesButton;
    private Text actionPoint;
    private Button ActionPointButton;
    private Transform arenaFlag;
    private Text arenaFlagText;
    public HeroStateView() { }

    public static void StaticRefresh()
    {
        // The isInit check keeps Refresh from running before Open has resolved the widget fields.
        // Those fields would still be null then.
        if (HeroStateView.isInit && !Global.AtHome)
        {
            HeroStateView.Instance.Refresh();
        }
    }

    void Awake()
    {
        // This runs in Awake, before any Open. The array holds an Image on the Relies object
        // itself, if it has one, and then the child Images in hierarchy order. Its length sets how
        // many relic slots Refresh fills or locks.
        RelicsSets = transform.Find("Top/Relies").GetComponentsInChildren<Image>();
    }

    public override void Close()
    {
        // Detaching the handler stops later coin changes from writing to this panel's text.
        // Refresh attaches it again on the next open.
        AdventureData.Coins.OnValueChange = null;
        base.Close();
    }

    private GameObject[] ammoSlots;

    public void ShowHeroState(string bottomstr)
    {
        // Passing true to HideBottomButton shows the bottom buttons, so this opens the panel with
        // the card button visible.
        Open();
        HideBottomButton(true);
    }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            // Lookups and listener wiring run only on the first Open, so each button gets its
            // listener once. SetButton also clears any listeners already on it first.
            SetButton = transform.Find("Top/SetButton").GetComponent<Button>();
            SetButton.onClick.RemoveAllListeners();
            SetButton.onClick.AddListener(openSet);
            ammobar = transform.Find("Top/Ammo");
            healthSlider = transform.Find("Top/HeroState").GetComponent<Slider>();
            healthText = transform.Find("Top/HeroState/FillArea/Text").GetComponent<Text>();
            relicsText = transform.Find("Top/Relies/Text").GetComponent<Text>();
            coinsText = transform.Find("Top/CoinsNum").GetComponent<Text>();
            CardBrowsesButton = transform.Find("Bottom/Cards").GetComponent<Button>();
            CardBrowsesButton.onClick.AddListener(ShowAllCard);
            heroImage = transform.Find("Top/HeroIcon/Image").GetComponent<Image>();
            ActionPointButton = transform.Find("Bottom/ActionPoint").GetComponent<Button>();
            actionPoint = ActionPointButton.transform.Find("NumImage/Text").GetComponent<Text>();
            ActionPointButton.onClick.AddListener(TipWhatIsActionPoint);
            arenaFlag = transform.Find("ArenaFlag");
            arenaFlagText = arenaFlag.Find("Text").GetComponent<Text>();
            // Adventure mode hides the arena level flag, and every other mode hides the action
            // point button.
            if (Global.Mode == (int)Mode.Adventure)
            {
                arenaFlag.gameObject.SetActive(false);
            }
            else
            {
                ActionPointButton.gameObject.SetActive(false);
            }
        }
        base.Open(OnInit);
    }

    public override void Refresh()
    {
        // In arena mode the flag shows the current level. Outside an adventure, the flag is hidden
        // again even if it was shown.
        if (Global.Mode == (int)Mode.Arena)
        {
            arenaFlagText.text = AdventureData.Level.ToString();
        }
        if (!Global.InAdventure)
        {
            arenaFlag.gameObject.SetActive(false);
        }
        heroImage.sprite = AssetbundleLoader.Instance.LoadSprite("icons", AdventureData.heroData.Character.Icon);
        CardBrowsesButton.transform.Find("NumImage/Text").GetComponent<Text>().text = AdventureData.Cards.Count.ToString();
        healthSlider.maxValue = BattleHelper.GetHeroData().health.GetMaxValue();
        healthSlider.value = BattleHelper.GetHeroData().health.GetValue();
        // The text shows the slider values, for example 35/50.
        healthText.text = healthSlider.value + "/" + healthSlider.maxValue;
        actionPoint.text = Mode1Control.ActionPoint.ToString();
        if (Global.InAdventure)
        {
            // Health at or below zero ends the run. The interpreter's coroutines are stopped
            // first, before the game is given up.
            if (AdventureData.heroData.health.GetValue() <= 0)
            {
                EventActionInterpreter.Instance.StopAllCoroutines();
                GameManager.Instance.GiveUpGame();
            }
        }

        GameObject relicsIconPrefab = Resources.Load("Prefab/ViewElement/RelicsIcon") as GameObject;
        // Plain assignment replaces any earlier handler, so calling Refresh again does not stack
        // subscriptions. The direct call then syncs the text without waiting for a change.
        AdventureData.Coins.OnValueChange = UpdateCoin;
        UpdateCoin(AdventureData.Coins.GetValue());
        // Ammo slots are destroyed and rebuilt every refresh, one for each unit of
        // AdventureData.AmmoMax. UpdateAmmoNum then sets which slots show as filled.
        Utils_Transform.DeleteAllChild(ammobar);
        ammoSlots = new GameObject[AdventureData.AmmoMax];
        for (int i = 0; i < ammoSlots.Length; i++)
        {
            ammoSlots[i] = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, ammobar);
        }
        relicsText.text = string.Format("{0}/{1}", AdventureData.Relics.Count, AdventureData.RelicsMax);
        // Slot i shows relic i only when i is below RelicsMax and that relic exists; otherwise the
        // slot is emptied. Slots at or past RelicsMax then get a lock icon. Example: RelicsMax 3,
        // two relics, five slots gives relics in 0–1, an empty slot 2, and locks in 3–4.
        for (int i = 0; i < RelicsSets.Length; i++)
        {
            if ((AdventureData.RelicsMax > i && AdventureData.Relics.Count > i))
            {
                // The child is named after the relic, so a slot that already holds the same relic
                // is kept as it is and not rebuilt.
                if (RelicsSets[i].transform.Find(AdventureData.Relics[i].name) == null)
                {
                    Utils_Transform.DeleteAllChild(RelicsSets[i].transform);
                    GameObject relicsIns = GameObject.Instantiate(relicsIconPrefab);
                    relicsIns.name = AdventureData.Relics[i].name;
                    relicsIns.transform.SetParent(RelicsSets[i].rectTransform);
                    relicsIns.transform.localPosition = Vector3.zero;
                    relicsIns.transform.localScale = Vector3.one;
                    var icon = relicsIns.GetComponent<Image>();
                    icon.sprite = AssetbundleLoader.Instance.LoadSprite("relics", AdventureData.Relics[i].Image);
                    Relics relics = AdventureData.Relics[i];
                    TipViewHelper tip = relicsIns.AddComponent<TipViewHelper>();
                    // The tip helper gets the relic data so the icon can show that relic's
                    // tooltip.
                    tip.Init(GameFlow.Top, (int)TipObjType.Relics, null, relics);

                }
            }
            else
            {
                Utils_Transform.DeleteAllChild(RelicsSets[i].transform);
            }
            if (AdventureData.RelicsMax <= i)
            {
                // Locked slots were emptied in the branch above, so a lock icon never piles up
                // across refreshes.
                GameObject relicsIns = GameObject.Instantiate(relicsIconPrefab);
                relicsIns.transform.SetParent(RelicsSets[i].rectTransform);
                relicsIns.transform.localPosition = Vector3.zero;
                relicsIns.transform.localScale = Vector3.one;
                var icon = relicsIns.GetComponent<Image>();
                icon.sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_Lock");
            }
        }
        // Moving to the last sibling draws this panel above its sibling UI.
        transform.SetAsLastSibling();
        base.Refresh();
    }

    public void UpdateCoin(int num)
    {
        coinsText.text = num.ToString();
    }

    public void HideBottomButton(bool state)
    {
        // False hides both bottom buttons. True always shows the card button, and shows the action
        // point button only in Adventure mode while ShopView is not initialized.
        if (!state)
        {
            ActionPointButton.gameObject.SetActive(false);
            CardBrowsesButton.gameObject.SetActive(false);
        }
        else
        {
            CardBrowsesButton.gameObject.SetActive(true);
            if (ShopView.isInit||Global.Mode!=(int)Mode.Adventure)
            {
                ActionPointButton.gameObject.SetActive(false);
            }
            else
            {
                ActionPointButton.gameObject.SetActive(true);
            }
        }
    }

    public void SetCardBrowsesButtonInteractable(bool state)
    {
        CardBrowsesButton.interactable = state;

    }

    public void ShowAllCard()
    {
        CardBrowseView.Instance.ShowCards(AdventureData.Cards);
    }

    public void UpdateAmmoNum(int num)
    {
        // Slot i, counted from 1, is filled when i ≤ num. Example: with 5 slots and num 3, slots
        // 1–3 show their image and 4–5 are hidden. This needs ammoSlots from Refresh.
        for (int i = ammoSlots.Length; i > 0; i--)
        {
            ammoSlots[i - 1].transform.Find("Image").gameObject.SetActive(i <= num);
        }
    }

    public void TipNotEnoughCoin()
    {
        // Each tip is placed at the widget's canvas point plus a fixed offset, so the tip appears
        // beside the element it describes.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/CoinIcon"));
        TipView.Instance.ShowTip(Vector2.zero, (int)TipsViewType.UnderEverything, pos + new Vector2(-150, -140), new Vector2(150, 70), "UI_Text_CoinNotEnough");
    }
    public void TipWhatIsActionPoint()
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Bottom/ActionPoint"));
        TipView.Instance.ShowTip(Vector2.zero, (int)TipsViewType.UnderEverything, pos + new Vector2(180, 140), new Vector2(-180, -70), "UI_Text_ThisIsAction");
    }
    public void TipNotEnoughHp()
    {
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/HeroState"));
        TipView.Instance.ShowTip(Vector2.zero, (int)TipsViewType.UnderEverything, pos + new Vector2(100, -140), new Vector2(-100, 70), "UI_Text_NotEnoughHp");
    }

    public void openSet()
    {
      
        // Both branches open the same settings view.
        if (Global.InAdventure)
        {
            SetViewInGame.Instance.Open();
          
        }else
        {
            SetViewInGame.Instance.Open();
           

        }

    }

    /// <summary>
    /// This empty override replaces the base OnEnable, so nothing happens on enable for this view.
    /// </summary>
    public override void OnEnable()
    {
    }

}
