/*
 * Shows a one-button message with optional auto-close. Open fills the text, stores CallBack and,
 * when time is above zero, schedules Close after that many seconds with Invoke. Every way of
 * closing goes through Close, which cancels any pending timer and then runs CallBack, so the
 * callback fires once per close whether the button or the timer triggers it.
 */
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

public class MessageView_Confirm : ViewBase<MessageView_Confirm>
{
	bool AutoClose;
	Button ConfirmButton;
	Transform MessagePanel;
	public UnityAction CallBack;

	public void Open(string body, uint time, UnityAction CallBack)
	{
        if (!isInit)
        {
            MessagePanel = transform.Find("MessagePanel");
            ConfirmButton = transform.Find("Button").GetComponent<Button>();
            ConfirmButton.onClick.RemoveAllListeners();
            ConfirmButton.onClick.AddListener(Close);
        }
        Text messageText = MessagePanel.Find("Text").GetComponent<Text>();
        messageText.text = body;
        this.CallBack = CallBack;
        // Drops a timer left from an earlier Open, so reopening restarts the countdown instead of
        // closing early.
        CancelInvoke("Close");
        if (time > 0)
        {
            Invoke("Close", time);
        }
		Open();
	}

	public override void Open(UnityAction OnInit = null)
	{
		base.Open(OnInit);
	}

	public override void Close()
	{
		CancelInvoke("Close");
		if (CallBack != null) CallBack();
		base.Close();
	}

	public override void Doback()
	{
		if (AutoClose) Close();
		base.Doback();
	}


}
