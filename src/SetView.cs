/*
 * Runs the main settings panel. It binds the music and sound toggles and sliders to AudioManager,
 * cycles the UI language, and routes the other buttons to rating, purchase restore, the glossary,
 * tutorial replay or quitting. Open finds every child control by path and wires the listeners only
 * while isInit is false, so later opens only reload the background sprite. When GameManager
 * enables cloud saving, the about button becomes a save history button and a cloud button appears;
 * its switch, downloads and look go through Utils_CloudSave, and RefreshCloudButton redraws it
 * after each change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SetView : ViewBase<SetView>
{
	public Toggle BgmMuteToggle;        
	public Toggle SoundsMuteToggle;
	public Slider BgmVolumeSlider;
	public Slider SoundsVolumeSlider;

	private Button Button_Back;
	private Button Button_Quit;
	private Button Button_Rate;
	private Button Button_AboutUs;

	private Button Button_Restore;
	private Button Button_Glossary;
	private Button Button_Language;
	private Button Button_PreLanguage;
	private Button Button_NextLanguage;

	private Button Button_Cloud;
	private Image Image_Cloud;
	private LocalizationListener Text_Cloud;

	private Text VersionText;

	/*================================ Event Function ====================================*/
	public override void Open(UnityAction OnInit = null)
	{
		if (!isInit)
		{
			// If a child is renamed or moved, Find returns null and the chained GetComponent call
			// throws, so these paths must match the prefab hierarchy.
			this.BgmMuteToggle = this.transform.Find("BodyPanel/Panel/Panel_Music/Toggle").GetComponent<Toggle>();
			this.SoundsMuteToggle = this.transform.Find("BodyPanel/Panel/Panel_Sound/Toggle").GetComponent<Toggle>();
			this.BgmVolumeSlider = this.transform.Find("BodyPanel/Panel/Panel_Music/Slider").GetComponent<Slider>();
			this.SoundsVolumeSlider = this.transform.Find("BodyPanel/Panel/Panel_Sound/Slider").GetComponent<Slider>();
			this.VersionText = this.transform.Find("BodyPanel/Version").GetComponent<Text>();

			// The controls take the stored audio state before any listener is added, so this
			// initial sync does not call the handlers and write the same values back to
			// AudioManager.
			this.BgmMuteToggle.isOn = AudioManager.Instance.BgmMuteState;
			this.SoundsMuteToggle.isOn = AudioManager.Instance.SoundsMuteState;
			this.BgmVolumeSlider.value = AudioManager.Instance.BgmVolume;
			this.SoundsVolumeSlider.value = AudioManager.Instance.SoundVolume;

			this.BgmMuteToggle.onValueChanged.AddListener(Event_BgmMute);
			this.SoundsMuteToggle.onValueChanged.AddListener(Event_SoundsMute);
			this.BgmVolumeSlider.onValueChanged.AddListener(Event_BgmVolume);
			this.SoundsVolumeSlider.onValueChanged.AddListener(Event_SoundsVolume);

			this.Button_Back = this.transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
			this.Button_Language = this.transform.Find("BodyPanel/Panel/Button_Language").GetComponent<Button>();
			this.Button_Quit = this.transform.Find("BodyPanel/Panel/Button_Quit").GetComponent<Button>();
			this.Button_Rate = this.transform.Find("BodyPanel/Panel/Button_Rate").GetComponent<Button>();
			this.Button_AboutUs = this.transform.Find("BodyPanel/Panel/Button_AboutUs").GetComponent<Button>();
			this.Button_Restore = this.transform.Find("BodyPanel/Panel/Button_Restore").GetComponent<Button>();
			this.Button_Glossary = this.transform.Find("BodyPanel/Panel/Button_Glossary").GetComponent<Button>();
			this.Button_Rate.onClick.AddListener(Rate);
			this.Button_Back.onClick.AddListener(Close);
			this.Button_Language.onClick.AddListener(Event_NextLanguage);

			// With cloud saving on, the about button is relabelled through its
			// LocalizationListener key and opens the save history instead of the external page.
			if (GameManager.Instance.UseCloudSave)
			{
				this.Button_AboutUs.transform.Find("Text").GetComponent<LocalizationListener>().Key = "UI_Text_SaveHistory";
				this.Button_AboutUs.onClick.AddListener(SaveHistory);
			}
			else
			{
				this.Button_AboutUs.transform.Find("Text").GetComponent<LocalizationListener>().Key = "UI_Text_AboutUs";
				this.Button_AboutUs.onClick.AddListener(AboutUs);

			}
			this.Button_Restore.onClick.AddListener(Restore);

			// The arrow buttons sit under the language button; the language button itself and the
			// right arrow both step forward.
			this.Button_PreLanguage = this.transform.Find("BodyPanel/Panel/Button_Language/PreLanguage").GetComponent<Button>();
			this.Button_NextLanguage = this.transform.Find("BodyPanel/Panel/Button_Language/NextLanguage").GetComponent<Button>();
			this.Button_PreLanguage.onClick.AddListener(Event_PreLanguage);
			this.Button_NextLanguage.onClick.AddListener(Event_NextLanguage);
			this.Button_Glossary.onClick.AddListener(Event_Glossary);

			if (GameManager.Instance.UseCloudSave)
			{
				// Image_Cloud and Text_Cloud are assigned only in this branch, so
				// RefreshCloudButton works only after an Open with cloud saving on; without it,
				// the cloud object is hidden below and these fields stay unassigned.
				this.Button_Cloud = this.transform.Find("BodyPanel/CloudSave").GetComponent<Button>();
				this.Text_Cloud = this.transform.Find("BodyPanel/CloudSave/Text").GetComponent<LocalizationListener>();
				this.Image_Cloud = this.Button_Cloud.GetComponent<Image>();

				// A download starts on the first Open only if the switch is already on and
				// SyncState is SyncOff.
				if(Utils_CloudSave.Instance.CloudSwitch && Utils_CloudSave.Instance.SyncState == Utils_CloudSave.SyncOff)
				{
					Utils_CloudSave.Instance.DownloadCloudSave();
				}

				this.Button_Cloud.onClick.AddListener(Event_CloudSave);
				RefreshCloudButton();
			}
			else
			{
				this.transform.Find("BodyPanel/CloudSave").gameObject.SetActive(false);
			}

			// Outside an adventure the quit button is relabelled and replays the tutorial; inside
			// one it goes to Event_Quit. The choice is made once, at the first Open, so it does
			// not follow later changes to Global.InAdventure.
			if (!Global.InAdventure)
			{
				this.Button_Quit.onClick.AddListener(ReplayTutorial);
				this.Button_Quit.transform.Find("Text").GetComponent<LocalizationListener>().Key = "UI_Text_RePlayTutorial";
			}
			else
			{
				this.Button_Quit.onClick.AddListener(Event_Quit);
			}

			VersionText.text = "V " + Global.version;
		}

		// The background sprite is loaded from the asset bundle on every Open, outside the
		// one-time setup.
		this.transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
		base.Open();
	}

	/// <summary>
	/// Reached only from the quit button outside an adventure; it logs a ButtonClick analytics
	/// event before starting the tutorial.
	/// </summary>
	private void ReplayTutorial()
	{
		Singleton<AnalysisManager>.Instance.Event("ButtonClick", "ReplayTutorial");
		GameManager.Instance.StartTutorial();
	}

	/*================================ Custom Function ====================================*/
	void Event_BgmMute(bool state)
	{
		AudioManager.Instance.BgmMuteState = state;
	}
	void Event_SoundsMute(bool state)
	{
		AudioManager.Instance.SoundsMuteState = state;
	}
	/// <summary>
	/// Setting isOn to false fires Event_BgmMute(false) when the toggle was on, so dragging either
	/// volume slider also unmutes that channel before the new volume is stored.
	/// </summary>
	void Event_BgmVolume(float valume)
	{
		BgmMuteToggle.isOn = false;
		AudioManager.Instance.BgmVolume = valume;
	}

	void Event_SoundsVolume(float valume)
	{
		SoundsMuteToggle.isOn = false;
		AudioManager.Instance.SoundVolume = valume;
	}

	/// <summary>
	/// Steps the language ID up by one and wraps to EN at CN or above, so the IDs from EN to CN
	/// form a ring; at CN the next press selects EN.
	/// </summary>
	void Event_NextLanguage()
	{
		if (LocalizationManager.lastLanguageID >= (int)LanguageType.CN)
		{
			LocalizationManager.Instance.SetLanguage((int)LanguageType.EN);
		}
		else
		{
			LocalizationManager.Instance.SetLanguage(LocalizationManager.lastLanguageID + 1);
		}
	}

	/// <summary>
	/// Steps down by one and wraps only from exactly EN to CN; at EN plus one, a press selects EN.
	/// </summary>
	void Event_PreLanguage()
	{
		if (LocalizationManager.lastLanguageID == (int)LanguageType.EN)
		{
			LocalizationManager.Instance.SetLanguage((int)LanguageType.CN);
		}
		else
		{
			LocalizationManager.Instance.SetLanguage(LocalizationManager.lastLanguageID - 1);

		}
	}

	void Event_Glossary()
	{
		ViewBase<GlossaryView>.Instance.Open();
	}

	void Rate()
	{
		SDKHelper.Instance.Rate();
	}

	void Restore()
	{
		SDKHelper.Instance.Restore();
	}

	/// <summary>
	/// Only a work state of SyncOn opens the history list. Any other state turns the cloud switch on,
	/// starts a download unless SyncState is SyncOn, and refreshes the button.
	/// </summary>
	void SaveHistory()
	{
		int workState = Utils_CloudSave.Instance.CheckCloudWorkState();
		if (workState == Utils_CloudSave.SyncOn)
		{
			//打开云端存档查询界面
			ViewBase<SaveHistoryView>.Instance.Open(true);
		}
		else
		{
			//开关打开
			Utils_CloudSave.Instance.CloudSwitch = true;
			if(Utils_CloudSave.Instance.CloudSwitch && Utils_CloudSave.Instance.SyncState != Utils_CloudSave.SyncOn)
			{
				Utils_CloudSave.Instance.DownloadCloudSave();
			}
			RefreshCloudButton();
		}
	}

	void AboutUs()
	{
		Utils_NetWork.JunpToURL("https://www.studio.example/");
    }

	/// <summary>
	/// Gives up the running game when in an adventure, whether or not a battle is active, then
	/// closes the panel in every case.
	/// </summary>
	void Event_Quit()
	{
		if (Global.InAdventure)
		{
			if (Global.Inbattle)
			{
				GameManager.Instance.GiveUpGame();
			}
			else
			{
				GameManager.Instance.GiveUpGame();
			}
		}
		Close();
	}

	/// <summary>
	/// Flips the cloud switch. Turning it on starts a download unless SyncState is already SyncOn.
	/// </summary>
	void Event_CloudSave()
	{
		Utils_CloudSave.Instance.CloudSwitch = !Utils_CloudSave.Instance.CloudSwitch;
		if (Utils_CloudSave.Instance.CloudSwitch && Utils_CloudSave.Instance.SyncState != Utils_CloudSave.SyncOn)
		{
			Utils_CloudSave.Instance.DownloadCloudSave();
		}
		RefreshCloudButton();
	}

	/// <summary>
	/// Picks one of three looks from the switch and SyncState: switch off shows Cloud_Offline with
	/// the off text, switch on with SyncOn shows Cloud_ON, and switch on without SyncOn shows
	/// Cloud_OFF with the offline text.
	/// </summary>
	public void RefreshCloudButton()
	{
		int state = Utils_CloudSave.Instance.SyncState;
		bool swich = Utils_CloudSave.Instance.CloudSwitch;
		if (swich)
		{
			Image_Cloud.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Cloud_ON");
			Text_Cloud.Key = "UI_Text_DesCloudOn";
			// A switch that is on but whose SyncState is not SyncOn overwrites the "on" sprite and
			// text with the offline look. So the order of these assignments matters.
			if (state != Utils_CloudSave.SyncOn)
			{
				Image_Cloud.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Cloud_OFF");
				Text_Cloud.Key = "UI_Text_DesCloud_Offline";
			}
		}
		else
		{
			Image_Cloud.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty, "Cloud_Offline");
			Text_Cloud.Key = "UI_Text_DesCloud_Off";
		}
	}

	/// <summary>
	/// The back button, Event_Quit and Doback all end here, so the OnClose callback runs on each of
	/// those exits before base.Close.
	/// </summary>
	public override void Close()
	{
		if (this.OnClose != null)
		{
			OnClose();
		}
		base.Close();
	}

	/// <summary>
	/// Closes through the override first so the callback runs, then lets the base class do its own
	/// back handling.
	/// </summary>
	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
