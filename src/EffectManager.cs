using UnityEngine;

/// <summary>
/// Spawns effect prefabs ("Prefab/Vfx/" + path, e.g. "Skill/Skill_Condition_break") at a world
/// position. An effect is named after the last part of its path, so it can be found again by that name.
/// </summary>
public static class EffectManager
{
    private const string VfxPath = "Prefab/Vfx/";

    public static void CreateEffect(string vfxPath, Vector3 pos, Quaternion rot, Transform parent = null)
    {
        CreateEffectAndReturnEffect(vfxPath, pos, rot, parent);
    }

    public static GameObject CreateEffectAndReturnEffect(string vfxPath, Vector3 pos)
    {
        return CreateEffectAndReturnEffect(vfxPath, pos, Quaternion.identity);
    }

    public static GameObject CreateEffectAndReturnEffect(string vfxPath, Vector3 pos, Quaternion rot, Transform parent = null)
    {
        GameObject effect = Object.Instantiate(SingletonComponent<PrefabManager>.Instance.GetPrefab(VfxPath + vfxPath), pos, rot, parent);
        string[] names = vfxPath.Split('/');
        effect.name = names[names.Length - 1];
        return effect;
    }

    /// <summary>
    /// Loads every effect the high actions name, so none loads mid-battle.
    /// </summary>
    public static void PreLoadAllVfxPrefab()
    {
        foreach (HighAction highAction in HighActionDictionary.GetParamList())
        {
            foreach (string vfx in new string[] { highAction.PreheatingVfx, highAction.BuffOnVfx, highAction.TargetVfx })
            {
                if (!string.IsNullOrEmpty(vfx) && vfx != "null")
                {
                    SingletonComponent<PrefabManager>.Instance.GetPrefab(VfxPath + vfx);
                }
            }
        }
    }
}
