/*
 * Shows the choice screen after a boss, with a Leave option and a Continue option. Open sets the
 * background and wires both buttons. It also registers each option image as a SelectComponent in
 * the view's SelectGroup, whose selection callbacks show that option's button and enlarge its
 * image. Leave sends an analytics event and ends the adventure through AdventureControl, which is
 * handed Close to call afterwards. Continue sends an event, moves Mode1Control to the next stage
 * and closes right away.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BossOverView : ViewBase<BossOverView>
{
	private GameObject LeaveImage;

	private GameObject ContinueImage;

	private Button LeaveButton;

	private Button ContinueButton;

	private SelectGroup SelectGroup;

	public override void Open(UnityAction CallBack = null)
	{
		// The SelectGroup is created once and kept; later opens reinitialise the same component.
		if (SelectGroup == null)
		{
			SelectGroup = base.gameObject.AddComponent<SelectGroup>();
		}
		SelectGroup.InitComponent(1, 1);
		base.transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "ending");
		LeaveImage = base.transform.Find("BodyPanel/Leave/Image").gameObject;
		ContinueImage = base.transform.Find("BodyPanel/Continue/Image").gameObject;
		LeaveButton = base.transform.Find("BodyPanel/Leave/Button").GetComponent<Button>();
		ContinueButton = base.transform.Find("BodyPanel/Continue/Button").GetComponent<Button>();
		// Listeners are removed before being added on every Open, so opening this view
		// again does not stack extra handlers.
		LeaveButton.onClick.RemoveListener(Event_Leave);
		LeaveButton.onClick.AddListener(Event_Leave);
		ContinueButton.onClick.RemoveListener(Event_Continue);
		ContinueButton.onClick.AddListener(Event_Continue);
		SelectComponent selectComponent = LeaveImage.AddComponent<SelectComponent>();
		SelectGroup.AddElement(selectComponent);
		// Selecting the Leave image shows the Leave button, and deselecting it hides the button
		// again, so a button is clickable only for the highlighted option.
		selectComponent.OnSelected = new UnityAction<bool>(SetLevelButtonState);
		SelectComponent selectComponent2 = ContinueImage.AddComponent<SelectComponent>();
		SelectGroup.AddElement(selectComponent2);
		selectComponent2.OnSelected = new UnityAction<bool>(SetContuineButtonState);
		// Refreshes the hero state panel before the base open shows this view.
		HeroStateView.StaticRefresh();
		base.Open(CallBack);
	}

	public override void Close()
	{
		base.Close();
	}

	private void Event_Leave()
	{
		SDKHelper.Instance.Event("StageSuccessReturn", Mode1Control.StageID.ToString());
		// Close is passed as the completion callback, so this view closes only when EndGame
		// invokes it.
		SingletonComponent<AdventureControl>.Instance.EndGame(1, Close);
	}

	private void Event_Continue()
	{
		SDKHelper.Instance.Event("StageSuccessContinue", Mode1Control.StageID.ToString());
		SingletonComponent<Mode1Control>.Instance.NextStage();
		// Unlike Leave, Continue closes immediately after asking for the next stage.
		Close();
	}

	private void SetLevelButtonState(bool state)
	{
		LeaveButton.gameObject.SetActive(state);
		if (state)
		{
			// The selected option grows to 110% scale, and a deselected one returns to scale 1.
			LeaveImage.transform.localScale = Vector3.one * 1.1f;
		}
		else
		{
			LeaveImage.transform.transform.localScale = Vector3.one;
		}
	}

	private void SetContuineButtonState(bool state)
	{
		ContinueButton.gameObject.SetActive(state);
		if (state)
		{
			ContinueImage.transform.localScale = Vector3.one * 1.1f;
		}
		else
		{
			ContinueImage.transform.localScale = Vector3.one;
		}
	}

	public override void Doback()
	{
		// The back action shows the quit prompt before running the base back handling.
		MessageView.Msg_QuitPlay();
		base.Doback();
	}
}
