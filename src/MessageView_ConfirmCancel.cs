using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

/// <summary>
/// Two-button confirm/cancel dialog whose text, button labels and handlers are set by the
/// six-argument Open. All of that setup runs only while isInit is false; later calls leave the
/// first body, labels and events in place. That Open does not open the view itself, so the caller
/// also has to call the parameterless Open. Each button runs the caller's event first and then
/// Close.
/// </summary>
public class MessageView_ConfirmCancel : ViewBase<MessageView_ConfirmCancel>
{
	bool AutoClose;
	Transform ConfirmOrCancel;

	public void Open(string body, string confirmText, string cancelText, UnityAction ConfirmEvent, UnityAction CancelEvent)
	{
		if (!isInit)
		{
			ConfirmOrCancel = transform.Find("ConfirmOrCancel");

			// Buttons and their TextControl labels are found under the "ConfirmOrCancel" child,
			// not directly under the view.
			Button ConfirmButton = ConfirmOrCancel.Find("Button_Confirm").GetComponent<Button>();
			Button CancelButton = ConfirmOrCancel.Find("Button_Cancel").GetComponent<Button>();

			Text messageText = ConfirmOrCancel.Find("Text").GetComponent<Text>();
			messageText.text = body;

			TextControl ConfirmTextControl = ConfirmOrCancel.Find("Button_Confirm").GetComponent<TextControl>();
			TextControl CancelTextControl = ConfirmOrCancel.Find("Button_Cancel").GetComponent<TextControl>();

			ConfirmTextControl.SetText(confirmText);
			CancelTextControl.SetText(cancelText);

			// Clearing before adding means the buttons hold only this dialog's handlers; a null
			// event just leaves Close as the sole listener.
			ConfirmButton.onClick.RemoveAllListeners();
			CancelButton.onClick.RemoveAllListeners();
			if (ConfirmEvent != null)
			{
				ConfirmButton.onClick.AddListener(ConfirmEvent);
			}
			ConfirmButton.onClick.AddListener(Close);
			if (CancelEvent != null)
			{
				CancelButton.onClick.AddListener(CancelEvent);
			}
			CancelButton.onClick.AddListener(Close);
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
		// Closes only when AutoClose is true, then always runs the base back handling.
		if (AutoClose) Close();
		base.Doback();
	}


}
