/*
 * Shows or hides a collectible by toggling its collider and renderer and those of its direct
 * children. When shown, it restores the local position and scale captured in Awake. When selected
 * in the editor, it draws a translucent magenta cube gizmo.
 */
using UnityEngine;

public class CollectibleRedux : MonoBehaviour {
	
	public CollectableType TypeOfCollectible;
	public int row;
	public int column;
	public bool drawGizmos = true;
	private Vector3 startPos;
	private Vector3 startScale;
	
	// Use this for initialization
	void Awake ()
	{
		startPos = transform.localPosition;
		startScale = transform.localScale;
	}
		
	void OnDrawGizmosSelected ()
	{
		if(drawGizmos)
		{
			Color col = Color.magenta;
			Gizmos.color = new Color(col.r, col.g, col.b, 0.5f);
			Gizmos.DrawCube(transform.position, Vector3.one * 5);
		}
	}
	
	public void SetActive(bool state)
	{
		if(state)
		{
			// A zero vector counts as not captured, so a collectible placed at its parent's origin
			// is never reset.
			if(startPos != Vector3.zero) 
				transform.localPosition = startPos;
			if(startScale != Vector3.zero)
				transform.localScale = startScale;
		}
		
		if(collider) collider.enabled = state;
		if(renderer) renderer.enabled = state;
		if(transform.childCount > 0)
		{
			foreach(Transform tip in transform)
			{
				if(tip.renderer) tip.renderer.enabled = state;
				if(tip.collider) tip.collider.enabled = state;
			}
		}
	}
}
