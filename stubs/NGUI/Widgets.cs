// Plain stand-in for NGUI's widgets: they hold their values; layout and drawing do nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>
	/// Empty here, like ProcessText, ResetPosition and Refresh; in NGUI these do layout work.
	/// </summary>
	public void ResizeCollider() { }
	public void UpdateAnchors() { }
	public void MarkAsChanged() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";

	public void ProcessText() { }
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIPanel : MonoBehaviour
{
	public void Refresh() { }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	public float touchDragThreshold = 40f;
}
