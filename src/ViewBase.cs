/*
 * Base for UI views that keeps one instance of each view type T, either found in the scene or
 * built from a prefab under Canvas. Instance returns an existing T or loads "Prefab/View/" plus
 * the type name, creates it as a child of the object named Canvas and adds T to it. Open positions
 * the view, calls Refresh, sets isInit and runs its callback. Close and OnDestroy clear isInit,
 * and OnDestroy also clears the cached instance, so the next Instance access finds or builds the
 * view again. While enabled, the view registers with BackListenerManager.
 */
using UnityEngine;
using UnityEngine.Events;

public class ViewBase<T> : MonoBehaviour where T : Component
{
    /// <summary>
    /// Static fields exist once per T, so each view type has its own flag, and callers can check it
    /// without creating the view.
    /// </summary>
    public static bool isInit = false;
    private static T _instance;
    private static object _lock = new object();

    private static Vector3 PrePos;
    private UnityAction OnInit;
    public UnityAction OnClose;


    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When several T objects exist, the first one found is returned and nothing is
                    // built.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject canvas = GameObject.Find("Canvas");
                        GameObject singleton = null;
                        // Any leftover object named like the type is destroyed before a new copy
                        // is made.
                        if(GameObject.Find(typeof(T).ToString())!=null)
                        Destroy(GameObject.Find(typeof(T).ToString()));

                        singleton = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/View/" + typeof(T).ToString());

                        RectTransform BaseRect = singleton.GetComponent<RectTransform>();
                        // The prefab's anchoredPosition is stored, shared by all views of this T,
                        // for Open to apply again.
                        PrePos = BaseRect.anchoredPosition;
                        singleton = Instantiate(singleton, PrePos,Quaternion.identity,canvas.transform) as GameObject;
                        singleton.name = typeof(T).ToString();

                        BaseRect.localEulerAngles = Vector3.zero;
                        BaseRect.localScale = Vector3.one;

                        // T is added as a new component, so the prefab needn't carry it.
                        _instance = singleton.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }

    public virtual void Open(UnityAction OnInit = null)
    {
        this.OnInit = OnInit;

        // Applies the stored position, then reads localPosition back with z set to 0 so the view
        // lies flat on the canvas plane.
        gameObject.GetComponent<RectTransform>().anchoredPosition = PrePos;
        PrePos = gameObject.GetComponent<RectTransform>().localPosition;
        PrePos.z = 0;
        gameObject.GetComponent<RectTransform>().localPosition = PrePos;
        
        Refresh();
        isInit = true;
        // The parameter hides the field here, so this runs the given callback and clears only the
        // parameter.
        if (OnInit != null)
        {
            OnInit();
            OnInit = null;
        }

        SDKHelper.Instance.Event("OpenView", gameObject.name);
    }

    public virtual void Refresh()
    {

    }

    public virtual void Close()
    {
        isInit = false;
        Destroy(gameObject);
    }

    public static void TryClose()
    {
        // Checking isInit first keeps this from creating the view; SendMessage calls Close on
        // every script on that object.
        if (isInit)
        {
            if (Instance.gameObject.activeSelf)
            {
                Instance.gameObject.SendMessage("Close");
            }
        }
    }

    public virtual void OnEnable()
    {
        // Registers the cached Instance's GameObject, which may not be this component's own
        // object.
        SingletonComponent<BackListenerManager>.Instance.AddListener(Instance.gameObject);
    }
    public virtual void Doback()
    {
        Debug.Log("Back:" + typeof(T).ToString());
    }
    public virtual void OnDisable()
    {
        SingletonComponent<BackListenerManager>.Instance.RemoveListener(Instance.gameObject);
    }

    public virtual void OnDestroy()
    {
        // Clearing the cached instance lets the next Instance access find or build the view again.
        isInit = false;
        _instance= default(T);
    }
}
