/*
 * A view with no behavior of its own; its enable hook is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskView : ViewBase<MaskView>
{
	public override void OnEnable ()
	{

	}
}
