/*
 * A click on this object loads sceneName and unloads all scenes open now.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchScene : MonoBehaviour {

    public string sceneName;

    public void OnMouseDown()
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }
}
