/*
 * Shows a detail tip for the UI element this component sits on whenever that element is clicked.
 * One of the Init overloads first stores the text keys, layout values, flow context and card or
 * relics. The click handler then calls ShowTipDetail, which picks a branch by the stored type,
 * fills in localized text and layout, and hands the result to the TipView or FreeSizeTipView
 * singleton. Positions are measured from the element's own point on the canvas, so the window
 * follows wherever the element sits. Several branches overwrite the stored title, size and
 * position fields, so a later click starts from those values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TipViewHelper : MonoBehaviour, IPointerClickHandler
{

    /// <summary>
    /// Localization key that the type 4 branch looks up and passes to the tip. The card-and-relics
    /// Init sets it to the relics label key when relics are passed.
    /// </summary>
    private string rightTitle;
    private string title1;
    private string title2;
    private string body1;
    private Vector2 size;
    /// <summary>
    /// For type 3 this is an offset added to the element's canvas point, not an absolute position.
    /// Types 4 and 7, and the type 1 and 2 flows that have their own layout, overwrite it with a
    /// computed position.
    /// </summary>
    private Vector2 wndPos;
    private Vector2 arrowPos;
    public UnityAction OnClick;
    public GameFlow gameFlow = GameFlow.Reward;

    public CharacterInBattleModel CharacterInBattleModel = null;

    bool NeedShowTip = false;


    /// <summary>
    /// Selects the branch in ShowTipDetail: 1 card, 2 relics, 3 titled text, 4 text with an extra
    /// title, 5 and 6 free-size text anchored left-top or left-bottom, 7 body text only. Any other
    /// value shows nothing.
    /// </summary>
    int type;
    /// <summary>
    /// Init the specified title1, body1, size, pos and arrowPos.
    /// </summary>
    /// <param name="title1">Title1.</param>
    /// <param name="body1">Body1.</param>
    /// <param name="size">Size.</param>
    /// <param name="pos">Position.</param>
    /// <param name="arrowPos">Arrow position.</param>
    /// <param name="type">Type.</param>
    public void Init(string rightTitle,string title1, string body1, Vector2 size, Vector2 pos, Vector2 arrowPos, int type = 3)
    {
        // Type defaults to 3, whose branch treats pos as an offset from the element; rightTitle is
        // read only by type 4.
        this.rightTitle = rightTitle;
        this.title1 = title1;
        this.body1 = body1;
        this.size = size;
        this.wndPos = pos;
        this.arrowPos = arrowPos;
        this.type = type;
    }
    public void Init(string title1, string body1, Vector2 size, Vector2 pos, Vector2 arrowPos, int type = 3)
    {
        // Leaves rightTitle as it was, so a type 4 tip shows whatever key an earlier call stored.
        this.title1 = title1;
        this.body1 = body1;
        this.size = size;
        this.wndPos = pos;
        this.arrowPos = arrowPos;
        this.type = type;
    }
    public void InitNoTitle(string body1,int type = 7)
    {
        // Only the body key and type change, because type 7 computes its own size, position and
        // arrow.
        this.body1 = body1;
       
        this.type = type;
    }

    Card card;
    Relics relics;
    /// <summary>
    /// Init the specified gameFlow, type, card and relics.
    /// </summary>
    /// <param name="gameFlow">Game flow.</param>
    /// <param name="type">Type.</param>
    /// <param name="card">Card.</param>
    /// <param name="relics">Relics.</param>
    public void Init(GameFlow gameFlow, int type, Card card, Relics relics = null)
    {
        // Type 1 reads card and type 2 reads relics in ShowTipDetail, so the matching one must be
        // non-null for that type or the branch throws.
        this.gameFlow = gameFlow;
        this.type = type;
        this.card = card;
        this.relics = relics;
        if (relics != null)
        {
            rightTitle = "UI_Text_Relics";
        }
    }

    /// <summary>
    /// Shows the tip detail.
    /// </summary>
    public void ShowTipDetail()
    {
        // These locals hold text and layout for this one call; tipStyle stays 0 unless a branch
        // sets it.
        string tipBody = null;
        string body2 = null;
        int tipStyle = 0;
        Vector2 tipPos = Vector2.zero;
        // The element's point on the canvas; the arrow origin and most window positions below are
        // derived from it.
        Vector2 triggerPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform);
        switch (type)
        {
            case 1:
                int ammo = -1;
                int cost_value = -1;
                int[] buffids = null;
                // IDs above 10000 get the green, asterisked title, the same form the UpdateCard
                // flow uses for the upgraded card.
                if (card.ID > 10000)
                {
                    title1 = string.Format("<Size=50><color=#0f0>{0}*</color></size>", LocalizationManager.GetParam(card.CardName));
                    tipBody = LocalizationManager.GetParam(card.CardDescription);
                }
                else
                {
                    title1 = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(card.CardName));
                    tipBody = LocalizationManager.GetParam(card.CardDescription);
                }
                body2 = null;
                ammo = AttributeInterPreter.ConvorStringToInt(card.CardAmmo, BattleHelper.GetHeroData(),BattleHelper.GetHeroData());
                switch (gameFlow)
                {
                    case GameFlow.SelectHero:
                    case GameFlow.CardBrowser:
                    case GameFlow.RemoveCard:    
                        size = new Vector2(820, 280);
                        // The fixed widths sum to 1340, so on a 1920-wide screen with Fringe.x of
                        // 0 the window sits at x = 960 - 1340 = -380. The cast truncates the width
                        // before halving. Only y follows the element, 25 above its point.
                        float posx = (int)Global.ScreenRealSize.x / 2 - (Global.Fringe.x + 500 + 380 + 30 + 410 + 20);
                        float posy = triggerPos.y + 25;
                        wndPos = new Vector2(posx, posy);
                        arrowPos = new Vector2(0, 0);
                        break;
                    // SelectModel, and any flow without a case, keeps the stored size, wndPos and
                    // arrowPos.
                    case GameFlow.SelectModel:
                        break;
                    case GameFlow.Battle:
                        size = new Vector2(820, 280);
                        // GetWndPos puts the window 330 above the element; the arrow goes to y =
                        // -280 / 2 - 30 = -170, half the height plus a 30 gap.
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.DisCard:
                        // DisCard keeps the stored arrowPos.
                        size = new Vector2(820, 280);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        break;
                    case GameFlow.Reward:
                        // Reward and Shop use style 1 with a wider, shorter window, so the arrow
                        // ends up at -200 / 2 - 30 = -130.
                        tipStyle = 1;
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.Shop:
                        tipStyle = 1;
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.UpdateCard:
                        // The upgrade is looked up by UpgradeCardID and must exist. Its title,
                        // text, buff ids and cost fill the second set of tip fields, so both the
                        // current card and its upgrade are shown. The y position is fixed at 190.
                        Card card2 = CardDictionary.GetParam(card.UpgradeCardID);
                        title2 = string.Format("<Size=50><color=#0f0>{0}*</color></size>", LocalizationManager.GetParam(card2.CardName));
                        body2 = LocalizationManager.GetParam(card2.CardDescription);
                        buffids = card2.BuffHighActionIDs;
                        size = new Vector2(820, 280);
                        wndPos = new Vector2((int)Global.ScreenRealSize.x / 2 - (Global.Fringe.x + 500 + 380 + 30 + 410 + 20), 190);
                        arrowPos = new Vector2(0, 0);
                        cost_value = AttributeInterPreter.ConvorStringToInt(card2.CardAmmo, BattleHelper.GetHeroData(), BattleHelper.GetHeroData());
                        break;
                }
                // Outside UpdateCard, body2, buffids and cost_value stay null or -1, while the
                // title2 field keeps any value an earlier call left in it.
                ViewBase<TipView>.Instance.ShowTip(triggerPos, tipStyle, wndPos, arrowPos, title1, tipBody, ammo, card.BuffHighActionIDs, title2, body2, cost_value, buffids, true);
                break;
            case 2:
                // Relics tips default to style 1; only the Battle flow switches to style 0.
                tipStyle = 1;
                title1 = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(relics.name));
                tipBody = LocalizationManager.GetParam(relics.Description);
                switch (gameFlow)
                {
                    case GameFlow.Battle:
                        size = new Vector2(820, 280);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        tipStyle = 0;
                        break;
                    case GameFlow.Reward:
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.Shop:
                        size = new Vector2(1080, 200);
                        wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                        arrowPos = new Vector2(0, -size.y / 2 - 30);
                        break;
                    case GameFlow.Top:
                        // Top opens the window 200 below the element and puts the arrow at +130 on
                        // y, the mirror of the other flows.
                        size = new Vector2(800, 200);
                        wndPos = GetWndPos(size, new Vector2(100, 100), new Vector2(0, -200));
                        arrowPos = new Vector2(0, size.y / 2 + 30);
                        break;
                }
                // The price text is the relic's Sell value joined directly to the localized coins
                // word.
                ViewBase<TipView>.Instance.ShowTip(triggerPos, tipStyle, wndPos, arrowPos, relics.Sell + LocalizationManager.GetParam("UI_Text_Coins"), title1, tipBody, title2, body2, true);
                break;
            case 3:
                // The stored wndPos is an offset: an element at (100, -50) with wndPos (0, 300)
                // gives a window at (100, 250).
                tipPos = GetWndPos(size, new Vector2(100, 100), wndPos);
                string tipTitle = string.Format("<Size=50><color=#F7EFD8FF>{0}</color></size>", LocalizationManager.GetParam(title1));
                tipBody = LocalizationManager.GetParam(body1);
                tipStyle = 1;
                ViewBase<TipView>.Instance.ShowTip(triggerPos, tipStyle, tipPos, arrowPos, tipTitle, tipBody, title2, body2, true);
                break;

            case 4:
                // The window opens 200 below the element. The arrow keeps whatever arrowPos Init
                // stored.
                wndPos = GetWndPos(size, new Vector2(100, 100), new Vector2(0, -200));
                title1 = string.Format(LocalizationManager.GetParam(title1));
                tipBody = LocalizationManager.GetParam(body1);
               
                ViewBase<TipView>.Instance.ShowTip(triggerPos, tipStyle, wndPos, arrowPos, LocalizationManager.GetParam(rightTitle), title1, tipBody, title2, body2, true);
                break;
            case 5:
                tipBody = LocalizationManager.GetParam(body1);
                // Text containing '[' is run through AttributeInterPreter. It uses the battle
                // model's values while in battle with a model set, and the single-argument
                // overload otherwise.
                if (Global.Inbattle && CharacterInBattleModel != null)
                {
                    if (tipBody.Contains("["))
                    {
                        tipBody = AttributeInterPreter.ConvorStringAttribute(tipBody, CharacterInBattleModel,CharacterInBattleModel);
                    }
                }
                else
                {
                    if (tipBody.Contains("["))
                    {
                        tipBody = AttributeInterPreter.ConvorStringAttribute(tipBody);
                    }
                }
                // The free-size tip is anchored at the element's canvas point with a (-40, 70)
                // offset. Case 6 differs only by anchoring left-bottom.
                ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.LeftTop,
                    0,
                    Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform),
                    new Vector2(-40, 70), tipBody, TextAnchor.MiddleLeft, false, true);
                break;
            case 6:
                tipBody = LocalizationManager.GetParam(body1);
                if (Global.Inbattle && CharacterInBattleModel != null)
                {
                    if (tipBody.Contains("["))
                    {
                        tipBody = AttributeInterPreter.ConvorStringAttribute(tipBody, CharacterInBattleModel, CharacterInBattleModel);
                    }
                }
                else
                {
                    if (tipBody.Contains("["))
                    {
                        tipBody = AttributeInterPreter.ConvorStringAttribute(tipBody);
                    }
                }
                ViewBase<FreeSizeTipView>.Instance.ShowTip(AnchorDir.LeftBottom,
                    0,
                    Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform),
                    new Vector2(-40, 70), tipBody, TextAnchor.MiddleLeft, false, true);
                break;
            case 7:
                size = new Vector2(820, 280);
                wndPos = GetWndPos(size, new Vector2(240, 330), new Vector2(0, 330));
                // The arrow sits at half the height, -140, without the 30 gap the other branches
                // add.
                arrowPos = new Vector2(0, -size.y / 2);
                ViewBase<TipView>.Instance.ShowTip(triggerPos, 1, wndPos, arrowPos, LocalizationManager.GetParam(body1), true);
                break;
        }
    }
    /// <summary>
    /// Gets the window position.
    /// </summary>
    /// <returns>The window position.</returns>
    /// <param name="WndSize">Window size.</param>
    /// <param name="TriggerSize">Trigger size.</param>
    /// <param name="offset">Offset.</param>
    public Vector2 GetWndPos(Vector2 WndSize, Vector2 TriggerSize, Vector2 offset)
    {
        // The result is the element's canvas point plus offset; a point of (200, 100) with offset
        // (0, 330) gives (200, 430).
        Vector2 triggerPosition = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), this.transform);
        Vector2 wndPos = new Vector2();
        wndPos = triggerPosition + offset;
        return wndPos;
    }

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        // Each click rebuilds the tip from the current fields, so an Init call must have run
        // first.
        ShowTipDetail();
    }

    #endregion
}
