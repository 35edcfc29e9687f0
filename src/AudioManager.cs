using System.Collections;
using UnityEngine;

/// <summary>
/// Music and sound effects, each on its own AudioSource of this object. Clip names are Resources paths
/// such as "SOUNDTRACKS/MENU". Mute is kept in PlayerPrefs; the volumes are the save's settings
/// (Global.BgmVolume / Global.SoundVolume, 0-100), 0-1 on the sliders.
/// </summary>
public class AudioManager : SingletonComponent<AudioManager>
{
    private AudioSource bgmSource;
    private AudioSource soundSource;
    private Coroutine bgmStart;

    void Awake()
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        soundSource = gameObject.AddComponent<AudioSource>();
        bgmSource.mute = PlayerPrefs.GetInt("BgmMuteState") == 1;
        soundSource.mute = PlayerPrefs.GetInt("SoundsMuteState") == 1;
    }

    public bool BgmMuteState
    {
        get { return bgmSource.mute; }
        set { bgmSource.mute = value; PlayerPrefs.SetInt("BgmMuteState", value ? 1 : 0); }
    }

    public bool SoundsMuteState
    {
        get { return soundSource.mute; }
        set { soundSource.mute = value; PlayerPrefs.SetInt("SoundsMuteState", value ? 1 : 0); }
    }

    public float BgmVolume
    {
        get { return Global.BgmVolume / 100f; }
        set { bgmSource.volume = value; Global.BgmVolume = Mathf.RoundToInt(value * 100); SaveSettings(); }
    }

    public float SoundVolume
    {
        get { return Global.SoundVolume / 100f; }
        set { soundSource.volume = value; Global.SoundVolume = Mathf.RoundToInt(value * 100); SaveSettings(); }
    }

    /// <summary>
    /// At home the save is written at once; in a run the next save (the map's) keeps the volumes.
    /// </summary>
    private void SaveSettings()
    {
        if (!Global.InAdventure)
        {
            Singleton<Utils_GameSave>.Instance.QuickSave();
        }
    }

    /// <summary>
    /// Starts the looping track after delay seconds; the track already playing is left as it is.
    /// </summary>
    public void BGMPlay(string name, float delay = 0)
    {
        AudioClip clip = Resources.Load<AudioClip>(name);
        if (bgmSource.clip != clip)
        {
            if (bgmStart != null)
            {
                StopCoroutine(bgmStart);
            }
            bgmSource.Stop();
            bgmSource.clip = clip;
            bgmStart = StartCoroutine(IE_Play(bgmSource, null, delay));
        }
    }

    /// <summary>
    /// Starts the track from its beginning, even when it is already playing.
    /// </summary>
    public void BGMPlayBattle(string name)
    {
        bgmSource.clip = null;
        BGMPlay(name);
    }

    public void SoundPlay(string name, float delay = 0)
    {
        StartCoroutine(IE_Play(soundSource, Resources.Load<AudioClip>(name), delay));
    }

    /// <summary>
    /// Plays the source's own clip when oneShot is null, else oneShot over it.
    /// </summary>
    private IEnumerator IE_Play(AudioSource source, AudioClip oneShot, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        source.volume = source == bgmSource ? BgmVolume : SoundVolume;
        if (oneShot == null)
        {
            source.Play();
        }
        else
        {
            source.PlayOneShot(oneShot);
        }
    }
}
