/*
 * Loads Unity AssetBundles from the AB folder under streaming assets and indexes each bundle's
 * sprites by sprite name. A bundle can load synchronously on demand or through an asynchronous
 * queue that runs one load at a time. Loaded bundles live in AssetDir. Queued ones sit in
 * AsyncAssetDir, with their order in AsyncOrder, and AsyncWorkState marks whether a load coroutine
 * is running. A finished async load moves its SpriteBundle from the queue into AssetDir, and a
 * synchronous request for a queued name first takes it out of the queue. LoadSprite finds a
 * sprite's bundle through SpriteDirectory, loads the bundle if needed and returns a default sprite
 * on any miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AssetbundleLoader : SingletonComponent<AssetbundleLoader>
{
    /// <summary>
    /// Bundles whose load has ended, keyed by bundle name; after a failed load an entry can still
    /// have isFinish false and a null SpriteDir.
    /// </summary>
    public Dictionary<string, SpriteBundle> AssetDir;
    /// <summary>
    /// Bundles waiting for or undergoing an async load; each key here is also in AsyncOrder, and
    /// AsyncOrder[0] is the one LoadNextAsyncAsset starts.
    /// </summary>
    public Dictionary<string, SpriteBundle> AsyncAssetDir;
    private Sprite DefaultSprite;
    /// <summary>
    /// True while an AsyncLoadCoroutine is running, which keeps the queue to one load at a time.
    /// </summary>
    private bool AsyncWorkState;
    private List<string> AsyncOrder;

    public AssetbundleLoader()
    {
        AssetDir = new Dictionary<string, SpriteBundle>();
        AsyncAssetDir = new Dictionary<string, SpriteBundle>();
        AsyncOrder = new List<string>();
    }
    /// <summary>
    /// 查询资源是否加载完毕
    /// </summary>
    /// <param name="name"></param>
    public bool AsyncCheck(string name)
    {
        // Polling helper: an unknown name is queued for async loading and reports false, a queued
        // name reports its pending bundle's isFinish, and once the coroutine has moved the bundle
        // into AssetDir the call returns true.
        bool re = false;
        if (AsyncAssetDir.ContainsKey(name))
        {
            re = AsyncAssetDir[name].isFinish;
        }
        else if(AssetDir.ContainsKey(name))
        {
            re = true;
        }
        else
        {
            LoadAsset(name, true);
        }
        return re;
    }
    /// <summary>
    /// 加载资产
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="isAsync"></param>
    public void LoadAsset(string assetName,bool isAsync = false)
    {
        if (AssetDir.ContainsKey(assetName))
        {
            return;
        }
        else
        {
            if (isAsync)
            {
                AddAssetAsync(assetName);
            }
            else
            {
                AddAsset(assetName);
            }
        }
    }

    /// <summary>
    /// 停止所有的加载线程
    /// </summary>
    public void StopAllAsync()
    {
        // Stops the running load coroutine first so it cannot resume and touch the bundles
        // released below; bundles already in AssetDir are kept.
        StopAllCoroutines();
        foreach (SpriteBundle bundle in AsyncAssetDir.Values)
        {
            bundle.Release();
        }
        AsyncAssetDir.Clear();
        AsyncOrder.Clear();
        AsyncWorkState = false;
    }
    /// <summary>
    /// 加载资产
    /// </summary>
    /// <param name="name"></param>
    private void AddAsset(string name)
    {
        // A synchronous request takes precedence over a queued async one, and the name leaves the
        // queue so the coroutine will not add a second bundle under it.
        if (!AssetDir.ContainsKey(name))
        {
            if (AsyncAssetDir.ContainsKey(name))
            {
                // Only the head of AsyncOrder can be mid-load, so any other queued name just
                // leaves the queue.
                if (AsyncOrder[0] != name)
                {
                    AsyncAssetDir.Remove(name);
                    AsyncOrder.Remove(name);
                }
                else
                {
                    // The head is loading right now: stop its coroutine, release what it holds,
                    // clear the busy flag and start the next queued name.
                    StopAllCoroutines();
                    AsyncAssetDir[name].Release();
                    AsyncAssetDir.Remove(name);
                    AsyncOrder.Remove(name);
                    AsyncWorkState = false;
                    LoadNextAsyncAsset();
                }
            }
            // The SpriteBundle(string) constructor reads the bundle synchronously before this line
            // returns.
            AssetDir.Add(name, new SpriteBundle(name));
        }
    }
    /// <summary>
    /// 异步加载资产
    /// </summary>
    /// <param name="name"></param>
    private void AddAssetAsync(string name)
    {
        if (AssetDir.ContainsKey(name))
        {
            return;
        }
        else
        {
            if (AsyncAssetDir.ContainsKey(name))
            {
                return;
            }
            else
            {
                // Created empty; LoadAssetAsync fills it once the coroutine reaches this name.
                SpriteBundle bundle = new SpriteBundle();
                AsyncAssetDir.Add(name, bundle);
                AsyncOrder.Add(name);
                LoadNextAsyncAsset();              
            }           
        }
    }

    IEnumerator AsyncLoadCoroutine(string name,SpriteBundle spriteBundle)
    {
        // Waits for the nested load coroutine to end, whether or not the bundle could be read.
        yield return spriteBundle.LoadAssetAsync(GetAssetPath(name));
        // If a synchronous load already registered this name, the async copy is released so each
        // name keeps a single bundle.
        if (!AssetDir.ContainsKey(name))
        {
            if (AsyncAssetDir.ContainsKey(name))
            {
                AsyncAssetDir.Remove(name);
                AsyncOrder.Remove(name);
            }
            // The bundle is registered even when its read failed; LoadSprite later sees isFinish
            // false and reloads it synchronously.
            AssetDir.Add(name, spriteBundle);
        }
        else
        {
            spriteBundle.Release();
        }
        // Clearing the flag before LoadNextAsyncAsset lets the next queued name start, so the
        // queue drains one bundle after another.
        AsyncWorkState = false;
        LoadNextAsyncAsset();
    }

    /// <summary>
    /// 异步加载下一个
    /// </summary>
    public void LoadNextAsyncAsset()
    {
        // Does nothing if the queue is empty or a load is already running; otherwise starts the
        // head of AsyncOrder.
        if (AsyncAssetDir.Count > 0)
        {
            if (!AsyncWorkState)
            {
                AsyncWorkState = true;
                string firstName = AsyncOrder[0];
                StartCoroutine(AsyncLoadCoroutine(firstName, AsyncAssetDir[firstName]));
            }
        }
    }

    /// <summary>
    /// 卸载AssetBundle相关的资源
    /// </summary>
    /// <param name="bundleName"></param>
    /// <param name="forceUnload"></param>
    /// <returns></returns>
    public bool UnloadBundle(string bundleName, bool forceUnload)
    {
        // Releases the bundle's sprites and forgets it; the return value is false in every case.
        if (AssetDir.ContainsKey(bundleName))
        {
            AssetDir[bundleName].Release();
            AssetDir.Remove(bundleName);           
        }
        return false;
    }

    /// <summary>
    /// 加载sprite
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite LoadSprite(string assetName,string spriteName)
    {
        if (DefaultSprite == null)
        {
            // Fallback sprite, loaded from Resources once and reused for every miss.
            DefaultSprite = Resources.Load<Sprite>("Other/512512");
        }

        Sprite outSprite = DefaultSprite;
        assetName = assetName.ToLower();
        // The bundle name used comes from SpriteDirectory, looked up by spriteName, and replaces
        // the argument; an empty result means the sprite is unlisted and the default sprite is
        // returned.
        assetName = Singleton<SpriteDirectory>.Instance.GetParam(spriteName);
        if (assetName != string.Empty && !AssetDir.ContainsKey(assetName))
        {
            AddAsset(assetName);
        }      
        if (assetName != string.Empty)
        {
            try
            {
                if (AssetDir[assetName].isFinish && AssetDir[assetName].SpriteDir.ContainsKey(spriteName))
                {
                    outSprite = AssetDir[assetName].SpriteDir[spriteName];            
                }
                else
                {
                    // Otherwise the entry is dropped and the bundle is read again synchronously.
                    // Example: after a failed async load the entry has isFinish false and a null
                    // SpriteDir; if the file now reads, SpriteDir is filled, and if not, SpriteDir
                    // stays null and the default sprite is returned.
                    AssetDir.Remove(assetName);
                    AddAsset(assetName);
                    if (AssetDir[assetName].SpriteDir != null)
                    {
                        // A sprite name missing from the reloaded bundle throws
                        // KeyNotFoundException, which the catch turns into the default sprite.
                        outSprite = AssetDir[assetName].SpriteDir[spriteName];
                    }
                }
            }
            catch
            {
                outSprite = DefaultSprite;
            }
        }
        return outSprite;
    }
    /// <summary>
    /// 获取资源绝对地址
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static string GetAssetPath(string assetName)
    {
        string FilePath = string.Empty;

        // Example: "cards" becomes Application.streamingAssetsPath + "/AB/cards"; the name is used
        // exactly as given.
        FilePath = Application.streamingAssetsPath + "/AB/" + assetName;
        return FilePath;
    }
}

/// <summary>
/// Holds one AssetBundle's sprites after the bundle itself has been unloaded; SpriteDir stays null
/// until a read succeeds, and isFinish turns true only inside AddBundleAssetToDir.
/// </summary>
public class SpriteBundle
{
    public Dictionary<string, Sprite> SpriteDir;
    public bool isFinish;
    /// <summary>
    /// Set while an async read is in flight, so Release can unload a bundle that finished reading
    /// but was never indexed.
    /// </summary>
    private AssetBundleCreateRequest LoadRequest;
    /// <summary>
    /// Reads synchronously on construction; the parameterless constructor leaves the bundle empty
    /// for LoadAssetAsync.
    /// </summary>
    public SpriteBundle(string path)
    {
        LoadAsset(path);
    }   
    public SpriteBundle()
    {

    }

    /// <summary>
    /// 非异步加载assetBundle资源
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private void LoadAsset(string name)
    {        
        string abPath = AssetbundleLoader.GetAssetPath(name);
        bool isExists = true;
        if (isExists)
        {
            Utils_Time.AddTimeSpan("LoadAsset"+abPath);
            isFinish = false;
            AssetBundle assetBundle = AssetBundle.LoadFromFile(abPath);
            if (assetBundle != null)
            {
                AddBundleAssetToDir(assetBundle);
            }
            else
            {
                // An unreadable file makes the loader drop any entry it holds under this name, and
                // this bundle keeps a null SpriteDir.
                AssetbundleLoader.Instance.UnloadBundle(name, true);
            }
            Utils_Time.AddTimeSpan("LoadAsset" + abPath);
        }
        else
        {
            Debug.Log("AB Not Exists:" + name);
        }  
    }
    /// <summary>
    /// 异步加载assetbundle资源
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public IEnumerator LoadAssetAsync(string path)
    {
        bool isExists = true;  
        if (isExists)
        {
            //异步加载~
            Utils_Time.AddTimeSpan("AnyscLoad"+path);
            isFinish = false;
            AssetBundleCreateRequest BundleCreateRequest = AssetBundle.LoadFromFileAsync(path);
            LoadRequest = BundleCreateRequest;
            // Yields until Unity finishes reading the file; a null assetBundle afterwards means
            // the read failed, and the method ends with isFinish still false.
            yield return BundleCreateRequest;
            AssetBundle assetBundle = BundleCreateRequest.assetBundle;
            if (assetBundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                yield break;
            }
            AddBundleAssetToDir(assetBundle);
            LoadRequest = null;
            Utils_Time.AddTimeSpan("AnyscLoad" + path);
            BundleCreateRequest = null;
        }
        else
        {
            Debug.Log("AB Not Exists:" + path);
        }
    }
    /// <summary>
    /// 将异步加载的Bundle资源，添加到资源查询字典
    /// </summary>
    /// <param name="assetBundle"></param>
    private void AddBundleAssetToDir(AssetBundle assetBundle)
    {
        // Sprites are keyed by sprite.name, not by asset path; assets that are not sprites are
        // skipped, and when two sprites share a name the first one wins.
        SpriteDir = new Dictionary<string, Sprite>();
        string[] names = assetBundle.GetAllAssetNames();
        for (int i = 0; i < names.Length; i++)
        {
            Sprite sprite = assetBundle.LoadAsset<Sprite>(names[i]);
            if (sprite == null || SpriteDir.ContainsKey(sprite.name))
            {
                continue;
            }
            SpriteDir.Add(sprite.name, sprite);
        }       
        // Unload(false) frees the bundle file but keeps the sprites just loaded alive, so
        // SpriteDir stays usable; UnloadUnusedAssets then frees assets nothing references.
        assetBundle.Unload(false);
        isFinish = true;
        Resources.UnloadUnusedAssets();
    }

    public void Release()
    {
        // A request that is still pending, or finished but not indexed, still owns its bundle,
        // which is unloaded here in the same way.
        if (LoadRequest != null)
        {
            AssetBundle pendingBundle = LoadRequest.assetBundle;
            if (pendingBundle != null)
            {
                pendingBundle.Unload(false);
            }
            LoadRequest = null;
        }
        if (SpriteDir != null)
        {
            SpriteDir.Clear();
        }
    }
}
