/*
 * Displays one battle card and drives dragging it into card slots or playing it in battle.
 * RefreshCard(BattleCardModel) stores the model, reloads its Card by ID and redraws the name, art,
 * attack/heal/armor value with an up or down arrow, and the ammo cost, using the current hero
 * data. BindDragEvent must run before a drag: it attaches a DragCompent whose begin, drag and end
 * callbacks are BeginDragCard, WorkTargetDecision and UseTargetDecision, and it records the home
 * parent in setTransform. When Global.raycastUI is set, drops place the card into objects named
 * CardSlot or swap it with a slotted card. Otherwise, raising the card previews targets, and
 * releasing it runs CheckCardCanUse, spends ammo, fires hero events and hands the card to
 * BattleDeckView, or calls ReSetCard to send it home.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class CardView : MonoBehaviour
{
    /// <summary>
    /// Public, but Awake reassigns it from this object's Animator; the Selected and UnSelected
    /// triggers are set on it during drags.
    /// </summary>
    public Animator m_animator;

    private GameObject maskImage;

    /// <summary>
    /// Root of the card face; Awake looks up every face element below relative to it.
    /// </summary>
    private Transform cardBody;

    private Image backImage;
    private Image Attack;
    private Image AttackIcon;
    private Text AttackText;
    private Image AmmoIcon;
    private Text AmmoText;
    private LocalizationListener nameText;
    private LocalizationListener ShotDis;

    /// <summary>
    /// Arrow objects under Attack that SetUpOrDown toggles to show whether hero modifiers changed
    /// the card's base value.
    /// </summary>
    private GameObject up;
    private GameObject down;
    private BattleCardModel _battlecard;
    /// <summary>
    /// Throws NullReferenceException if read before RefreshCard(BattleCardModel) has stored a
    /// model.
    /// </summary>
    public Card _card => _battlecard.Card;

    /// <summary>
    /// Home parent captured in BindDragEvent; it is the height reference while dragging and the
    /// parent ReSetCard restores. In slot mode, a card whose parent differs from it is sitting in a
    /// slot.
    /// </summary>
    public Transform setTransform;

    private Image CardBack_normal;
    private Image CardBack_transform;



    /// <summary>
    /// Resolves every face element by a fixed child path, so each path must exist in the prefab;
    /// otherwise Find returns null and the chained GetComponent throws. Both card-back sprites are
    /// loaded once here rather than on every refresh.
    /// </summary>
    void Awake()
    {
        m_animator = GetComponent<Animator>();

        cardBody = transform.Find("Shuffle/Card_Type");

        backImage = cardBody.GetComponent<Image>();
        Attack = cardBody.Find("Attack").GetComponent<Image>();
        AttackIcon = cardBody.Find("Attack/Icon").GetComponent<Image>();
        AttackText = cardBody.Find("Attack/Text").GetComponent<Text>();
        AmmoIcon = cardBody.Find("AmmoIcon").GetComponent<Image>();
        AmmoText = cardBody.Find("AmmoIcon/Text").GetComponent<Text>();

        nameText = cardBody.Find("NameText").GetComponent<LocalizationListener>();
        ShotDis = cardBody.Find("ShotDis").GetComponent<LocalizationListener>();

        up = cardBody.Find("Attack/Image_up").gameObject;
        down = cardBody.Find("Attack/Image_down").gameObject;

        CardBack_normal = transform.Find("Shuffle/Card01").GetComponent<Image>();
        CardBack_normal.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_back_OnCard_02");

        CardBack_transform = transform.Find("Card_VFX/Card_Transform").GetComponent<Image>();
        CardBack_transform.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_random");
    }

    /// <summary>
    /// Compares the base value with the hero-modified one: state 0 hides both arrows, 1 shows up
    /// and 2 shows down. Example: a base of 5 raised to 7 gives 7 &gt; 5, so state 1 and the up
    /// arrow.
    /// </summary>
    void SetUpOrDown(int oldnum, int showNum)
    {
        if (showNum == oldnum)
        {
            SetUpOrDown(0);
        }
        else if (showNum > oldnum)
        {
            SetUpOrDown(1);
        }
        else if (showNum < oldnum)
        {
            SetUpOrDown(2);
        }
    }

    /// <summary>
    /// Values other than 0, 1 and 2 leave both arrows as they were.
    /// </summary>
    void SetUpOrDown(int state)
    {

        switch (state)
        {
            case 0:
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(false);
                break;
            case 1:
                up.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                break;
            case 2:
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Undoes selection and interaction: it clears isSelect, makes the card image a raycast target
    /// again, stops any active drag before destroying the DragCompent, and removes a
    /// SelectComponent if one is attached. BindDragEvent must be called again to make the card
    /// draggable afterwards.
    /// </summary>
    public void OnRelease()
    {
        isSelect = false;
        transform.GetComponent<Image>().raycastTarget = true;
        if (dragCompent != null)
        {
            dragCompent.BreakDrag();
            Destroy(dragCompent);
        }
        selectComponent = transform.GetComponent<SelectComponent>();
        if (selectComponent != null)
        {
            Destroy(selectComponent);
        }
    }

    bool isSelect = false;
    /// <summary>
    /// Scales the card to 1.1 when selected and back to 1 otherwise; ReSetCard also resets the
    /// scale to 1.
    /// </summary>
    public void OnSelected(bool state)
    {
        isSelect = state;
        if (state)
        {
            transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    public BattleCardModel GetBattleCardModel()
    {
        return _battlecard;
    }

    public Card GetCardModel()
    {
        return _battlecard.Card;
    }

    /// <summary>
    /// Overwrites battlecard.Card with what CardDictionary.GetNewParam returns for the same ID, so
    /// the caller's model changes too, then redraws from that card.
    /// </summary>
    public void RefreshCard(BattleCardModel battlecard)
    {
        _battlecard = battlecard;
        battlecard.Card = CardDictionary.GetNewParam(battlecard.Card.ID);
        RefreshCard(_card);
    }

    /// <summary>
    /// Redraws every face element from _card; the card argument only drives the found-card
    /// bookkeeping. All parts are enabled first and hidden again below when the card has no value
    /// for them, so a reused view does not keep parts that a previous card hid.
    /// </summary>
    void RefreshCard(Card card)
    {
        SetUpOrDown(0);
        // In adventure mode, the first display of a card stores FoundCard_<ID> as 1 and unlocks
        // achievement item 1 for that ID, so a later refresh of the same card skips this block.
        if (card != null && Global.InAdventure && Global.UnlockDatas.GetValue("FoundCard_" + card.ID) < 1)
        {
            // A second ID to mark as found. For IDs above 10000 it is the ID minus 10000, when the
            // dictionary has that card; otherwise it is a positive UpgradeCardID. Example: ID
            // 10023 looks up 23, and if card 23 exists, both 10023 and 23 are marked.
            int ocountID = 0;
            if (card.ID > 10000)
            {
                int oID = card.ID - 10000;
                Card oCard = CardDictionary.GetParam(oID);
                if (oCard != null)
                    ocountID = oCard.ID;
            }
            else if (card.UpgradeCardID > 0)
            {
                ocountID = card.UpgradeCardID;
            }
            Global.UnlockDatas.SetData("FoundCard_" + card.ID, 1);
            SingletonComponent<AchievementControl>.Instance.UnlockItem(1, card.ID);

            if (ocountID > 0)
            {
                Global.UnlockDatas.SetData("FoundCard_" + ocountID, 1);
                SingletonComponent<AchievementControl>.Instance.UnlockItem(1, ocountID);
            }
        }
        backImage.color = Color.white;
        backImage.enabled = true;
        Attack.enabled = true;
        AttackIcon.enabled = true;
        AttackText.enabled = true;
        AmmoIcon.enabled = true;
        AmmoText.enabled = true;
        nameText.enabled = true;

        // Checked only after the found-card block above, which skips a null argument.
        if (_card == null)
        {
            Destroy(gameObject);
            return;
        }

        // Any exception from loading the card's own sprite falls back to the missing-asset art,
        // and the refresh continues.
        try
        {
            backImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(_card.CardSpritePackage, _card.CardSprite);
        }
        catch
        {
            backImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Card_MissingAsset");
        }

        // Cards with IDs above 10000 get "*" as NextStr and green name text; others clear NextStr
        // and use white.
        if (_card.ID > 10000)
        {
            nameText.NextStr = "*";
            nameText.SetColor(Color.green);
        }
        else
        {
            nameText.NextStr = string.Empty;
            nameText.SetColor(Color.white);
        }

        // Runs after the colour choice above, so clones show the brown name colour even when their
        // ID is above 10000.
        if (_battlecard.IsClone)
        {
            nameText.SetColor(Utils_Color.Brown_Text);
        }

        nameText.Key = _card.CardName;
        ShotDis.Key = _card.CardShotDescription;

        Attack.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_back");
        AmmoIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Ammo_InCard");

        // Stays true only when the main action's first base action has one of the six recognised
        // names; every other path below clears it, and the end of the method then hides the Attack
        // group.
        bool hasAction = true;

        int calucalteActionValue = 0;
        CharacterInBattleModel CharacterData = BattleHelper.GetHeroData();
        // The card's Determine condition, evaluated for the hero, picks middleActions1 or
        // middleActions2. GetMainAction also writes a value into calucalteActionValue.
        if (_card.UseEvent.middleActions1 != null || _card.UseEvent.middleActions2 != null)
        {
            bool InterPreterd = DetermineInterPreter.InterPreter(_card.UseEvent.Determine, CharacterData, null, _battlecard);
            HighAction action = InterPreterd ? BattleHelper.GetMainAction(_card.UseEvent.middleActions1, out calucalteActionValue) : BattleHelper.GetMainAction(_card.UseEvent.middleActions2, out calucalteActionValue);
            // When CheckBuff returns true for the action, no attack value is shown.
            if (!CharacterInBattleModel.CheckBuff(action))
            {
                // The action's own Determine chooses BaseAction1 or BaseAction2; only the first
                // entry of the chosen array is read.
                var actions = DetermineInterPreter.InterPreter(action.Determine, CharacterData, null, _battlecard, action) ? action.BaseAction1 : action.BaseAction2;

                string actionTitle = string.Empty;
                // searchTitle is the shown value and searchTitleCalu the value before hero
                // modifiers. Both stay 0 when a random-attack keyword applies, so the later
                // SetUpOrDown(0, 0) hides both arrows.
                int searchTitle = 0;
                int searchTitleCalu = 0;

                //第一类卡牌的攻击力计算
                if (Global.Inbattle && _card.KeyWords.Contains("CK_AttackRandomInBattle"))
                {
                    actionTitle = "?";
                }
                else if (!Global.Inbattle && _card.KeyWords.Contains("CK_AttackRandomWithOutBattle"))
                {
                    actionTitle = "?";
                }
                else
                if (actions != null && actions.Length > 0)
                {
                    //第一类卡牌的攻击力计算
                    switch (actions[0].name)
                    {
                        case "TB_Damage_Melee":
                            // Melee, range, heal and armor values go through the hero's modifier
                            // methods; with no hero data, searchTitle stays 0 and the card shows
                            // 0.
                            searchTitleCalu = AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            if (CharacterData != null)
                                searchTitle = CharacterData.GetMeleeAttackNum(searchTitleCalu);
                            break;
                        case "TB_Damage_Range":
                            searchTitleCalu = AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            if (CharacterData != null)
                                searchTitle = CharacterData.GetRangeAttackNum(searchTitleCalu);
                            break;
                        case "TB_Damage_Skill":
                            // Skill damage and health loss are shown unmodified and get no arrow.
                            // Health loss is negated, so a value of 3 displays as -3.
                            searchTitle = AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            break;
                        case "TB_AddHealth":
                            searchTitleCalu = AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            if (CharacterData != null)
                                searchTitle = CharacterData.GetHealthNum(searchTitleCalu);
                            break;
                        case "TB_LoseHealth":
                            searchTitle = -AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            break;
                        case "TB_AddArmor":
                            searchTitleCalu = AttributeInterPreter.ConvorStringToInt(actions[0].values[0], CharacterData, null, _battlecard, action);
                            if (CharacterData != null)
                                searchTitle = CharacterData.GetArmorNum(searchTitleCalu);
                            break;
                        default:
                            hasAction = false;
                            break;
                    }
                    // Also runs after the default case, so an unrecognised action still writes "0"
                    // before hasAction hides the group.
                    actionTitle = searchTitle.ToString();
                }

                //第二类卡牌的图标指定
                if (actions != null && actions.Length > 0)
                {
                    // Chooses the icon from the same first action; the arrow is set only for the
                    // four types that carry a pre-modifier value to compare against.
                    switch (actions[0].name)
                    {
                        case "TB_Damage_Melee":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_melee");
                            SetUpOrDown(searchTitleCalu, searchTitle);
                            break;
                        case "TB_Damage_Range":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_range");
                            SetUpOrDown(searchTitleCalu, searchTitle);
                            break;
                        case "TB_Damage_Skill":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_skill");
                            break;
                        case "TB_AddHealth":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_heal");
                            SetUpOrDown(searchTitleCalu, searchTitle);
                            break;
                        case "TB_LoseHealth":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_heal");
                            break;
                        case "TB_AddArmor":
                            AttackIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "CardIcons_protect");
                            SetUpOrDown(searchTitleCalu, searchTitle);
                            break;
                        default:
                            hasAction = false;
                            break;
                    }
                }
                else
                {
                    hasAction = false;
                }

                //次数的文本显示
                if (action.PreActionWorkTime == "1")
                {
                    AttackText.text = actionTitle;
                }
                else
                {
                    string wordTimeShow = string.Empty;
                    if (Global.Inbattle && _card.KeyWords.Contains("CK_WorkTimeRandomInBattle"))
                    {
                        wordTimeShow = "?";
                    }
                    else if (!Global.Inbattle && _card.KeyWords.Contains("CK_WorkTimeRandomWithOutBattle"))
                    {
                        wordTimeShow = "?";
                    }
                    else
                    {
                        wordTimeShow = AttributeInterPreter.ConvorStringToInt(action.PreActionWorkTime, CharacterData, CharacterData, null, action).ToString();
                    }
                    AttackText.text = string.Format("{0}X{1}", actionTitle, wordTimeShow);
                }
            }
            else
            {
                hasAction = false;
            }
        }
        else
        {
            hasAction = false;
        }

        // A CardAmmo string of "0" hides the ammo icon and text; CK_AmmoRandom shows X instead of
        // a number.
        if (_card.CardAmmo != "0")
        {
            if (_card.KeyWords.Contains("CK_AmmoRandom"))
            {
                AmmoText.text = "X";
            }
            else
            {
                // Shows the cost after the free-ammo reductions in CalCardAmmo.
                AmmoText.text = CalCardAmmo().ToString();
            }
        }
        else
        {
            AmmoIcon.enabled = false;
            AmmoText.enabled = false;
        }

        if (!hasAction)
        {
            Attack.enabled = false;
            AttackIcon.enabled = false;
            AttackText.enabled = false;
        }
    }

    private DragCompent dragCompent;
    private SelectComponent selectComponent;
    /// <summary>
    /// Reuses an existing DragCompent, rewires its three callbacks and records the current parent
    /// as the home, so calling it after the card has moved changes where ReSetCard returns it.
    /// </summary>
    public void BindDragEvent(CanvasGroup canvsGroup)
    {
        if (dragCompent == null)
        {
            dragCompent = gameObject.AddComponent<DragCompent>();
        }
        dragCompent.image = transform.GetComponent<Image>();
        dragCompent.canvsGroup = canvsGroup;
        dragCompent.OnBeginDragAction = BeginDragCard;
        dragCompent.OnDragAction = WorkTargetDecision;
        dragCompent.OnEndDragAction = UseTargetDecision;
        setTransform = transform.parent;
    }

    /// <summary>
    /// In slot mode, a card whose parent differs from setTransform is leaving a slot, so the canvas
    /// is told one element was removed; UseTargetDecision sends +1 when a card lands in a slot. In
    /// battle mode, the possible targets are pre-selected. In both modes the card is moved under
    /// the deck view and recorded as CurrentDrag.
    /// </summary>
    private void BeginDragCard(GameObject gameObject)
    {
        if (Global.raycastUI)
        {
            bool isParentChange = transform.parent == setTransform ? false : true;
            if (isParentChange)
            {
                Utils_Transform.GetCanvas().gameObject.BroadcastMessage("AddorRemoveOneElement", -1);
            }
        }
        else
        {
            List<CharacterView> PreselectedList = BattleHelper.GetPreSelectGroup((int)_card.CardTargetType, _card.CardTarget);
            BattleHelper.PreSelect(PreselectedList);

        }
        transform.SetParent(ViewBase<BattleDeckView>.Instance.transform);
        m_animator.SetTrigger("Selected");
        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/deck_pick_select");
        ViewBase<BattleDeckView>.Instance.CurrentDrag = this;

    }

    /// <summary>
    /// Called during the drag, and does nothing in slot mode. In battle mode, targets are
    /// highlighted only once the card rises more than half its height above its home. Example: with
    /// sizeDelta.y 300, the rise in world units must exceed 1.5, since 1.5 × 100 = 150 = 300 / 2.
    /// </summary>
    private void WorkTargetDecision(GameObject selectTarget)
    {
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
        {
            ViewBase<BattleDeckView>.Instance.ChangePlayCardTutorial(false);
        }

        if (Global.raycastUI)
        {

        }
        else
        if ((transform.position.y - setTransform.position.y) * 100 > transform.GetComponent<RectTransform>().sizeDelta.y / 2)
        {
            if (_card.KeyWords.Contains("CK_CannotUse"))
            {
                //禁止使用的话，解除拖动
                BreakDrag();
            }
            if (CheckCardCanUse(selectTarget) && _card.CardTargetType != CardTargetEnum.DoNotNeed)
            {
                CharacterView targetView = null;
                // Hero-targeted cards centre the highlight on the hero whatever is under the
                // pointer; GetActionTarget then expands from hero and target using CardTarget.
                if (_card.CardTargetType == CardTargetEnum.Hero)
                {
                    targetView = BattleHelper.GetHeroView();
                }
                else
                {
                    targetView = selectTarget.GetComponent<CharacterView>();
                }

                List<CharacterView> Selectlist = BattleHelper.GetActionTarget(BattleHelper.GetHeroView(), targetView, _card.CardTarget);


                BattleHelper.Select(Selectlist);
            }
            else
            {
                BattleHelper.UnSelectAll();
            }
        }
        else
        {
            BattleHelper.UnSelectAll();
        }
    }

    /// <summary>
    /// CurrentDrag is cleared first, so the pause and focus handlers no longer treat this card as
    /// the one being dragged.
    /// </summary>
    private void UseTargetDecision(GameObject selectTarget)
    {
        ViewBase<BattleDeckView>.Instance.CurrentDrag = null;
        if (Global.raycastUI)
        {
            // Dropping on a CardSlot parents the card there and reports one element added.
            if (selectTarget != null && selectTarget.name == "CardSlot")
            {
                transform.SetParent(selectTarget.transform);
                transform.localPosition = Vector3.zero;
                m_animator.SetTrigger("UnSelected");
                Utils_Transform.GetCanvas().gameObject.BroadcastMessage("AddorRemoveOneElement", 1);
            }
            else if (selectTarget != null && selectTarget.name == "Card(Clone)")
            {
                CardView otherCardView = selectTarget.GetComponent<CardView>();
                // The other card is in a slot when its parent is not its own home. This card then
                // takes that slot and the other returns home, and nothing is broadcast because the
                // slot stays filled. If the other card is in the hand, this card just returns
                // home.
                bool isOtherInSlot = selectTarget.transform.parent == otherCardView.setTransform ? false : true;
                if (isOtherInSlot)
                {
                    //占用对方的槽位，对方回到原来的位置
                    transform.SetParent(selectTarget.transform.parent);
                    transform.localPosition = Vector3.zero;
                    m_animator.SetTrigger("UnSelected");
                    otherCardView.transform.SetParent(otherCardView.setTransform);
                    otherCardView.transform.localPosition = Vector3.zero;
                }
                else
                {
                    ReSetCard();
                }
            }
            else
            {
                ReSetCard();
            }
        }
        else
        {
            if (BattleActionInterPreter.isAction)
            {
                //动作还没有结束
                ReSetCard();
                return;
            }

            // isOnBack is true while the card sits below the half-height line; the drop is then
            // treated as a cancel.
            bool isOnBack = (transform.position.y - setTransform.position.y) * 100 < transform.GetComponent<RectTransform>().sizeDelta.y / 2;
            if (!isOnBack && CheckCardCanUse(selectTarget))
            {
                // Random-ammo cards spend nothing here. Otherwise the computed cost is subtracted
                // from battle ammo, and a UseAmmo event carries the amount in a new HighAction.
                int cardAmmo = 0;
                if (!_card.KeyWords.Contains("CK_AmmoRandom"))
                {
                    cardAmmo = CalCardAmmo();
                    //扣除弹药数值
                    SingletonComponent<BattleControl>.Instance.Ammo.ChangeValue(-cardAmmo);

                    HighAction action = new HighAction();
                    action.currentWordActionValue = cardAmmo;
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseAmmo, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, action);
                }

                // With CK_Wait, UseCard is passed to the action-tree interpreter as a callback
                // instead of being called here; without it, UseCard runs right after the tree is
                // started. In both cases the UseCard event fires first, and only cards needing a
                // non-hero target read a CharacterView from the drop target.
                if (_card.KeyWords.Contains("CK_Wait"))
                {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard);
                    if (_card.CardTargetType != CardTargetEnum.DoNotNeed && _card.CardTargetType != CardTargetEnum.Hero)
                    {
                        CharacterView targetView = selectTarget.GetComponent<CharacterView>();
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), targetView, _battlecard, UseCard);
                    }
                    else
                    {
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard, UseCard);
                    }
                }
                else
                {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.UseCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard);
                    if (_card.CardTargetType == CardTargetEnum.DoNotNeed || _card.CardTargetType == CardTargetEnum.Hero)
                    {
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), _battlecard);
                    }
                    else
                    {
                        //目标
                        CharacterView targetView = selectTarget.GetComponent<CharacterView>();
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(_card.UseEvent, BattleHelper.GetHeroView(), targetView, _battlecard);
                    }
                    UseCard();
                }

                // After a successful play, every pre-selection and selection is cleared.
                BattleHelper.UnPreSelectAll();
                BattleHelper.UnSelectAll();
                m_animator.SetTrigger("UnSelected");
                if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
                {
                    ViewBase<BattleDeckView>.Instance.ReleasePlayCardTutorial();
                }
            }
            else
            {
                // CannotUseRet keeps the last failing check, so a card that is short of ammo and
                // also of a blocked type reports 4. Codes 1 and 2 show no flag animation. For 4,
                // the hero having condition 2241 selects Overload instead of CannotUse.
                if (CannotUseRet == 3)
                {
                    SingletonComponent<BattleControl>.Instance.FlagSetAnimation("NotEnoughAmmo");
                }
                if (CannotUseRet == 4)
                {
                    if (BattleHelper.GetHeroView().characterInBattleModel.GetCondition(2241) != null)
                    {
                        SingletonComponent<BattleControl>.Instance.FlagSetAnimation("Overload");
                    }
                    else
                    {
                        SingletonComponent<BattleControl>.Instance.FlagSetAnimation("CannotUse");
                    }
                }

                if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
                {
                    ViewBase<BattleDeckView>.Instance.ChangePlayCardTutorial(true);
                }
                ReSetCard();
            }
        }
    }

    /// <summary>
    /// Acts only when a DragCompent is attached: it stops the drag and returns the card home.
    /// </summary>
    public void BreakDrag()
    {
        if (dragCompent != null)
        {
            dragCompent.BreakDrag();
            ReSetCard();
        }
    }

    /// <summary>
    /// Chooses the state passed to BattleDeckView.UseCard. CK_Consume is checked first, so a card
    /// with both keywords is consumed; cards with neither keyword go to DIS.
    /// </summary>
    private void UseCard()
    {
        if (_card.KeyWords.Contains("CK_Consume"))
        {
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.M_CONSUME);
        }
        else if (_card.KeyWords.Contains("CK_Remove"))
        {
            //表现上是进行了移除操作
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.M_Destroy);
        }
        else
        {
            ViewBase<BattleDeckView>.Instance.UseCard(GetBattleCardModel(), this, BattleCardState.DIS);
        }
    }

    /// <summary>
    /// Clears target highlights only in battle, then returns the card to its home parent with zero
    /// local position and rotation and unit scale, which also undoes the 1.1 selection scale.
    /// </summary>
    private void ReSetCard()
    {
        if (Global.Inbattle)
        {
            BattleHelper.UnPreSelectAll();
            BattleHelper.UnSelectAll();
        }
        m_animator.SetTrigger("UnSelected");
        transform.SetParent(setTransform);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
    }

    bool ret1 = false;
    bool ret2 = false;
    /// <summary>
    /// 0的话,就是可以,大于0,都不行(0代表顺利通过,1代表卡牌禁止使用,2代表无法施放卡本身条件,3代表弹药不足,4代表该类型的卡被禁止使用)
    /// </summary>
    private int CannotUseRet = 0;
    /// <summary>
    /// Returns ret1 (target and conditions) and ret2 (ammo). ret1 holds for no-target or hero
    /// cards, or when the drop hit a CharacterView without CannotPreSelectedState; the card's
    /// Determine or a nonzero CannotUseCardByType_&lt;type&gt; flag then clears it. CK_CannotUse
    /// returns at once with code 1.
    /// </summary>
    private bool CheckCardCanUse(GameObject selectGO)
    {
        CannotUseRet = 0;
        ret1 = false;
        ret2 = false;

        CharacterView targetView = null;

        if (_card.KeyWords.Contains("CK_CannotUse"))
        {
            CannotUseRet = 1;
            return false;
        }
        else if (_card.CardTargetType == CardTargetEnum.DoNotNeed ||
            _card.CardTargetType == CardTargetEnum.Hero)
        {
            ret1 = true;
        }
        else
        {
            if (selectGO != null)
            {
                targetView = selectGO.GetComponent<CharacterView>();

                if (targetView != null && !targetView.CannotPreSelectedState)
                {
                    ret1 = true;
                }
            }
        }

        //自身判断是否可以使用
        if (!DetermineInterPreter.InterPreter(_card.Determine, BattleHelper.GetHeroData(), targetView != null ? targetView.characterInBattleModel : null, _battlecard))
        {
            CannotUseRet = 2;
            ret1 = false;
        }

        if (_card.KeyWords.Contains("CK_AmmoRandom"))
        {
            ret2 = true;
        }
        else if (CalCardAmmo() > SingletonComponent<BattleControl>.Instance.Ammo.GetValue())
        {
            CannotUseRet = 3;
            ret2 = false;
        }
        else
        {
            ret2 = true;
        }

        if (Global.FightData.GetValue("CannotUseCardByType_" + _card.CardType) != 0)
        {
            CannotUseRet = 4;
            ret1 = false;
        }

        return ret1 && ret2;
    }

    /// <summary>
    /// Evaluates the CardAmmo expression, subtracts the card's temporary and permanent free ammo
    /// plus the hero's, and clamps to 0..99. Example: a cost of 3 with free amounts 1, 0 and 1
    /// gives 1; a cost of 2 with 4 free gives -2, clamped to 0.
    /// </summary>
    public int CalCardAmmo()
    {
        int ammo = AttributeInterPreter.ConvorStringToInt(_card.CardAmmo, BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), _battlecard);
        return Mathf.Clamp(ammo - (_battlecard.FreeAmmoTem + _battlecard.FreeAmmo + BattleHelper.GetHeroData().FreeAmmo), 0, 99);
    }

    /// <summary>
    /// Pausing or losing focus mid-drag breaks the drag only for the card being dragged, so it
    /// returns home. isInit is checked first, so the deck view instance is not read before it
    /// exists.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && ViewBase<BattleDeckView>.isInit && ViewBase<BattleDeckView>.Instance.CurrentDrag == this)
        {
            BreakDrag();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus && ViewBase<BattleDeckView>.isInit && ViewBase<BattleDeckView>.Instance.CurrentDrag == this)
        {
            BreakDrag();
        }
    }
}
