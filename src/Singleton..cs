/*
 * Lazily resolves one component of type T per type argument. Instance looks for an existing T in
 * the scene and otherwise creates a GameObject carrying T that survives scene loads. OnDestroy
 * clears the cached reference, so the next access searches again.
 */
using UnityEngine;

/**
 * 继承MonoBehaviour。使用泛型
 * */
public class SingletonComponent<T> : MonoBehaviour where T : Component
{
    private static T _instance;
    private static object _lock = new object();
    public static bool isInit = false;

    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When several T objects exist, the one found is cached and returned without
                    // creating another.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                       
                        isInit = true;
                    }
                }

                return _instance;
            }
        }
    }

    private static bool applicationIsQuitting = false;
    public void OnDestroy()
    {
        isInit = false;
        _instance = null;
    }
}
