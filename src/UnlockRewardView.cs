/*
 * Shows a reward screen with gold, extra gold and repute gains, plus one closed package for each
 * unlocked card or relic in the given level configs. Each package holds a selectable card or relic
 * view with a tip, and has a button that plays its opening animation. LevelConfigsCount counts the
 * unopened packages: the submit button stays hidden until ClickOneReward brings the count to zero.
 * Closing sets "Tutorial_Reward" to 1, hides any tip, runs the caller's close event and then
 * closes the base view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockRewardView :ViewBase<UnlockRewardView>
{
    private Transform HorizontalLayoutGroup;
    public LocalizationListener buttonText;
    private Button submitButton;
    private UnityEngine.Events.UnityAction CloseEvent;
    private SelectGroup selectGroup;

    /// <summary>
    /// Number of packages still unopened. Open sets it from levelConfigs.Count, and each package
    /// click lowers it by one.
    /// </summary>
    private int LevelConfigsCount;

    public void Open(int Gold,int ExtraGold,int repute,List<LevelConfig> levelConfigs,UnityEngine.Events.UnityAction OnInit=null, UnityEngine.Events.UnityAction CloseEvent = null)
    {
        this.CloseEvent = CloseEvent;
        // This is set before the first-time block, so the count resets on every open, not just the
        // first.
        LevelConfigsCount = levelConfigs.Count;
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images","Market_bk");
        // Button, layout, selection group and reward amounts are set up only on the first open.
        // The close listener is therefore attached once and is not stacked on later opens.
        if (!isInit)
        {
            
            submitButton = transform.Find("Button").GetComponent<Button>();
            submitButton.onClick.AddListener(Close);
            buttonText = transform.Find("Button/Text").GetComponent<LocalizationListener>(); ;
            HorizontalLayoutGroup = this.transform.Find("Horizontal");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            selectGroup.InitComponent(1, 1, TipView.OnUnselectElement);
            // An extra-gold amount of zero hides that entry instead of showing "+0".
            if (ExtraGold == 0)
            {
                transform.Find("Horizontal/ExtraGold").gameObject.SetActive(false);
            }
            else
            {
                // For example, an ExtraGold of 25 is shown as "+25".
                transform.Find("Horizontal/ExtraGold/Num").GetComponent<Text>().text = "+" + ExtraGold.ToString();
            }
            transform.Find("Horizontal/Gold/Num").GetComponent<Text>().text = "+" + Gold.ToString();
            transform.Find("Horizontal/Repute/Num").GetComponent<Text>().text = "+" + repute.ToString();
        }
        HeroStateView.StaticRefresh();
        base.Open(OnInit);
        // When there are rewards, the submit button is hidden until every package has been opened.
        // When there are none, the button keeps whatever visibility it already had.
        if (LevelConfigsCount > 0)
        {
            submitButton.gameObject.SetActive(false);
            for (int i = 0; i < levelConfigs.Count; i++)
            {
                // Type 1 is treated as a card. Any other type is treated as a relic, and its
                // UnlockItemID is looked up in the relic dictionary instead.
                if (levelConfigs[i].Type == 1)
                {
                    //Card
                    AddCardToReward(CardDictionary.GetParam(levelConfigs[i].UnlockItemID));
                }
                else
                {
                    //relics
                    AddRelicsToReward(RelicsDictionary.GetParam(levelConfigs[i].UnlockItemID));
                }
            }
        }
        else
        {
        }
        // An unlock value of exactly 1 for "Shop_3001" shows the Double markers on the gold and
        // repute entries.
        if (Global.UnlockDatas.GetValue("Shop_3001")==1)
        {
            transform.Find("Horizontal/Gold/Double").gameObject.SetActive(true);
            transform.Find("Horizontal/Repute/Double").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates a package under the horizontal layout and places a deck-state card view in its
    /// Shuffle/Image slot. The card is registered with the shared selection group and given a
    /// reward-flow tip. The package's Card_Type button plays the "on" trigger and counts one reward
    /// as opened.
    /// </summary>
    public void AddCardToReward(Card card)
    {
        GameObject Package = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/Unlock_Reward", Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        BattleCardModel battleCardModel = new BattleCardModel(card, BattleCardState.DECK);
        CardView cardGB = PrefabManager.Instance.GetCardPrefab(battleCardModel, Vector3.zero, Vector3.one, Package.transform.Find("Shuffle/Image"));
        SelectComponent selectComponent = cardGB.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);
        selectComponent.OnSelected = cardGB.OnSelected;
        // OnSelected is first assigned and then extended, so a selection runs both the card view's
        // handler and the component's own ChangeState.
        selectComponent.OnSelected += selectComponent.ChangeState;
        cardGB.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Card, card, null);
        // The package art is chosen by world number; for example, Global.World 2 loads
        // "World_Package_02".
        Package.transform.Find("Shuffle/Card_Type/Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element_big", "World_Package_0"+Global.World);
        // The listener stays attached after the first click, and each click on it calls
        // ClickOneReward once more.
        Package.transform.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.AddListener(()=>
        {
            Package.GetComponent<Animator>().SetTrigger("on");
            ClickOneReward();
        });
    }

    /// <summary>
    /// Follows the same package flow as AddCardToReward, but builds a relic item with an added
    /// RelicsView and a relic tip instead of a card.
    /// </summary>
    public void AddRelicsToReward(Relics relics)
    {
        GameObject Package = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/Unlock_Reward", Vector3.zero, Vector3.one, HorizontalLayoutGroup.transform);
        GameObject gameObject = PrefabManager.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, Package.transform.Find("Shuffle/Image"));
        RelicsView relicsView= gameObject.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);
        SelectComponent selectComponent = gameObject.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);
        selectComponent.OnSelected = relicsView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        // Enabling raycastTarget lets the relic image receive the pointer events used for
        // selection and tips.
        gameObject.GetComponent<Image>().raycastTarget = true;
        gameObject.GetComponent<TipViewHelper>().Init(GameFlow.Reward, (int)TipObjType.Relics, null, relics);
        Package.transform.Find("Shuffle/Card_Type/Image").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element_big", "World_Package_0" + Global.World);
        Package.transform.Find("Shuffle/Card_Type").GetComponent<Button>().onClick.AddListener(() =>
        {
            Package.GetComponent<Animator>().SetTrigger("on");
            ClickOneReward();
        });
    }

    /// <summary>
    /// For example, with 3 packages the count goes 3, 2, 1, 0, and the third click shows the submit
    /// button. Further clicks keep it shown because the test is &lt;= 0.
    /// </summary>
    public void ClickOneReward()
    {
        LevelConfigsCount--;
        if (LevelConfigsCount <= 0)
        {
            submitButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The flag is written before CloseEvent runs, so the close event already sees
    /// "Tutorial_Reward" as 1.
    /// </summary>
    public override void Close()
    {
        Global.SingleDatas.SetData("Tutorial_Reward", 1);
        TipView.HideTip();
        if (CloseEvent != null)
        {
            CloseEvent.Invoke();
        }
        base.Close();
    }

    /// <summary>
    /// Back input shows the quit-game message before the base back handling runs.
    /// </summary>
    public override void Doback()
    {
        MessageView.Msg_QuitGame();
        base.Doback();
    }
}
