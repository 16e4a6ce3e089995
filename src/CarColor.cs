using UnityEngine;

/// <summary>
/// Paints a traffic car with a colour from its palette.
/// </summary>
public class CarColor : MonoBehaviour
{
	public Color[] colors = new Color[] {
		new Color(0.8f, 0.1f, 0.1f), new Color(0.95f, 0.95f, 0.95f), new Color(0.1f, 0.1f, 0.1f),
		new Color(0.15f, 0.3f, 0.75f), new Color(0.6f, 0.6f, 0.62f), new Color(0.9f, 0.75f, 0.2f) };

	public void SetColor()
	{
		Renderer r = renderer ? renderer : GetComponentInChildren<Renderer>();
		if (r && colors.Length > 0)
			r.material.color = colors[Random.Range(0, colors.Length)];
	}
}
