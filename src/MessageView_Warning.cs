/*
 * Fills a two-button warning dialog with localized title, content and button labels, and binds one
 * caller action to each button. Open does not check isInit, so every call finds the children again
 * and replaces handlers and keys. It neither opens nor closes the view, and neither button gets
 * Close, so the caller's actions decide when it closes.
 */
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

public class MessageView_Warning : ViewBase<MessageView_Warning>
{
	/// <summary>
	/// 显示警告框
	/// </summary>
    public void Open(string warningTitleKey, string warningContentKey, string leftButtonKey, string rightButtonKey, UnityAction leftButttonAction, UnityAction rightButtonAction)
    {
        Text warningTitle = transform.Find("WarningView/WarningTitle").GetComponent<Text>();
        Text warningContent = transform.Find("WarningView/WarningContent").GetComponent<Text>();
        Button leftButton = transform.Find("WarningView/Button_Left").GetComponent<Button>();
        Button rightButton = transform.Find("WarningView/Button_Right").GetComponent<Button>();

		// Title and content are set through LocalizationListener keys on the Text objects, not by
		// writing Text directly.
		warningTitle.GetComponent<LocalizationListener>().Key = warningTitleKey;
		warningContent.GetComponent<LocalizationListener>().Key = warningContentKey;
		// Clearing both buttons first makes each call replace the previous actions instead of
		// adding to them.
		leftButton.onClick.RemoveAllListeners();
		rightButton.onClick.RemoveAllListeners();
		leftButton.onClick.AddListener(leftButttonAction);
		rightButton.onClick.AddListener(rightButtonAction);
		leftButton.transform.Find("Text").GetComponent<LocalizationListener>().Key = leftButtonKey;
		rightButton.transform.Find("Text").GetComponent<LocalizationListener>().Key = rightButtonKey;

    }

}
