/*
 * A one-button popup whose button opens the save history view and then closes the popup; closing
 * runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MessageView_AskSyncSave : ViewBase<MessageView_AskSyncSave>
{
	bool AutoClose;
	Button ConfirmButton;
	Transform MessagePanel;

	//用来传参的变量
	public UnityAction CallBack;


	public  void Open(string body, uint time, UnityAction CallBack)
	{
		// Text, callback, button wiring and the optional timed close are set only while isInit is
		// false. A positive time schedules Close after that many seconds.
		if (!isInit)
		{
			MessagePanel = transform.Find("MessagePanel");
			ConfirmButton = transform.Find("Button").GetComponent<Button>();
			Text MsgestText = MessagePanel.Find("Text").GetComponent<Text>();
			MsgestText.text = body;
			this.CallBack = CallBack;
			ConfirmButton.onClick.RemoveAllListeners();
			ConfirmButton.onClick.AddListener(OpenSaveHistoryView);
			ConfirmButton.onClick.AddListener(Close);
			if (time > 0)
			{
				Invoke("Close", (float)time);
			}
		}
        base.Open();
	}
	public override void Open(UnityAction OnInit = null)
	{
		base.Open(OnInit);
	}

	public override void Close()
	{
		// Cancels a pending timed Close so it cannot fire again later.
		CancelInvoke("Close");
		if (CallBack != null)
			CallBack();

		base.Close();
	}

    public void OpenSaveHistoryView()
    {
        ViewBase<SaveHistoryView>.Instance.Open(false);
    }

    
	public override void Doback()
	{
		if(AutoClose)
		Close();
		base.Doback();
	}
}
