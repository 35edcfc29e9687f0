/*
 * Runs the in-game settings panel, with the same audio, language, rating, glossary and about
 * controls as the main settings panel but no cloud save or tutorial option. Open stores the close
 * callback on every call and wires the controls only while isInit is false. Quitting fails the
 * current battle or gives up the adventure before closing. Close hands control back through the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SetViewInGame : ViewBase<SetViewInGame>
{
	public Toggle BgmMuteToggle;        
	public Toggle SoundsMuteToggle;
	public Slider BgmVolumeSlider;
	public Slider SoundsVolumeSlider;

	private Button Button_Back;
	private Button Button_Quit;
	private Button Button_Rate;
	private Button Button_AboutUs;

    private Button Button_Glossary;

    private Button Button_Language;
	private Button Button_PreLanguage;
	private Button Button_NextLanguage;

    private UnityAction OnClose;

	private Text VersionText;

	/*================================ Event Function ====================================*/
	public override void Open(UnityAction OnClose = null)
	{
		// The callback is stored before the setup check, so each Open replaces it, and an Open
		// without an argument clears it to null.
		this.OnClose = OnClose;
		if (!isInit)
		{
            this.Button_Glossary = this.transform.Find("BodyPanel/Panel/Button_Glossary").GetComponent<Button>();
            this.BgmMuteToggle = this.transform.Find("BodyPanel/Panel/Panel_Music/Toggle").GetComponent<Toggle>();
			this.SoundsMuteToggle = this.transform.Find("BodyPanel/Panel/Panel_Sound/Toggle").GetComponent<Toggle>();
			this.BgmVolumeSlider = this.transform.Find("BodyPanel/Panel/Panel_Music/Slider").GetComponent<Slider>();
			this.SoundsVolumeSlider = this.transform.Find("BodyPanel/Panel/Panel_Sound/Slider").GetComponent<Slider>();
			this.VersionText = this.transform.Find("BodyPanel/Version").GetComponent<Text>();

			// The controls are synced before any listener exists, so this sync writes nothing back
			// to AudioManager.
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
			this.Button_Rate.onClick.AddListener(Rate);
			this.Button_Back.onClick.AddListener(Close);
            this.Button_Language.onClick.AddListener(Event_NextLanguage);
			this.Button_AboutUs.onClick.AddListener(AboutUs);
			// Here the quit button always goes to Event_Quit, and its label does not depend on
			// adventure state.
			this.Button_Quit.onClick.AddListener(Event_Quit);

            this.Button_Glossary.onClick.AddListener(Event_Glossary);

            this.Button_PreLanguage = this.transform.Find("BodyPanel/Panel/Button_Language/PreLanguage").GetComponent<Button>();
			this.Button_NextLanguage = this.transform.Find("BodyPanel/Panel/Button_Language/NextLanguage").GetComponent<Button>();
			this.Button_PreLanguage.onClick.AddListener(Event_PreLanguage);
			this.Button_NextLanguage.onClick.AddListener(Event_NextLanguage);

			VersionText.text = "V " + Global.version;
		}

		this.transform.Find("BackgroundImage").GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
		base.Open();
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
	/// Setting isOn to false fires the mute handler with false when the channel was muted, so any
	/// slider move also unmutes; the sound slider behaves the same way.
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
	/// The language IDs from EN to CN form a ring: at CN or above this wraps to EN, and
	/// Event_PreLanguage wraps from exactly EN to CN.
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

	void Rate()
	{
		SDKHelper.Instance.Rate();
	}

	void Restore()
	{
		SDKHelper.Instance.Restore();
	}

	void AboutUs()
	{
        Utils_NetWork.JunpToURL("https://www.studio.example/");
    }

	/// <summary>
	/// In a battle, the battle is reported as failed. Otherwise an adventure is given up only while
	/// UnlockRewardView is not initialized. Outside both cases nothing is ended, yet the panel
	/// closes every time.
	/// </summary>
	void Event_Quit()
	{
		if (Global.Inbattle)
		{
			BattleControl.Instance.OnFailed();
		}
		//兼容解锁操作 ***UnlockRewardView 层级大于 当前GameManagerInGame 实例化 不是init
		else if (Global.InAdventure && !ViewBase<UnlockRewardView>.isInit)
		{
			GameManager.Instance.GiveUpGame(); ;
		}

		Close();
	}

	void Event_Glossary()
	{
		ViewBase<GlossaryView>.Instance.Open();
	}

	/// <summary>
	/// The stored callback runs on each close, before base.Close, and stays set for later closes
	/// until the next Open replaces it.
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
	/// Closes through the override so the callback runs, then continues with the base back
	/// handling.
	/// </summary>
	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
