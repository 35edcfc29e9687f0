/*
 * Lists every glossary entry as a text row inside a scroll view, with the localized name coloured
 * and followed by its description; the rows and content height are built once, on the first open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlossaryView : ViewBase<GlossaryView>
{
	Image background;
	Button CloseButton;
	RectTransform contentTrans;
	int ItemCount = 0;
	public override void Open(UnityAction OnInit = null)
	{
		if (!isInit)
		{
			ItemCount = GlossaryDictionary.GetParamList().Count;
			background = transform.Find("BackgroundImage").GetComponent<Image>();
			background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");

			contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();

			CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			CloseButton.onClick.AddListener(Close);

			float offsetY = 0;
			for (int i = 0; i < ItemCount; i++)
			{
				GameObject go = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/GlossaryRowItem", Vector3.zero, Vector3.one, contentTrans);
				Glossary glossary = GlossaryDictionary.GetParamList()[i];
				Text text = go.GetComponent<Text>();
				var des = LocalizationManager.GetParam(glossary.Des);
				// Descriptions containing "[" go through the attribute converter before display.
				if (des.Contains("["))
				{
					des = AttributeInterPreter.ConvorStringAttribute(des);
				}
				// The width is set first so preferredHeight is measured at the content width; the
				// row height then becomes that height plus 10.
				text.rectTransform.sizeDelta = new Vector2((int)contentTrans.rect.size.x, 100);
				text.text = $"<color=#F7C06D>{LocalizationManager.GetParam(glossary.Name)}</color>: {des}";
				text.rectTransform.sizeDelta = new Vector2((int)contentTrans.rect.size.x, text.preferredHeight + 10);
				// Each row adds its height plus 30 of spacing: rows with preferred heights 50 and
				// 90 give 60+30 + 100+30 = 220.
				offsetY += text.rectTransform.sizeDelta.y + 30;
			}
			contentTrans.sizeDelta = new Vector2(0, offsetY);
		}

		base.Open(OnInit);
	}

	/// <summary>
	/// Back closes the view before the base back handling runs.
	/// </summary>
	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
