using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// No behaviour of its own.
/// </summary>
public class AchievementItem : MonoBehaviour
{
	public AchievementItem()
	{
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
