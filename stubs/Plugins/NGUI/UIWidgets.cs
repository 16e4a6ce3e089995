// Stands in for the UI library's widgets (UIWidget, UILabel, UISprite, UIFilledSprite).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Rounds only x and y, whereas NGUI also rounds the scale.
	/// </summary>
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIFilledSprite : UISprite
{
	float _fill = 1f;

	public float fillAmount
	{
		get { return _fill; }
		set { _fill = Mathf.Clamp01(value); }
	}
}
