/*
 * Shows an update notice whose logo sprite is chosen by the current language code, with a button
 * that closes it; opening it also opens PlayerStateView, and closing runs any OnClose callback
 * before the base close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameUpdateView : ViewBase<GameUpdateView>
{
	public GameUpdateView() { }
		
	public void Open()
	{
		var button = transform.Find("BodyPanel/Button").GetComponent<Button>();
		var image = transform.Find("BodyPanel/Logo").GetComponent<Image>();
		// The sprite name ends in the language code, and SetNativeSize keeps its own pixel size.
		image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(string.Empty, "NewUpdate_" + LocalizationManager.GetCurrentLanguageCode());
		image.SetNativeSize();

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(Close);

		PlayerStateView.Instance.Open();
		base.Open();
	}

	public override void Close()
	{
		if (OnClose != null) OnClose();
		base.Close();
	}
}
