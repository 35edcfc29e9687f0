// Stand-in for the UGUI list view asset "Super ScrollView" (LoopListView2, LoopListViewItem2), as
// CollectionView and TrophyView use it. No virtualisation: every row is built at once, by asking the
// caller's getter for each index; rows come from a blank placeholder per prefab name under
// "Viewport/Content", and rows of a former count are kept hidden for reuse.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SuperScrollView
{
    public class LoopListView2 : MonoBehaviour
    {
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private readonly List<LoopListViewItem2> shown = new List<LoopListViewItem2>();
        private readonly List<LoopListViewItem2> pool = new List<LoopListViewItem2>();
        private Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;

        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            this.onGetItemByIndex = onGetItemByIndex;
            SetListItemCount(itemTotalCount);
        }

        /// <summary>Rebuilds the list with count rows (all shown, so resetPos has nothing to move).</summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            foreach (LoopListViewItem2 item in shown)
            {
                item.gameObject.SetActive(false);
                pool.Add(item);
            }
            shown.Clear();
            for (int i = 0; i < itemCount; i++)
            {
                LoopListViewItem2 item = onGetItemByIndex(this, i);
                if (item != null) shown.Add(item);
            }
        }

        /// <summary>A row from the hidden ones of that prefab, or a new copy of the prefab under the content.</summary>
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            LoopListViewItem2 item = pool.Find(x => x.PrefabName == itemPrefabName);
            if (item != null)
            {
                pool.Remove(item);
                item.gameObject.SetActive(true);
                item.transform.SetAsLastSibling();
                return item;
            }
            if (!prefabs.TryGetValue(itemPrefabName, out GameObject prefab))
                prefabs[itemPrefabName] = prefab = Engine.CreatePlaceholder(itemPrefabName);
            item = Object.Instantiate(prefab, transform.Find("Viewport/Content")).GetComponent<LoopListViewItem2>();
            item.PrefabName = itemPrefabName;
            return item;
        }
    }

    public class LoopListViewItem2 : MonoBehaviour
    {
        public bool IsInitHandlerCalled { get; set; }

        internal string PrefabName { get; set; }
    }
}
