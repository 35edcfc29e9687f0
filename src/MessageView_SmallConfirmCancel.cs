using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

/// <summary>
/// Small confirm/cancel popup, optionally closable by clicking its root. All setup runs only while
/// isInit is false and does not open the view. Confirm runs only confirmEvent, with no Close, so it
/// stays open unless that event closes it. Cancel runs cancelEvent then Close. autoClose also wires
/// the root Button to Close and makes Doback close.
/// </summary>
public class MessageView_SmallConfirmCancel : ViewBase<MessageView_SmallConfirmCancel>
{
	Text Text_Message;
	Text Text_Confirm;
	Text Text_Cancel;

	Button Button_Confirm;
	Button Button_Cancel;
	Button Button_Close;
	bool AutoClose;


	public void Open(string Message, string confirm, string cancel, UnityAction confirmEvent, UnityAction cancelEvent, bool autoClose)
	{
		if (!isInit)
		{
			AutoClose=autoClose;
			Text_Message = transform.Find("Image/Text").GetComponent<Text>();
			Text_Confirm = transform.Find("Image/Button_Confirm/Text").GetComponent<Text>();
			Text_Cancel = transform.Find("Image/Button_Cancel/Text").GetComponent<Text>();
			Button_Confirm = transform.Find("Image/Button_Confirm").GetComponent<Button>();
			Button_Cancel = transform.Find("Image/Button_Cancel").GetComponent<Button>();
			Button_Close = transform.GetComponent<Button>();

			Text_Message.text = Message;
			Text_Confirm.text = confirm;
			Text_Cancel.text = cancel;

			// Listeners are cleared only when a new event is given; with a null event any earlier
			// confirm handlers stay.
			if (confirmEvent != null)
			{
				Button_Confirm.onClick.RemoveAllListeners();
				Button_Confirm.onClick.AddListener(confirmEvent);
			}
			if (cancelEvent != null)
			{
				Button_Cancel.onClick.RemoveAllListeners();
				Button_Cancel.onClick.AddListener(cancelEvent);
			}
			// Added whether or not cancelEvent was null, so cancel always closes.
			Button_Cancel.onClick.AddListener(Close);

			// Without autoClose the root Button keeps whatever listeners it already had.
			if (autoClose)
			{
				Button_Close.onClick.RemoveAllListeners();
				Button_Close.onClick.AddListener(Close);
			}
		}
	}

	public override void Open(UnityAction OnInit = null)
	{
		base.Open(OnInit);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Doback()
	{
		// AutoClose is stored only on first setup, so later calls do not change back-button
		// behavior.
		if (AutoClose) Close();
		base.Doback();
	}
}
