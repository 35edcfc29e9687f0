/// <summary>
/// Shows a support prompt whose image and buttons are set up on first open. The buy button opens
/// hero selection with the id 1006, tries to close the mode view and then closes this prompt. The
/// close button and the back action both close it.
/// </summary>
public class SupportView : ViewBase<SupportView>
{
	private UnityEngine.UI.Image BackImage;

	private UnityEngine.UI.Button Button_buy;

	private UnityEngine.UI.Button Button_Close;

	public override void Open(UnityEngine.Events.UnityAction OnInit = null)
	{
		if (!ViewBase<SupportView>.isInit)
		{
			BackImage = base.transform.Find("BodyPanel/Image").GetComponent<UnityEngine.UI.Image>();
			BackImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("Element_Big", "Tip_supportus");
			Button_buy = base.transform.Find("BodyPanel/Button").GetComponent<UnityEngine.UI.Button>();
			Button_buy.onClick.AddListener(BuyAdmiral);
			Button_Close = base.transform.Find("BodyPanel/Button_Close").GetComponent<UnityEngine.UI.Button>();
			Button_Close.onClick.AddListener(Close);
		}
		base.Open(OnInit);
	}

	public override void Close()
	{
		base.Close();
	}

	private void BuyAdmiral()
	{
		ViewBase<HeroSelectView>.Instance.Open(null, 1006);
		ViewBase<ModeView>.TryClose();
		Close();
	}

	public override void Doback()
	{
		Close();
		base.Doback();
	}
}
