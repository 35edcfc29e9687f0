using System.Collections;
using UnityEngine;

/// <summary>
/// Music and sound effects, each on its own AudioSource of this object. Clip names are Resources paths
/// such as "SOUNDTRACKS/MENU". Mute and volume are kept in PlayerPrefs.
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
        bgmSource.volume = PlayerPrefs.GetFloat("BgmVolume", 1f);
        soundSource.volume = PlayerPrefs.GetFloat("SoundVolume", 1f);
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
        get { return bgmSource.volume; }
        set { bgmSource.volume = value; PlayerPrefs.SetFloat("BgmVolume", value); }
    }

    public float SoundVolume
    {
        get { return soundSource.volume; }
        set { soundSource.volume = value; PlayerPrefs.SetFloat("SoundVolume", value); }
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
