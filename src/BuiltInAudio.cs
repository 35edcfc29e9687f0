/*
 * Names the built-in sound cues; values are implicit, so Close is 0 and Unknow is 6.
 */
using UnityEngine;

public enum BuiltInAudio
{
    Close,
    Open,
    button1,
    button2,
    button3,
    PagesSwitch,
    Unknow
}
