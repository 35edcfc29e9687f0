/*
 * Runs the loading screen and its progress slider. Open stops pending async bundle loads, resets
 * the slider and picks a background for the current mode. LoadingHome just steps the slider twice.
 * LoadingBattle gathers the bundles needed for the hand-card sprites plus the world's forced
 * bundles, then a coroutine loads them one per tick, starts the async bundles, waits on two of
 * them, calls the callback and closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LoadingView : ViewBase<LoadingView>
{
    private UnityAction CallBack;
    private Image LoadBackImage;
    private Slider LoadingSlider;

    public List<string> allABName;

    public LoadingView() { }

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        // Open has no isInit guard, so it stops async loads and repeats the lookups on every call.
        AssetbundleLoader.Instance.StopAllAsync();
        LoadBackImage = transform.Find("Image").GetComponent<Image>();
        LoadingSlider = transform.Find("Slider").GetComponent<Slider>();
        LoadingSlider.maxValue = 100;
        LoadingSlider.value = 0;
        if (Global.Mode == (int)Mode.Adventure)
        {
            LoadBackImage.sprite = AssetbundleLoader.Instance.LoadSprite("Backgrounds_Images", WorldConfigDictionary.GetParam(Global.World).BackGround);
        }
        else
        {
            LoadBackImage.sprite = AssetbundleLoader.Instance.LoadSprite("Backgrounds_Images", "Arena_Image");
        }
        base.Open(OnInit);
    }

    public void LoadingHome()
    {
        Open();
        // The maximum is changed after Open's reset, so the two timed steps in IE_LoadingHome fill
        // the bar.
        LoadingSlider.maxValue = 2;
        LoadingSlider.value = 0;
        StartCoroutine(IE_LoadingHome());
    }

    public IEnumerator IE_LoadingHome()
    {
        yield return new WaitForSeconds(0.1f);
        LoadingSlider.value = 1;
        yield return new WaitForSeconds(0.1f);
        LoadingSlider.value = 2;
    }

    public void LoadingBattle(int world, List<BattleCardModel> allHandCards, UnityEngine.Events.UnityAction CallBack)
    {
        this.CallBack = CallBack;
        Open();
        string[] HandCardIconName = new string[allHandCards.Count];
        for (int i = 0; i < HandCardIconName.Length; i++)
        {
            HandCardIconName[i] = allHandCards[i].Card.CardSprite;
        }
        List<string> allAssetNeedLoad = SpriteDirectory.Instance.GetImagesPackageNames(HandCardIconName);
        //添加强制加载的资源包
        LoadReference loadConfig = LoadReferenceDictionary.GetParam(world);
        for (int i = 0; i < loadConfig.ForceLoad.Length; i++)
        {
            // The forced bundles are merged without duplicates, so no bundle is loaded or counted
            // twice.
            if (!allAssetNeedLoad.Contains(loadConfig.ForceLoad[i]))
            {
                allAssetNeedLoad.Add(loadConfig.ForceLoad[i]);
            }
        }
        List<string> allAssetNeedLoadAsync = new List<string>(loadConfig.AsyncLoad);
        StartCoroutine(IE_LoadingBattle(allAssetNeedLoad, allAssetNeedLoadAsync, CallBack));
    }

    public IEnumerator IE_LoadingBattle(List<string> forcesLoadAssets,List<string> asyncLoadAssets, UnityAction CallBack)
    {
        // The two extra steps cover the enemy and VFX preloads. Example: 4 forced bundles gives a
        // maximum of 6, and the bar reaches it after the last bundle.
        LoadingSlider.maxValue = forcesLoadAssets.Count + 2;
        LoadingSlider.value = 0;
        EnemyDictionary.GetParamAll();
        LoadingSlider.value ++;
        yield return new WaitForSeconds(0.1f);
        EffectManager.PreLoadAllVfxPrefab();
        LoadingSlider.value ++;
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < forcesLoadAssets.Count; i++)
        {
            AssetbundleLoader.Instance.LoadAsset(forcesLoadAssets[i]);
            LoadingSlider.value ++;
            yield return new WaitForSeconds(0.1f);
        }

        for (int i = 0; i < asyncLoadAssets.Count; i++)
        {
            AssetbundleLoader.Instance.LoadAsset(asyncLoadAssets[i], true);
        }

        // The screen stays up until both named async loads report done. If neither check ever
        // passes, the callback and Close are never reached.
        while (!AssetbundleLoader.Instance.AsyncCheck("cards0"))
        {
            yield return new WaitForSeconds(0.1f);
        }
        while (!AssetbundleLoader.Instance.AsyncCheck("icons"))
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.33f);
        // A null callback is skipped, and the screen still closes.
        if (CallBack != null)
        {
            CallBack.Invoke();
        }
        Close();
    }
}
