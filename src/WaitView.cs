/*
 * Shows a waiting view that closes itself after TimeOut seconds, 20 unless set by Open(float), and
 * shows a timeout message when that happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitView : ViewBase<WaitView>
{
    private float TimeOut = 20;

    public void Open(float TimeOut)
    {
        this.TimeOut = TimeOut;
        Open();
    }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        // Cancels every pending invoke first, so a reopen restarts the timer instead of scheduling
        // a second one.
        CancelInvoke();
        Invoke("TimeOutThenClose",TimeOut);
        base.Open(OnInit);
    }

    public override void Close()
    {
        CancelInvoke("TimeOutThenClose");
        if(OnClose!=null) OnClose.Invoke();
        base.Close();
    }

    /// <summary>
    /// Calls base.Close directly, bypassing this class's Close.
    /// </summary>
    public void TimeOutThenClose()
    {
        MessageView.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_TimeOut"));
        if (OnClose != null) OnClose.Invoke();
        base.Close();
    }
}
