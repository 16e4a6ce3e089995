// Stands in for the UI library's helper functions (NGUITools).
using UnityEngine;

public static class NGUITools
{
	// An active copy of prefab under parent, on parent's layer, with the prefab's local pose.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = prefab.transform.localPosition;
		t.localRotation = prefab.transform.localRotation;
		t.localScale = prefab.transform.localScale;
		go.layer = parent.layer;
		go.active = true;
		return go;
	}

	// No sound is made here.
	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
	}
}
