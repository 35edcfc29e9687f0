/*
 * Evaluates one Determine record from the grammar table to a bool, for callers that need a battle
 * condition checked. InterPreter picks a branch by matching determine.name against the string
 * constants and reads its operands from determine.values. Depending on the branch, operands are
 * either converted with AttributeInterPreter.ConvorStringToInt, using the supplied battle context,
 * or parsed with Utils_Mathf.StrToInt. Some branches read shared game state instead of the
 * arguments: the AdventureData relic lists, the BattleDeckView instance, BattleControl,
 * Global.Inbattle and BattleHelper.EnemySetViews. A missing or blank condition counts as passed,
 * while a name that matches no case yields false.
 */
using System.Collections.Generic;

/*************************************************************
* FUNCTION:			这是判定解释器,用于语法表中的判定判读和计算
**************************************************************/

public class DetermineInterPreter
{
    //大于等于小于等于判定 -- 例如:在XXX和XXX之间
    public const string Between = "Between"; 
    /// <summary>
    /// Each constant's text is what determine.name must equal exactly for its case to run. The
    /// match is case-sensitive, and the name is not trimmed before the switch.
    /// </summary>
    public const string GreaterThan = "GreaterThan";
    public const string LessThan = "LessThan";
    public const string EqualsThan = "EqualsThan";
    public const string NotEqualsThan = "NotEqualsThan";
    public const string BattleWithBoss = "BattleWithBoss";
    public const string CharacterDie = "CharacterDie";    //角色死亡
    public const string EnemyPos = "EnemyPos";
    public const string Probability = "Probability";

    // 行动来源判定 ，卡牌来源判定
    public const string DrawDeckFirst = "DrawDeckFirst";
    public const string HaveRelics = "HaveRelics";
    public const string HaveCard = "HaveCard";
    public const string HighactionHaveKeyWord = "HighactionHaveKeyWord";
    public const string CardHaveKeyWord = "CardHaveKeyWord";

    public const string CalHitrate = "CalHitrate";



