/*
 * Replaces placeholder tags of the form "<Name:arg:arg>" inside a formula string with integers
 * read from battle, adventure and stored-data state. It then passes the substituted text to
 * StrFormulaCalculateUtils.stringConvor for evaluation. ConvorStringToInt parses the evaluated
 * text as an int, while ConvorStringAttribute returns it as text. AttributeConvor resolves one tag
 * at a time and calls InterPreter for each. InterPreter switches on the tag's first
 * colon-separated field and reads global state such as Global, AdventureData,
 * BattleControl.Instance and BattleDeckView.Instance. Failures are absorbed: a failing tag becomes
 * 0, ConvorStringAttribute falls back to its input, and ConvorStringToInt falls back to 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeInterPreter
{
	/// <summary>
	/// Tag names the interpreter recognises. The switch in InterPreter matches the string values,
	/// not these constant names, so DeckCard_Type is matched as "DeckCardNum" and
	/// DR_Adventure_GetSpeData as "DR_Adventure_GetSpeValue".
	/// </summary>
	public const string HeroID = "HeroID";

	public const string CharacterID = "CharacterID";

	public const string TotalLevel = "TotalLevel";

	public const string Mode = "Mode";

	public const string Stage = "Stage";

	public const string World = "World";

	public const string Ammo = "Ammo";

	public const string RelicsMax = "RelicsMax";

	public const string RelicsCount = "RelicsCount";

	public const string Coins = "Coins";

	public const string HandCard = "HandCard";

	public const string TurnCount = "TurnCount";

	public const string ActionPoint = "ActionPoint";

	public const string DeckCard_Type = "DeckCardNum";

	public const string DeckCard_Range = "DeckCard_Range";

	public const string Group = "Group";

	public const string Check = "Check";

	public const string C_Race = "C_Race";

	public const string C_HealthCur = "C_HealthCur";

	public const string C_HealthMax = "C_HealthMax";

	public const string C_HealthPersent = "C_HealthPersent";

	public const string C_Armor = "C_Armor";

	public const string C_CardNum = "C_CardNum";

	public const string C_TopCardType = "C_TopCardType";

	public const string C_EnemyCount = "C_EnemyCount";

	public const string C_Pos = "C_Pos";

	public const string C_CurrentBuffID = "C_CurrentBuffID";

	public const string C_OneActionDuration = "C_OneActionDuration";

	public const string E_Pos = "E_Pos";

	public const string E_Intentions = "E_Intentions";

	public const string A_DeckID = "A_DeckID";

	public const string A_ActionID = "A_ActionID";

	public const string A_ActionWorkValue = "A_ActionWorkValue";

	public const string A_ActionDuration = "A_ActionDuration";

	public const string A_TriggerActionDeckID = "A_TriggerActionDeckID";

	public const string A_TriggerActionID = "A_TriggerActionID";

	public const string A_TriggerActionWorkValue = "A_TriggerActionWorkValue";

	public const string A_TriggerActionDuration = "A_TriggerActionDuration";

	public const string Card_ID = "Card_ID";

	public const string Card_CardType = "Card_CardType";

	public const string Card_DeckID = "Card_DeckID";

	public const string Card_DeckIDToCardID = "Card_DeckIDToCardID";

	public const string D_RandomNum = "D_RandomNum";

	public const string DR_HighActionValue = "DR_HighActionValue";

	public const string DR_Fight_GetSpeData = "DR_Fight_GetSpeData";

	public const string DR_Adventure_GetSpeData = "DR_Adventure_GetSpeValue";

	public const string DR_Fight_GetValueThenRemove = "DR_Fight_GetValueThenRemove";

	public const string DR_Fight_GetValue = "DR_Fight_GetValue";

	public const string DR_Adventure_GetValueThenRemove = "DR_Adventure_GetValueThenRemove";

	public const string DR_Adventure_GetValue = "DR_Adventure_GetValue";

	public const string DR_UnLock_GetValue = "DR_UnLock_GetValue";

	public const string DR_Single_GetValue = "DR_Single_GetValue";

	public const string HuntItemID = "HuntItemID";

	/// <summary>
	/// Runs the full substitution and evaluation through ConvorStringAttribute and then parses the
	/// text. Any exception, including evaluated text that is not an integer, is logged with the
	/// card ID and produces 0.
	/// </summary>
	public static int ConvorStringToInt(string str, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card = null, HighAction highAction = null, HighAction triggerAction = null)
	{
		try
		{
			return int.Parse(AttributeInterPreter.ConvorStringAttribute(str, sourceCharacter, targetCharacter, card, highAction, triggerAction));
		}
		catch (Exception ex)
		{
			// Logging reports a card ID of 0 when no card is given.
			UnityEngine.Debug.LogError(string.Format("值转换有问题：{0}--{1}--{2}", str, ex, (card == null) ? 0 : card.Card.ID));
			// A failed formula returns 0, the same as a formula that really evaluates to 0, so
			// callers cannot tell the two apart.
			return 0;
		}
	}

	/// <summary>
	/// Unlike ConvorStringToInt, both characters are optional here, so formulas that use only
	/// global tags can be resolved without a battle character.
	/// </summary>
	public static string ConvorStringAttribute(string str, CharacterInBattleModel sourceCharacter = null, CharacterInBattleModel targetCharacter = null, BattleCardModel card = null, HighAction highAction = null, HighAction triggerAction = null)
	{
		try
		{
			return StrFormulaCalculateUtils.stringConvor(AttributeInterPreter.AttributeConvor(str, sourceCharacter, targetCharacter, card, highAction, triggerAction));
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogError(string.Format("值转换有问题：{0}--{1}--{2}", str, ex, (card == null) ? 0 : card.Card.ID));
			// The unchanged input, tags included, goes back to the caller. When this is reached
			// through ConvorStringToInt, parsing that text fails and gives 0, unless the raw text
			// is itself an integer.
			return str;
		}
	}

	private static string AttributeConvor(string str, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card, HighAction highAction, HighAction triggerAction)
	{
		// Placeholders are resolved innermost first: the first '>' is paired with the nearest '<'
		// before it, so "<Check:1:<Coins>:50>" resolves <Coins> before Check. A '>' with no '<'
		// before it leaves tagStart at -1 and the text from the start is treated as a tag.
		while (str.IndexOf('>') > -1)
		{
			int tagEnd = str.IndexOf('>');
			int tagStart = str.LastIndexOf('<', tagEnd);
			string tagText = str.Substring(tagStart + 1, tagEnd - tagStart - 1);
			// values[0] is the tag name and the rest are its arguments. In most tags values[1]
			// doubles as the character selector used by InterPreter.
			string[] values = tagText.Split(new char[] { ':' });
			// The replacement is always a plain decimal integer with no '>', so every pass removes
			// at least one tag and the loop ends.
			string newValue = AttributeInterPreter.InterPreter(values, sourceCharacter, targetCharacter, card, highAction, triggerAction).ToString();
			// Takes the tag text again, now including both brackets, so the whole "<...>" is what
			// gets replaced.
			tagText = str.Substring(tagStart, tagEnd - tagStart + 1);
			// Replace swaps every identical copy of the tag at once. With Coins at 30,
			// "<Coins>+<Coins>" becomes "30+30" in one pass. Identical copies of a
			// "<D_RandomNum:...>" tag therefore all get the same single draw.
			str = str.Replace(tagText, newValue);
		}
		return str;
	}

	/// <summary>
	/// Picks the character and then reads one value for the tag name. Unmet conditions leave the
	/// result at 0, and any exception thrown in the switch is also turned into 0.
	/// </summary>
	private static int InterPreter(string[] values, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card, HighAction highAction, HighAction triggerAction)
	{
		CharacterInBattleModel character = sourceCharacter;
		if (values.Length > 1)
		{
			// A values[1] of "0" selects the source character, and any other value selects the
			// target. For example, "<C_HealthCur:1>" reads the target's current health. Tags that
			// use values[1] for something else still change which character is picked, but they
			// never read it.
			character = ((values[1] == "0") ? sourceCharacter : targetCharacter);
		}
		int result = 0;
		try
		{
			string id = values[0];
			switch (id)
			{
				case "HeroID":
					result = Global.CurrentSelectSkin.HeroID;
					break;
				case "CharacterID":
					result = character.Character.ID;
					break;
				case "TotalLevel":
					// Outside adventure mode, TotalLevel, Stage and ActionPoint stay 0.
					if (Global.InAdventure && Global.Mode == (int)global::Mode.Adventure)
					{
						result = AdventureData.TotalLevel;
					}
					break;
				case "Mode":
					result = Global.Mode;
					break;
				case "Stage":
					if (Global.InAdventure && Global.Mode == (int)global::Mode.Adventure)
					{
						// StageIndex counts from zero, so the first stage reads as 1.
						result = Mode1Control.StageIndex + 1;
					}
					break;
				case "World":
					if (Global.InAdventure)
					{
						result = Global.World;
					}
					break;
				case "Ammo":
					// Ammo falls back in order: the live battle value, then the adventure maximum,
					// then the selected skin's starting ammo.
					if (Global.Inbattle)
					{
						result = BattleControl.Instance.Ammo.GetValue();
					}
					else if (Global.InAdventure)
					{
						result = AdventureData.AmmoMax;
					}
					else
					{
						result = Global.CurrentSelectSkin.StartAmmo;
					}
					break;
				case "RelicsMax":
					result = AdventureData.RelicsMax;
					break;
				case "RelicsCount":
					result = AdventureData.Relics.Count;
					break;
				case "Coins":
					result = AdventureData.Coins.GetValue();
					break;
				case "HandCard":
					if (BattleDeckView.isInit)
					{
						result = BattleDeckView.Instance.GetAllHandCard().Count;
					}
					break;
				case "TurnCount":
					if (Global.Inbattle)
					{
						result = BattleControl.Instance.TurnCount;
					}
					break;
				case "ActionPoint":
					if (Global.InAdventure && Global.Mode == (int)global::Mode.Adventure)
					{
						result = Mode1Control.ActionPoint;
					}
					break;
				case "C_Race":
					if (character != null)
					{
						// The race string must name a Race member exactly. Otherwise Enum.Parse
						// throws and the catch gives 0.
						Race race = (Race)Enum.Parse(typeof(Race), character.Character.Race);
						result = (int)race;
					}
					break;
				case "C_HealthCur":
					if (character != null)
					{
						result = character.health.GetValue();
					}
					break;
				case "C_HealthMax":
					if (character != null)
					{
						result = character.health.GetMaxValue();
					}
					break;
				case "C_HealthPersent":
					if (character != null)
					{
						// Integer division truncates the percentage: 37 of 80 health gives 3700 /
						// 80 = 46. A maximum of 0 throws, and the catch turns that into 0.
						result = character.health.GetValue() * 100 / character.health.GetMaxValue();
					}
					break;
				case "C_Armor":
					if (character != null)
					{
						result = character.armor.GetValue();
					}
					break;
				case "Card_ID":
					if (card != null)
					{
						result = card.Card.ID;
					}
					break;
				case "Card_CardType":
					if (card != null)
					{
						result = (int)card.Card.CardType;
					}
					break;
				case "C_TopCardType":
					if (Global.Inbattle && BattleDeckView.Instance.GetAllDeckCard().Count > 0)
					{
						// Element 0 of the deck list is taken as the top card.
						result = (int)BattleDeckView.Instance.GetAllDeckCard()[0].Card.CardType;
					}
					break;
				case "Card_DeckID":
					if (card != null)
					{
						result = card.DeckID;
					}
					break;
				case "Card_DeckIDToCardID":
					if (Global.Inbattle)
					{
						// Here values[1] is a deck ID to look up, not a character selector. When
						// no deck card has that ID, the result is 0.
						BattleCardModel battleCardModel = BattleDeckView.Instance.GetAllDeckCard().Find((BattleCardModel x) => x.DeckID == int.Parse(values[1]));
						result = ((battleCardModel == null) ? 0 : battleCardModel.Card.ID);
					}
					break;
				case "C_Pos":
					if (character != null)
					{
						// The result is the character's slot in EnemySetViews counted from 1. If
						// the character is in no slot, it stays 0.
						for (int i = 0; i < BattleHelper.EnemySetViews.Count; i++)
						{
							if (BattleHelper.EnemySetViews[i] != null && BattleHelper.EnemySetViews[i].characterInBattleModel == character)
							{
								result = i + 1;
							}
						}
					}
					break;
				case "C_CardNum":
					{
						// The form is "<C_CardNum:pile:type[:filter]>". In battle, pile 0 means
						// every card not consumed or destroyed, 1 the deck, 2 the hand and 3 the
						// discard list. Outside battle, only pile 0 (the adventure card list) is
						// available.
						List<BattleCardModel> pileCards = null;
						if (Global.Inbattle)
						{
							switch (Utils_Mathf.StrToInt(values[1]))
							{
								case 0:
									pileCards = BattleDeckView.Instance.GetAllCard().FindAll((BattleCardModel x) => x.CardState != BattleCardState.M_CONSUME && x.CardState != BattleCardState.M_Destroy);
									break;
								case 1:
									pileCards = BattleDeckView.Instance.GetAllDeckCard();
									break;
								case 2:
									pileCards = BattleDeckView.Instance.GetAllHandCard();
									break;
								case 3:
									pileCards = BattleDeckView.Instance.GetAllDisCard();
									break;
							}
						}
						else
						{
							switch (Utils_Mathf.StrToInt(values[1]))
							{
								case 0:
									pileCards = AdventureData.Cards;
									break;
							}
						}
						// values[2] is the card-type filter. An unmatched pile code leaves pileCards
						// null here.
						pileCards = BattleDeckView.GetCardInListByType(pileCards, Utils_Mathf.StrToInt(values[2]));
						if (values.Length > 3)
						{
							// The optional filter keeps only some cards. Filter 1 keeps cards
							// whose ID is above 10000, 2 keeps cards passing
							// Utils_Card.CheckCardHasUpgrad, 3 keeps cards without the
							// CK_CannotRemove keyword, and 0 or any other value keeps the whole
							// list.
							switch (Utils_Mathf.StrToInt(values[3]))
							{
								case 0:
									break;
								case 1:
									pileCards = pileCards.FindAll((BattleCardModel x) => x.Card.ID > 10000);
									break;
								case 2:
									pileCards = pileCards.FindAll((BattleCardModel x) => Utils_Card.CheckCardHasUpgrad(x.Card));
									break;
								case 3:
									pileCards = pileCards.FindAll((BattleCardModel x) => !x.Card.KeyWords.Contains("CK_CannotRemove"));
									break;
							}
						}
						result = pileCards.Count;
						break;
					}
				case "C_EnemyCount":
					if (Global.Inbattle)
					{
						result = BattleHelper.EnemyViews.Count;
					}
					break;
				case "C_OneActionDuration":
					if (character != null)
					{
						// The buff ID comes from values[2], while values[1] still picks the
						// character. The result is 0 when the character has no condition with that
						// ID.
						HighAction buff = character.list_CharacterCondition.Find((HighAction x) => x.ID == int.Parse(values[2]));
						if (buff != null)
						{
							result = buff.BuffDuration;
						}
					}
					break;
				case "C_CurrentBuffID":
					if (character != null)
					{
						// Reports the ID of the first condition matching
						// CharacterInBattleModel.CheckTopBuff, or 0 if none matches.
						HighAction topBuff = character.list_CharacterCondition.Find(CharacterInBattleModel.CheckTopBuff);
						if (topBuff != null)
						{
							result = topBuff.ID;
						}
					}
					break;
				case "A_DeckID":
					if (highAction != null && !string.IsNullOrEmpty(highAction.SourceCard))
					{
						// The second '_'-separated field of SourceCard is parsed as the deck ID,
						// so "101_7" gives 7.
						result = int.Parse(highAction.SourceCard.Split(new char[] { '_' })[1]);
					}
					break;
				case "A_ActionID":
					// These three read highAction without a null check. When no action is passed,
					// the access throws and the catch returns 0.
					result = highAction.ID;
					break;
				case "A_ActionDuration":
					result = highAction.BuffDuration;
					break;
				case "A_ActionWorkValue":
					result = highAction.currentWordActionValue;
					break;
				case "A_TriggerActionDuration":
					if (triggerAction != null)
					{
						result = triggerAction.BuffDuration;
					}
					break;
				case "A_TriggerActionID":
					if (triggerAction != null)
					{
						result = triggerAction.ID;
					}
					break;
				case "A_TriggerActionWorkValue":
					if (triggerAction != null)
					{
						result = triggerAction.currentWordActionValue;
					}
					break;
				case "A_TriggerActionDeckID":
					if (triggerAction != null && !string.IsNullOrEmpty(triggerAction.SourceCard))
					{
						result = int.Parse(triggerAction.SourceCard.Split(new char[] { '_' })[1]);
					}
					break;
				case "D_RandomNum":
					{
						int min = int.Parse(values[1]);
						int max = int.Parse(values[2]);
						// values[1] and values[2] are parsed as the bounds passed to
						// Utils_Mathf.Range.
						result = Utils_Mathf.Range(min, max);
						break;
					}
				case "DR_HighActionValue":
					// values[1] is appended straight after the deck ID with no separator. Card 101
					// in deck slot 7 with values[1] "x" reads key "101_7x".
					result = Global.FightData.GetValue(card.Card.ID + "_" + card.DeckID + values[1]);
					break;
				case "DR_Fight_GetValueThenRemove":
					// The remaining DR_ tags look up values[1] directly as the key in the named
					// data store.
					result = Global.FightData.GetValueThenRemove(values[1]);
					break;
				case "DR_Fight_GetValue":
					result = Global.FightData.GetValue(values[1]);
					break;
				case "DR_Adventure_GetValueThenRemove":
					result = Global.AdventureData.GetValueThenRemove(values[1]);
					break;
				case "DR_Adventure_GetValue":
					result = Global.AdventureData.GetValue(values[1]);
					break;
				case "DR_UnLock_GetValue":
					result = Global.UnlockDatas.GetValue(values[1]);
					break;
				case "DR_Single_GetValue":
					result = Global.SingleDatas.GetValue(values[1]);
					break;
				case "DR_Fight_GetSpeData":
					{
						// When the action has a source card that card string is the key prefix,
						// and the lookup key becomes prefix + "_" + values[1].
						string keyPrefix = string.Empty;
						if (highAction == null || string.IsNullOrEmpty(highAction.SourceCard))
						{
							// Without a source card, the prefix is built from the passed card, so
							// card 101 in deck slot 7 with values[1] "x" reads "101_7_x". If card
							// is null as well, the access throws and the tag gives 0.
							keyPrefix = card.Card.ID + "_" + card.DeckID;
						}
						else
						{
							keyPrefix = highAction.SourceCard;
						}
						result = Global.FightData.GetValue(keyPrefix + "_" + values[1]);
						break;
					}
				case "DR_Adventure_GetSpeValue":
					{
						string key = string.Empty;
						if (highAction == null || string.IsNullOrEmpty(highAction.SourceCard))
						{
							key = card.Card.ID + "_" + card.DeckID;
						}
						else
						{
							key = highAction.SourceCard;
						}
						result = Global.AdventureData.GetValue(key + "_" + values[1]);
						break;
					}
				// These names, and HuntItemID below, are recognised only so they resolve to 0
				// without the unknown-tag log.
				case "DeckCardNum":
				case "DeckCard_Range":
					break;
				case "E_Pos":
					if (Global.Inbattle && character != null)
					{
						// This is the same slot lookup as C_Pos, but it only runs during battle.
						for (int j = 0; j < BattleHelper.EnemySetViews.Count; j++)
						{
							if (BattleHelper.EnemySetViews[j] != null && BattleHelper.EnemySetViews[j].characterInBattleModel == character)
							{
								result = j + 1;
							}
						}
					}
					break;
				case "E_Intentions":
					// Intentions are read only for characters whose view carries an EnemyControl
					// component, which excludes heroes.
					if (Global.Inbattle && character != null && BattleHelper.GetCharacterViewByModel(character).GetComponent<EnemyControl>() != null)
					{
						result = BattleHelper.GetCharacterViewByModel(character).EnemyIntentions;
					}
					break;
				case "HuntItemID":
					break;
				case "Group":
					// Group is 1 for any battle character whose race is not "hero", and 0
					// otherwise.
					if (Global.Inbattle && character != null && character.Character.Race != "hero")
					{
						result = 1;
					}
					break;
				case "Check":
					// The form is "<Check:op:a:b>", and it yields 0 when the comparison holds and
					// 1 when it fails. Operator 1 tests a<=b, 2 tests a>=b, 3 tests a!=b and 4
					// tests a==b. For example, "<Check:1:3:5>" gives 0 because 3<=5. Any other
					// operator leaves 0.
					switch (int.Parse(values[1]))
					{
						case 1:
							result = ((int.Parse(values[2]) <= int.Parse(values[3])) ? 0 : 1);
							break;
						case 2:
							result = ((int.Parse(values[2]) >= int.Parse(values[3])) ? 0 : 1);
							break;
						case 3:
							result = ((int.Parse(values[2]) != int.Parse(values[3])) ? 0 : 1);
							break;
						case 4:
							result = ((int.Parse(values[2]) == int.Parse(values[3])) ? 0 : 1);
							break;
					}
					break;
				default:
					// Unknown tag names are logged and resolve to 0, so the surrounding formula
					// still evaluates.
					UnityEngine.Debug.Log("动态值参数错误:" + values[0]);
					result = 0;
					break;
			}
		}
		catch
		{
			// Swallows any error from the switch, such as missing arguments, unparsable numbers or
			// absent globals, without logging it.
			result = 0;
		}
		return result;
	}
}
