/*
 * Builds one row of achievement items: Init creates rowMax item prefabs under this object, places
 * them side by side and registers each item's SelectComponent with the given SelectGroup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;

public class AchievementRow : MonoBehaviour
{
	public List<GameObject> AchievementItems;

	public AchievementRow()
	{
	}

	public void Init(int rowMax, SelectGroup SelectGroup)
	{
		int rootWidth = (int)transform.GetComponent<RectTransform>().rect.width;

		for (int i = rowMax; i > 0; i--)
		{
			GameObject achievementItem = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/AchievementItem", Vector3.zero, Vector3.one, transform);
			AchievementItems.Add(achievementItem);
			// i counts down, so items go left to right; with width 1000 and rowMax 3, x is -180,
			// 80, 340.
			achievementItem.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(rootWidth / 2 - 260 * i + 100, 15, 0);

			SelectComponent selectComponent = achievementItem.GetComponent<SelectComponent>();
			if (selectComponent == null)
			{
				selectComponent = achievementItem.AddComponent<SelectComponent>();
			}
			selectComponent.canDoubleClick = false;
			SelectGroup.AddElement(selectComponent);
		}
	}
}
