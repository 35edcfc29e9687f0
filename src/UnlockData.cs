/*
 * Serializable record of three plain integers with no behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Lets Unity serialize and show the public fields.
/// </summary>
[Serializable]
public class UnlockData
{
    public int type;
    public int id;
    public int state;

}
