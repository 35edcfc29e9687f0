using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using LitJson;

/// <summary>
/// Confirm dialog whose second button closes it, with both texts set as localization keys rather
/// than literal strings. Setup runs only while isInit is false and does not open the view itself.
/// The confirm button runs ConfirmEvent then Close; Button_Close runs CancelEvent then Close. No
/// cancel label is taken, so the close button keeps its own text.
/// </summary>
public class MessageView_ConfirmClose : ViewBase<MessageView_ConfirmClose>
{
    bool AutoClose;
    Transform ConfirmOrCancel;

    public void Open(string body, string confirmText, UnityAction ConfirmEvent, UnityAction CancelEvent)
    {
        if (!isInit)
        {
            // Unlike the other confirm dialogs, the buttons are found directly under the view, not
            // under a "ConfirmOrCancel" child.
            Button ConfirmButton = transform.Find("Button_Confirm").GetComponent<Button>();
            Button CancelButton = transform.Find("Button_Close").GetComponent<Button>();

            LocalizationListener messageLocalization = transform.Find("MessagePanel/Text").GetComponent<LocalizationListener>();
            LocalizationListener cofirmTextLocalization = ConfirmButton.transform.Find("Text").GetComponent<LocalizationListener>();

            // Assigning Key hands the lookup to LocalizationListener, so body and confirmText must
            // be localization keys.
            messageLocalization.Key = body;
            cofirmTextLocalization.Key = confirmText;

            // Clearing first makes each button hold only the handlers added below.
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
