/*
 * A MonoBehaviour that only exposes one public string constant.
 */
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GamePlayDataMgr : MonoBehaviour
{
	/// <summary>
	/// A const is compiled into any code that reads it.
	/// </summary>
	public const string Level_World = "Level_World";
}
