using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

/// <summary>
/// Confirm/cancel dialog with an extra close button, each with its own optional callback. Setup
/// runs only while isInit is false and does not open the view, so the caller also calls the
/// parameterless Open. Confirm and close run their event and then Close. The cancel button is wired
/// only to CancelEvent, so the view stays open after it unless that event closes it.
/// </summary>
public class MessageView_ConfirmCancelClose : ViewBase<MessageView_ConfirmCancelClose>
{
	bool AutoClose;
	Transform ConfirmOrCancel;

	public void Open(string body, string confirmText, string cancelText, UnityAction ConfirmEvent, UnityAction CancelEvent, UnityAction CloseEvent)
	{
		if (!isInit)
		{
			ConfirmOrCancel = transform.Find("ConfirmOrCancel");

			Button ConfirmButton = ConfirmOrCancel.Find("Button_Confirm").GetComponent<Button>();
			Button CancelButton = ConfirmOrCancel.Find("Button_Cancel").GetComponent<Button>();
            // Button_Close sits under "ConfirmOrCancel" beside the other two buttons.
            Button CloseButton = ConfirmOrCancel.Find("Button_Close").GetComponent<Button>();

			Text messageText = ConfirmOrCancel.Find("Text").GetComponent<Text>();
			messageText.text = body;

			TextControl ConfirmTextControl = ConfirmOrCancel.Find("Button_Confirm").GetComponent<TextControl>();
			TextControl CancelTextControl = ConfirmOrCancel.Find("Button_Cancel").GetComponent<TextControl>();

			ConfirmTextControl.SetText(confirmText);
			CancelTextControl.SetText(cancelText);

			// Each button is cleared before wiring, so earlier handlers do not carry over.
			ConfirmButton.onClick.RemoveAllListeners();
			if (ConfirmEvent != null)
			{
				ConfirmButton.onClick.AddListener(ConfirmEvent);
			}
			ConfirmButton.onClick.AddListener(Close);
			// No Close listener is added to this button, unlike the confirm and close buttons.
			CancelButton.onClick.RemoveAllListeners();
			if (CancelEvent != null)
			{
				CancelButton.onClick.AddListener(CancelEvent);
			}
			CloseButton.onClick.RemoveAllListeners();
			if (CloseEvent != null)
			{
				CloseButton.onClick.AddListener(CloseEvent);
			}
			// Added after CloseEvent, so the caller's close handler runs before the view closes.
			CloseButton.onClick.AddListener(Close);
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
		if (AutoClose) Close();
		base.Doback();
	}


}
