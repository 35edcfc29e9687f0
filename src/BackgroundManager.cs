using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one background behind the UI. It lives under this object, not under Canvas, so clearing the
/// canvas keeps it; loading another background replaces it.
/// </summary>
public class BackgroundManager : SingletonComponent<BackgroundManager>
{
    private const string BackGroundPath = "Prefab/BackGround/";
    private GameObject backGround;

    public GameObject LoadBackGround_Name(string name)
    {
        if (backGround != null)
        {
            Destroy(backGround);
        }
        backGround = Instantiate(SingletonComponent<PrefabManager>.Instance.GetPrefab(BackGroundPath + name), transform);
        return backGround;
    }

    public void LoadBackGround_Name_Event(string name)
    {
        LoadBackGround_Name(name);
    }

    /// <summary>
    /// 启动画面: the image with the logo over it.
    /// </summary>
    public GameObject LoadBackGround_Splash(string bundle, string image, string logo)
    {
        GameObject splash = LoadBackGround_Name("BackGround_Splash");
        splash.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(bundle, image);
        splash.transform.Find("Logo").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(bundle, logo);
        return splash;
    }

    public void LoadBackGroundSprite_Name(string bundle, string sprite)
    {
        LoadBackGround_Name("BackGround").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(bundle, sprite);
    }

    /// <summary>
    /// A plain background of an HTML colour such as "#1A2B3C".
    /// </summary>
    public void LoadSingleColorBackGround(string color)
    {
        Color c;
        ColorUtility.TryParseHtmlString(color, out c);
        Image image = LoadBackGround_Name("BackGround").GetComponent<Image>();
        image.sprite = null;
        image.color = c;
    }
}
