/*
 * Fades the AudioSource on the same GameObject toward a target volume. VolumeGradientControl sets
 * the target, clamped to 0..1, and a per-second speed. Update moves the volume each frame.
 */
using UnityEngine;

/*
 * 更改声音大小程序
 */
public class VolumeGradient : MonoBehaviour
{
    //音源
    AudioSource Audsce;
    //渐变值
    float GradientValue;
    //渐变速度
    float GradientSpeed;

    void Awake()
    {
        Audsce = GetComponent<AudioSource>();
        GradientValue = Audsce.volume;
    }

    void Update()
    {
        //当音量与数值大小不相等的时候
        if (GradientValue != Audsce.volume)
        {
            //判断误差值
            if ((GradientValue - Audsce.volume) / GradientSpeed < 0.1f)
            {
                // The volume snaps to the target once less than a tenth of a second of fading
                // remains. Going from 0.2 to 1 over 2 seconds gives a speed of 0.4, so it snaps
                // when the gap falls below 0.04.
                Audsce.volume = GradientValue;
            }
            else
            {
                Audsce.volume += GradientSpeed * Time.deltaTime;
            }
        }
    }
    //声音渐变控制
    public void VolumeGradientControl(float volume, float time)
    {
        GradientValue = Mathf.Clamp(volume, 0, 1);
        if (time > 0)
        {
            GradientSpeed = (GradientValue - Audsce.volume) / time;
        }
        else
        {
            // A time of zero or less applies the target at once without changing the speed.
            Audsce.volume = GradientValue;
        }
    }

    public void SetDestroyTime(float time)
    {
        Destroy(gameObject, time);
    }
}
