/*
 * Acts as a mask whose return button goes back to the upgrade-or-remove screen. Open moves the
 * mask to BattleDeckView's sibling index and rewires the button. ReturnInside reactivates
 * UpgradeOrRemoveCardsView and the battle end-turn button, then closes the mask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheckOutsideMaskView : ViewBase<CheckOutsideMaskView>
{
	public override void Open(UnityAction OnInit = null)
	{
		Button returnInsideButton = base.transform.Find("ReturnInsideButton").GetComponent<Button>();
		// Listeners are cleared before adding, so reopening leaves exactly one ReturnInside
		// handler.
		returnInsideButton.onClick.RemoveAllListeners();
		returnInsideButton.onClick.AddListener(ReturnInside);
		base.transform.SetSiblingIndex(ViewBase<BattleDeckView>.Instance.transform.GetSiblingIndex());
		base.Open(OnInit);
	}

	private void ReturnInside()
	{
		ViewBase<UpgradeOrRemoveCardsView>.Instance.gameObject.SetActive(true);
		ViewBase<BattleMainView>.Instance.transform.Find("EndTurnButton").gameObject.SetActive(true);
		Close();
	}
}
