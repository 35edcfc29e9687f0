// Stand-in for the Unity engine: UnityEngine.SceneManagement. There is one scene, built by the start
// program; loading a scene clears every object not kept with DontDestroyOnLoad and asks the start to
// build the scene again.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        /// <summary>Builds the scene's root objects; set by the start program.</summary>
        public static Action<string> SceneBuilder;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (GameObject root in Engine.Roots.Where(r => !r.dontDestroy).ToList())
                    Object.Destroy(root);
            SceneBuilder?.Invoke(sceneName);
        }
    }
}