    static Dictionary<string, int> km;
    //结算特定的判定
    public static bool InterPreter(Determine determine,CharacterInBattleModel sourceCharacter = null, CharacterInBattleModel targetCharacter = null, BattleCardModel card = null, HighAction highAction = null, HighAction triggerAction = null)
    {
        // Starts false, so a name that matches no case returns false.
        bool result = false;
        // A null determine counts as no condition and passes. So does a name that is null, blank
        // after trimming, or the literal text "null".
        if (determine == null)
            return true;
        if (determine.name == null)
        {
            result = true;
        }
        else if (string.IsNullOrEmpty(determine.name.Trim()))
        {
            result = true;

        }
        else if (determine.name=="null")
        {
            result = true;
        }
        else
        {
            // Operands come from determine.values by position. Each branch indexes the entries it
            // needs without checking the length, so a row must supply at least that many values.
            switch (determine.name)
            {
                //在XXX和XXX之间
                case Between:
                    {
                        // Each operand goes through ConvorStringToInt with every context argument,
                        // as in the comparison cases below. The range is inclusive on both ends:
                        // values 5, 1, 5 give 5 >= 1 and 5 <= 5, so true.
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value2 = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value3 = AttributeInterPreter.ConvorStringToInt(determine.values[2], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value >= value2 && value<=value3);
                        break;
                    }
                //XXX等于XXX
                case EqualsThan: 
                    {
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value2 = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value == value2);
                        break;
                    }
                //XXX不等于XXX
                case NotEqualsThan:
                    {
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value2 = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value != value2);
                        break;
                    }
                //XXX大于XXX
                case GreaterThan:
                    {
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value2 = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value > value2);
                        break;
                    }
                //XXX小于XXX
                case LessThan: 
                    {
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int value2 = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value < value2);
                        break;
                    }

                //有XX%的概率
                case Probability: 
                    {
                        // True when the draw from Utils_Mathf.Range(min, max) is greater than
                        // value. With values 30, 0, 100, a draw of 42 passes and a draw of 30
                        // fails.
                        int value = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int min =AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        int max= AttributeInterPreter.ConvorStringToInt(determine.values[2], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                        result = (value < Utils_Mathf.Range(min,max));
                        break;
                    }
                case CalHitrate:
                    {
                        // Unlike the comparison cases, the threshold is parsed directly with
                        // StrToInt, so it takes no attribute from the context.
                        int value = Utils_Mathf.StrToInt(determine.values[0]);
                        result = (value < Utils_Mathf.Range(0, 100));
                        if (card != null)//如果作用到卡牌，那么检测卡牌是否有准心关键词
                        {
                            // When a card is given, the roll result is replaced: the outcome
                            // becomes only whether the card's KeyWords contain CK_CrackShot.
                            result = card.Card.KeyWords.Contains("CK_CrackShot");
                        }
                        // triggerAction is read unconditionally here, so callers of this case must
                        // pass it. Either crack-shot keyword on it forces a pass, whatever the
                        // roll or the card.
                        if (triggerAction.Keywords.Contains("AK_CrackShot")|| triggerAction.Keywords.Contains("CK_CrackShot"))
                        {
                            result = true;
                        }
                        break;
                    }
                //是否有XX遗物
                case HaveRelics:
                    {
                        // values[0] is parsed as a relic ID and looked up in both Relics and
                        // HideRelics. Owning it in either list passes, and a null list counts as
                        // not owning it.
                        bool have = false;
                        if (AdventureData.Relics != null)
                        {
                            have = AdventureData.Relics.Find(x => x.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                            if (!have)
                                have = AdventureData.Relics.Find(x => x.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        }
                        bool havehide = false;
                        if (AdventureData.HideRelics != null)
                        {
                            havehide = AdventureData.HideRelics.Find(x => x.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                            if (!havehide)
                                havehide = AdventureData.HideRelics.Find(x => x.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        }

                        result = have||havehide;
                        break;
                    }
                //是否有XX卡牌
                case HaveCard:
                    {
                        // values[1] selects the collection searched for the card ID in values[0]:
                        // 0 uses GetAllCard, 1 GetAllDeckCard, 2 GetAllHandCard and 3
                        // GetAllDisCard. For example, values "101", "2" search the hand cards for
                        // ID 101. Any other selector leaves the result false.
                        switch (Utils_Mathf.StrToInt(determine.values[1]))
                        {
                            case 0:
                                {
                                    result = ViewBase<BattleDeckView>.Instance.GetAllCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                                    break;
                                }
                            case 1:
                                {
                                    result = ViewBase<BattleDeckView>.Instance.GetAllDeckCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                                    break;
                                }
                            case 2:
                                {
                                    result = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                                    break;
                                }
                            case 3:
                                {
                                    result = ViewBase<BattleDeckView>.Instance.GetAllDisCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }

                        break;
                    }

                case DrawDeckFirst:
                    break;

                //角色死亡判定
                case CharacterDie:
                    break;

                //是否有战斗Boss
                case BattleWithBoss:
                    // Outside battle the BattleControl flag is not read, and the result stays
                    // false.
                    if (Global.Inbattle)
                    {
                        result = SingletonComponent<BattleControl>.Instance.battleWithBoss;
                    }
                    break;


                case EnemyPos:
                    // Finds the enemy view whose characterInBattleModel is targetCharacter and
                    // compares its zero-based position in EnemySetViews with values[0]. So "0"
                    // matches the first enemy slot.
                    int index = BattleHelper.EnemySetViews.IndexOf(BattleHelper.EnemySetViews.Find(x => (x).characterInBattleModel == targetCharacter));
                    result = (index == Utils_Mathf.StrToInt(determine.values[0]));
                    break;

                case HighactionHaveKeyWord:
                    {
                        // A values[0] of 1 checks highAction, and any other number checks
                        // triggerAction. values[1] is the keyword, and the chosen action must be
                        // non-null.
                        if (Utils_Mathf.StrToInt(determine.values[0]) == 1)
                        {
                            result = highAction.Keywords.Contains(determine.values[1]);
                        }
                        else
                        {
                            result = triggerAction.Keywords.Contains(determine.values[1]);
                        }

                        break;
                    }

                case CardHaveKeyWord:
                    {
                        // The keyword is read from values[1], the same position
                        // HighactionHaveKeyWord uses; values[0] is not read here. card must be
                        // non-null.
                        result = card.Card.KeyWords.Contains(determine.values[1]);
                        break;
                    }
            }
        }
        return result;
    }
}
