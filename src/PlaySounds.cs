/*
 * Plays a named UI sound through the AudioManager singleton when the object is clicked, optionally
 * after a delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlaySounds : MonoBehaviour, IPointerClickHandler
{
    public BuiltInAudio PS_BuiltInAudio = BuiltInAudio.Unknow;

    public string clipName = "BUTTONS/button1";

    [SerializeField]
    private float delay;

    void Start()
    {

    }

    /// <summary>
    /// A BuiltInAudio value other than Unknow replaces clipName with BUTTONS/ plus the enum name.
    /// The replacement persists for later calls.
    /// </summary>
    public void PlayAudioClip()
    {
        if (PS_BuiltInAudio != BuiltInAudio.Unknow)
        {
            clipName = "BUTTONS/" + PS_BuiltInAudio;
        }
        SingletonComponent<AudioManager>.Instance.SoundPlay(clipName, delay);
    }

    public void PlayAudioClip(string name, float delayTime)
    {
        SingletonComponent<AudioManager>.Instance.SoundPlay(name, delayTime);
    }

    void OnValueChange(bool state)
    {
        if (state)
        {
            PlayAudioClip();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PlayAudioClip();
    }
}
