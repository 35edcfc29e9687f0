/*
 * On Start, optionally schedules the object's own destruction, then plays SoundName once, or
 * ReplayTime times through a coroutine that waits delay seconds between plays. Null or empty names
 * play nothing.
 */
using UnityEngine;

public class VfxControl : MonoBehaviour
{
    public float destroyTime;
    public float delay;
    public string SoundName = "BUTTONS/button1";
    public int ReplayTime;
    public bool NeedReplay;
    // Use this for initialization
    void Start()
    {
        // A destroyTime of zero or less keeps the object. Destruction also stops the coroutine,
        // cutting off any remaining replays.
        if (destroyTime > 0)
        {
            Destroy(gameObject, destroyTime);
        }
        if (NeedReplay)
        {
            StartCoroutine(PlayVfxSound());
        }
        else
        {
            PlayAudioClip(SoundName, delay);
        }
    }

    System.Collections.IEnumerator PlayVfxSound()
    {
        for (int i = 0; i < ReplayTime; i++)
        {
            PlayAudioClip(SoundName, delay);
            yield return new WaitForSeconds(delay);
        }
    }

    private void PlayAudioClip(string name, float delayTime)
    {
        if (name != null && name.Length > 0)
            SingletonComponent<AudioManager>.Instance.SoundPlay(name, delayTime);
    }
}
