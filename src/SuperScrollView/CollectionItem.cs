/*
 * Builds one row of a collection list: rowMax card views and rowMax relic views placed in the same
 * slots. Each gets a SelectComponent with double-click off, registered with the given SelectGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SuperScrollView
{
	public class CollectionItem : MonoBehaviour
	{
        public List<CardView> CardItemList = new List<CardView>();
        public List<RelicsView> RelicsItemList = new List<RelicsView>();


		public void Init(int rowMax, int itemType, SelectGroup SelectGroup)
		{
			int width = (int)transform.GetComponent<RectTransform>().rect.width;
			for (int i = rowMax; i > 0; i--)
			{
				CardView cardView = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Card", Vector3.zero, Vector3.one, transform).AddComponent<CardView>();
				CardItemList.Add(cardView);
				// Slots are 260 apart, counting left from width/2 + 100. With width 1200 and
				// rowMax 4, i = 4 to 1 gives x = -340, -80, 180 and 440.
				cardView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2 - 260 * i + 100, 0, 0);

                SelectComponent selectComponent = cardView.gameObject.GetComponent<SelectComponent>();
                // A SelectComponent already on the prefab is reused, so only one is added.
                if (selectComponent == null)
                {
                    selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
                }
                selectComponent.OnSelected = cardView.OnSelected;
                selectComponent.canDoubleClick = false;
                SelectGroup.AddElement(selectComponent);
			}
            for (int i = rowMax; i > 0; i--)
            {
                RelicsView relicsView = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Relics", Vector3.zero, Vector3.one, transform).AddComponent<RelicsView>();
                RelicsItemList.Add(relicsView);
                // Relics use the same slots as the cards, so each relic sits on top of the card in
                // its slot.
                relicsView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(width / 2 - 260 * i + 100, 0, 0);

                SelectComponent selectComponent = relicsView.gameObject.GetComponent<SelectComponent>();
                if (selectComponent == null)
                {
                    selectComponent = relicsView.gameObject.AddComponent<SelectComponent>();
                }
                selectComponent.OnSelected = relicsView.OnSelected;
                selectComponent.canDoubleClick = false;
                SelectGroup.AddElement(selectComponent);
            }
        }
	}
}
