/*
 * Lets the player pick between a local save and a cloud save. Open(local, Cloud) fills in gold,
 * repute and playtime for both saves by looking up named entries in SingAttributes, and keeps the
 * cloud save in CurrentCloud. The Local button calls Utils_CloudSave.UseLocal and the Cloud button
 * calls UseCloud, and both then close the view. The history button opens SaveHistoryView.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChooseSaveFile : ViewBase<ChooseSaveFile>
{
	private Text LocalGold;

	private Text CloudGold;

	private Text LocalRepute;

	private Text CloudRepute;

	private Text LocalTime;

	private Text CloudTime;

	private Button Button_Local;

	private Button Button_Cloud;

	private Button Button_SaveHistory;

	private Save CurrentCloud;

	public void Open(Save local, Save Cloud)
	{
		if (!ViewBase<ChooseSaveFile>.isInit)
		{
			LocalGold = base.transform.Find("Text_LocalGold").GetComponent<Text>();
			CloudGold = base.transform.Find("Text_CloudGold").GetComponent<Text>();
			LocalRepute = base.transform.Find("Text_LocalRepute").GetComponent<Text>();
			CloudRepute = base.transform.Find("Text_CloudRepute").GetComponent<Text>();
			LocalTime = base.transform.Find("Text_LocalTime").GetComponent<Text>();
			CloudTime = base.transform.Find("Text_CloudTime").GetComponent<Text>();
			Button_Cloud = base.transform.Find("Button_Cloud").GetComponent<Button>();
			Button_Local = base.transform.Find("Button_Local").GetComponent<Button>();
			Button_SaveHistory = base.transform.Find("Button_SaveHistory").GetComponent<Button>();
		}
		CurrentCloud = Cloud;
		// Listeners are set up only on the first open; texts and the cloud save used by
		// UseCloud are refreshed on every open.
		try
		{
			// All four gold and repute lookups share one try block, so if one lookup throws, the
			// texts after it keep whatever they showed before and no error is surfaced.
			LocalGold.text = local.SingAttributes.Find((stringIntKV x) => x.name == "Gold").value.ToString();
			LocalRepute.text = local.SingAttributes.Find((stringIntKV x) => x.name == "Repute").value.ToString();
			CloudGold.text = Cloud.SingAttributes.Find((stringIntKV x) => x.name == "Gold").value.ToString();
			CloudRepute.text = Cloud.SingAttributes.Find((stringIntKV x) => x.name == "Repute").value.ToString();
		}
		catch
		{
		}
		try
		{
			// Playtime is stored in seconds and formatted by SecondToHours. Each side has its own
			// try, so a failure on one side shows 00:00:00 there without blanking the other.
			LocalTime.text = Utils_Time.SecondToHours(local.SingAttributes.Find((stringIntKV x) => x.name == "Playtime").value).ToString();
		}
		catch
		{
			LocalTime.text = "00:00:00";
		}
		try
		{
			CloudTime.text = Utils_Time.SecondToHours(Cloud.SingAttributes.Find((stringIntKV x) => x.name == "Playtime").value).ToString();
		}
		catch
		{
			CloudTime.text = "00:00:00";
		}
		if (!ViewBase<ChooseSaveFile>.isInit)
		{
			Button_Local.onClick.AddListener(SingletonComponent<Utils_CloudSave>.Instance.UseLocal);
			Button_Cloud.onClick.AddListener(delegate
			{
				// The lambda reads CurrentCloud when clicked, so a later Open with a different
				// cloud save is used without rewiring the button.
				SingletonComponent<Utils_CloudSave>.Instance.UseCloud(CurrentCloud);
			});
			Button_SaveHistory.onClick.AddListener(delegate
			{
				ViewBase<SaveHistoryView>.Instance.Open(false);
			});
			// Close is added after the choice handlers, so it runs after UseLocal or UseCloud.
			Button_Local.onClick.AddListener(Close);
			Button_Cloud.onClick.AddListener(Close);
		}
		base.Open();
	}

	public override void Open(UnityAction OnInit = null)
	{
		base.Open(OnInit);
	}

	public override void Refresh()
	{
		base.Refresh();
	}
}
