/*
 * Filter panel for the collection screen, built from the toggles under BodyPanel. On first open
 * the toggle at the given index is switched on. Any later toggle change sends the selected index
 * and its label's localization key to CollectionView and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionFilterView : ViewBase<CollectionFilterView>
{
    private Image background;

    private Button backButton;

    private Toggle[] toggles;

    public void Open(int type)
    {
        if (!isInit)
        {
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            backButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            background.sprite = AssetbundleLoader.Instance.LoadSprite("backgrounds_images", "Market_bk");
            backButton.onClick.AddListener(Close);
            toggles = transform.Find("BodyPanel").GetComponentsInChildren<Toggle>();
            Toggle[] colorToggles = toggles;
            foreach (Toggle toggle in colorToggles)
            {
                toggle.onValueChanged.AddListener((bool state) =>
                {
                    OnValueChanged(state, toggle);
                });
            }
            // This is set before the search listeners are attached, so the initial selection
            // recolours its label but does not trigger ConfirmSearch.
            toggles[type].isOn = true;
            Toggle[] searchToggles = toggles;
            foreach (Toggle searchToggle in searchToggles)
            {
                searchToggle.onValueChanged.AddListener((bool state) => ConfirmSearch());
            }
        }
        PlayerStateView.Instance.Refresh();
        base.Open(null);
    }

    private void OnValueChanged(bool state, Toggle toggle)
    {
        if (state)
        {
            // Selected labels turn black and unselected ones turn yellow.
            toggle.GetComponentInChildren<Text>().color = Utils_Color.Black_Text;
        }
        else
        {
            toggle.GetComponentInChildren<Text>().color = Utils_Color.Yellow_Text;
        }
    }

    private void ConfirmSearch()
    {
        int type = 0;
        string subType = string.Empty;
        // The last toggle found switched on wins; if none is on, type stays 0 and subType stays
        // empty.
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isOn)
            {
                type = i;
                subType = toggles[i].transform.Find("Background/Text").GetComponent<LocalizationListener>().Key;
            }
        }
        CollectionView.Instance.Refresh(type, subType);
        Close();
    }
}
