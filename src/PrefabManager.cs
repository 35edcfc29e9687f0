using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads prefabs by Resources path and keeps them, spawns view elements, and pools the card objects:
/// a released card goes back under this object, switched off, until GetCardPrefab takes it again.
/// </summary>
public class PrefabManager : SingletonComponent<PrefabManager>
{
    public PrefabPool CardPrefabPool;

    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private string mapPath = Global.World1Path;

    void Awake()
    {
        CardPrefabPool = new PrefabPool(GetPrefab(Global.ViewElementPath + "Card"), OnGetCard, OnReleaseCard);
    }

    /// <summary>
    /// The prefab asset itself; the caller instantiates it.
    /// </summary>
    public GameObject GetPrefab(string path)
    {
        if (!prefabs.ContainsKey(path))
        {
            prefabs[path] = Resources.Load<GameObject>(path);
        }
        return prefabs[path];
    }

    public GameObject GetPrefabIns(string path, Vector3 localPos, Vector3 localScale, Transform parent = null)
    {
        return Place(Instantiate(GetPrefab(path), parent), localPos, localScale);
    }

    /// <summary>
    /// A card from the pool, bound to model.
    /// </summary>
    public CardView GetCardPrefab(BattleCardModel model, Vector3 localPos, Vector3 localScale, Transform parent)
    {
        GameObject card = CardPrefabPool.Get();
        card.transform.SetParent(parent);
        Place(card, localPos, localScale);
        CardView cardView = card.GetComponent<CardView>();
        if (cardView == null)
        {
            cardView = card.AddComponent<CardView>();
        }
        cardView.RefreshCard(model);
        return cardView;
    }

    /// <summary>
    /// 手牌槽; named "CardSlot" because a dropped card looks for that name.
    /// </summary>
    public GameObject GetCardSlotPerfab(Vector3 localPos, Vector3 localScale, Transform parent)
    {
        GameObject slot = GetPrefabIns(Global.ViewElementPath + "CardSlot", localPos, localScale, parent);
        slot.name = "CardSlot";
        return slot;
    }

    public GameObject GetConditionPrefab(Vector3 localPos, Vector3 localScale, Transform parent)
    {
        return GetPrefabIns(Global.ViewElementPath + "conditionPrefab", localPos, localScale, parent);
    }

    public GameObject GetItemButtonPrefab(Vector3 localPos, Vector3 localScale, Transform parent)
    {
        return GetPrefabIns(Global.ViewElementPath + "ItemButton", localPos, localScale, parent);
    }

    public GameObject GetItemSetPrefab(Vector3 localPos, Vector3 localScale, Transform parent)
    {
        return GetPrefabIns(Global.ViewElementPath + "ItemSet", localPos, localScale, parent);
    }

    public GameObject GetItemSetRelics(Vector3 localPos, Vector3 localScale, Transform parent)
    {
        return GetPrefabIns(Global.ViewElementPath + "Relics", localPos, localScale, parent);
    }

    /// <summary>
    /// 按当前世界初始化地图预制体: GetMapPrefab then loads from the folder of Global.World.
    /// </summary>
    public void InitMapPrefabDictionart()
    {
        mapPath = Global.World == 2 ? Global.World2Path : Global.World == 3 ? Global.World3Path : Global.World1Path;
    }

    /// <summary>
    /// The map prefab asset itself; the caller instantiates it.
    /// </summary>
    public GameObject GetMapPrefab(string name)
    {
        return GetPrefab(mapPath + "/" + name);
    }

    private GameObject Place(GameObject go, Vector3 localPos, Vector3 localScale)
    {
        go.transform.localPosition = localPos;
        go.transform.localScale = localScale;
        return go;
    }

    private void OnGetCard(GameObject card)
    {
        card.SetActive(true);
    }

    private void OnReleaseCard(GameObject card)
    {
        CardView cardView = card.GetComponent<CardView>();
        if (cardView != null)
        {
            cardView.OnRelease();
        }
        card.SetActive(false);
        card.transform.SetParent(transform);
    }
}
