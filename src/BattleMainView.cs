/*
 * Runs the battle screen's HUD. Init looks up the state-bar container, the setting and end-turn
 * buttons, the ammo bar and the arena level flag. It also builds nine ammo slots and shows as many
 * as AdventureData.AmmoMax allows. UpdateAmmoNum fills slots up to the current ammo count and
 * animates one slot for each point gained since the last call, using lastAmmo as the reference.
 * The end-turn button is hidden by Init, shown by StartTurn and hidden again when EndTurn passes
 * the turn to BattleControl.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleMainView : ViewBase<BattleMainView>
{
	public Button SettingButton;

	public Button EndTurnButton;

	public GameObject conditionPrefab;

	private GameObject CharacterStateBarPrefab;

	private Transform statebar;

	private Transform ammobar;

	private GameObject[] ammoSlots;

	private int lastAmmo;

	public override void Refresh()
	{
		Init();
	}

	public void Init()
	{
		CharacterStateBarPrefab = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/CharacterStateBar");
		conditionPrefab = Resources.Load("Prefab/ViewElement/conditionPrefab") as GameObject;
		statebar = base.transform.Find("StateBar");
		SettingButton = base.transform.Find("SettingButton").GetComponent<Button>();
		SettingButton.onClick.AddListener(OpenSetting);
		EndTurnButton = base.transform.Find("EndTurnButton").GetComponent<Button>();
		EndTurnButton.onClick.AddListener(EndTurn);
		ammobar = base.transform.Find("Ammo");
		EndTurnButton.gameObject.SetActive(false);
		// The slot count is fixed at nine, the same bound UpdateAmmoSlotNum clamps to.
		ammoSlots = new GameObject[9];
		for (int i = 0; i < ammoSlots.Length; i++)
		{
			ammoSlots[i] = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, ammobar);
			// Slot i is visible only while i is below AmmoMax; for example, AmmoMax 3 shows slots
			// 0, 1 and 2 and hides the other six.
			ammoSlots[i].SetActive(AdventureData.AmmoMax > i);
		}
		Transform arenaFlag = base.transform.Find("ArenaFlag");
		if (Global.Mode == (int)Mode.Arena)
		{
			Text levelText = arenaFlag.Find("Text").GetComponent<Text>();
			levelText.text = AdventureData.Level.ToString();
		}
		else
		{
			arenaFlag.gameObject.SetActive(false);
		}
		// Starts the gain baseline at the maximum, so the first UpdateAmmoNum below AmmoMax
		// animates nothing.
		lastAmmo = AdventureData.AmmoMax;
	}

	public CharacterStateBar AddOneCharacterStateBar()
	{
		// The bar is spawned far off screen, at 10000 on every axis, under the StateBar container;
		// the caller must position it.
		return UnityEngine.Object.Instantiate(CharacterStateBarPrefab, Vector3.one * 10000f, Quaternion.identity, statebar).GetComponent<CharacterStateBar>();
	}

	public override void Close()
	{
		base.Close();
	}

	private void OpenSetting()
	{
		ViewBase<SetViewInGame>.Instance.Open();
	}

	public void AddAmmo()
	{
	}

	public void UseAmmo(bool ret)
	{
	}

	public void UpdateAmmoNum(int num)
	{
		// A positive difference is the number of points gained and so the number of slots to
		// animate; with lastAmmo 2 and num 4 it is 2.
		int newAmmoCount = num - lastAmmo;
		// Walks from the last slot down, so the animation goes to the highest filled slots; with
		// num 4 and a gain of 2, indices 3 and 2 play.
		for (int slotNumber = ammoSlots.Length; slotNumber > 0; slotNumber--)
		{
			if (slotNumber > num)
			{
				ammoSlots[slotNumber - 1].transform.Find("Image").gameObject.SetActive(false);
				continue;
			}
			ammoSlots[slotNumber - 1].transform.Find("Image").gameObject.SetActive(true);
			if (newAmmoCount > 0)
			{
				ammoSlots[slotNumber - 1].GetComponent<Animation>().Play();
				newAmmoCount--;
			}
		}
		// The next baseline is read from BattleControl's Ammo value rather than taken from num.
		lastAmmo = SingletonComponent<BattleControl>.Instance.Ammo.GetValue();
	}

	public void UpdateAmmoSlotNum(int num)
	{
		// Out-of-range counts are pinned to the slot array; 12 becomes 9 and -1 becomes 0.
		num = Mathf.Clamp(num, 0, 9);
		for (int i = 0; i < num; i++)
		{
			ammoSlots[i].SetActive(true);
		}
		for (int j = num; j < 9; j++)
		{
			ammoSlots[j].SetActive(false);
		}
	}

	public void StartTurn()
	{
		EndTurnButton.gameObject.SetActive(true);
	}

	public void EndTurn()
	{
		// Clicks are ignored while BattleActionInterPreter.isAction is set, so the turn cannot end
		// in the middle of an action.
		if (!BattleActionInterPreter.isAction)
		{
			EndTurnButton.gameObject.SetActive(false);
			SingletonComponent<BattleControl>.Instance.EndPlayerTurn();
			TipView.HideTip();
			// The play-card tutorial is released only when neither the all-finished flag nor the
			// play-card flag has been recorded.
			if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
			{
				ViewBase<BattleDeckView>.Instance.ReleasePlayCardTutorial();
			}
		}
	}
}
