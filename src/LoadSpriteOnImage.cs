using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component that loads a sprite onto its Image
/// </summary>
public class LoadSpriteOnImage : MonoBehaviour
{
    /// <summary>
    /// The name of the sprite to load
    /// </summary>
    public string SpriteName = string.Empty;
    /// <summary>
    /// Initializes the component.
    /// </summary>
    private void Start()
    {
        Image image = GetComponent<Image>();
        if (image != null && SpriteName.Trim()!= string.Empty)
        {
           image.sprite = AssetbundleLoader.Instance.LoadSprite(string.Empty ,SpriteName);
        }
    }

}
