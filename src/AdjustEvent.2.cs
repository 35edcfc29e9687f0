/*
 * Serializable record holding an ID, a version number and one text field.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class AdjustEvent
{
	public int ID;
	public float CanUseVersion;
	public string Appenfields;
}
//</protocol>
