/*
 * Puts localized text on this GameObject's Text component. Awake registers with
 * LocalizationManager, which fills the text at once and again whenever the language changes, and
 * OnDestroy unregisters.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationListener : MonoBehaviour
{
    [SerializeField]
    private string key = string.Empty;
    public string PerStr = string.Empty;
    public string NextStr = string.Empty;
    /// <summary>
    /// Assigning a key refreshes the text at once; a key missing from the table shows the key
    /// itself.
    /// </summary>
    public string Key
    {
        get { return key; } set
        {
            key = value;
            UpdateText(LocalizationManager.GetParam(key));
        }
    }

    private Text m_text;
    
    void Awake()
    {
        m_text = GetComponent<Text>();
        AddToManager();
    }

    /// <summary>
    /// 获取Text
    /// </summary>
    /// <returns></returns>
    public Text GetText()
    {
        return m_text;
    }

    /// <summary>
    /// 设置Text颜色
    /// </summary>
    /// <returns></returns>
    public void SetColor(Color color)
    {
        if (m_text != null)
        {
            m_text.color = color;
        }
    }
    /// <summary>
    /// 设置Text锚点
    /// </summary>
    /// <returns></returns>
    public void SetAnchor(TextAnchor Anchor)
    {
        if (m_text != null)
        {
            m_text.alignment = Anchor;
        }
    }

    public void UpdateText(string text)
    {
        if (m_text != null)
        {
            // Example: PerStr "Lv.", text "5" and NextStr "!" give "Lv.5!".
            m_text.text = PerStr + text + NextStr;
        }
    }
    void AddToManager()
    {
        LocalizationManager.Instance.AddListener(this);
    }

    void RemoveToManager()
    {
        // Unregisters only when a key is set and the manager has been initialised.
        if (Key != null && Key.Length > 0 && LocalizationManager.isInit)
        {
            LocalizationManager.Instance.RemoveListener(this);
        }
    }

    void OnDestroy()
    {
        RemoveToManager();
    }
}
