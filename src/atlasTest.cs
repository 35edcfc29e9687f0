/*
 * On Start, creates a child UI Image under this object that shows sprite skill_01 from
 * AssetbundleLoader at the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class atlasTest : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {
        CreatImage(AssetbundleLoader.Instance.LoadSprite("cards", "skill_01"));
    }

    private void CreatImage(Sprite sprite)
    {
        GameObject go = new GameObject(sprite.name);
        go.layer = LayerMask.NameToLayer("UI");
        go.transform.parent = this.transform;
        go.transform.localScale = Vector3.one;
        Image image = go.AddComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
    }
}
