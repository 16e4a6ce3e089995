using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Activates one random-ish collectible group among the children that have children of their own
/// and deactivates the collectibles of all other groups. Children without children are activated.
/// </summary>
public class DynamicCollections : MonoBehaviour, ISpawnable
{
	public bool showDebugInfo;
	
	private int prevRandomInt = -1;		// used to prevent repeat numbers
	private bool hasSpawned;			// Is the segment is ready to go (to safeguard against manual running)
	
	/// <summary>
	/// Objects that are not spawned still get a layout. hasSpawned keeps a later OnSpawned from
	/// being preceded by a second run here.
	/// </summary>
	void Awake()
	{
		if(!hasSpawned) OnSpawned();
	}
	
	public void OnSpawned()
	{
		hasSpawned = true;
		RandomizeActiveChildren();
	}
	
	public void OnDespawned()
	{
		hasSpawned = false;
	}
	
	/// <summary>
	/// Redraws until the result differs from the previous one, but only when the range holds at
	/// least two values. Random.Range excludes max.
	/// </summary>
	private int GetRandomRangeUnique(int min, int max)
	{
		int currRandomInt = Random.Range(min, max);
		while(currRandomInt == prevRandomInt && max - min > 1)
		{
			currRandomInt = Random.Range(min, max);	
		}
		prevRandomInt = currRandomInt;
		return currRandomInt;
	}
	
	private void RandomizeActiveChildren()
	{
		List<Transform> layouts = new List<Transform>();
		foreach(Transform t in transform)
		{
			// ignore things like spline rshaper
			if(t.childCount > 0) 
			{
				layouts.Add(t);
			}
			else
			{
				t.SendMessage("SetActive", true);
			}
		}
		int randCollGroup = GetRandomRangeUnique(0, layouts.Count);
		if(showDebugInfo) Debug.Log("Activating set: ["+randCollGroup+"] "+layouts[randCollGroup].name);
		
		// Every group is set each time, so a reused segment clears the group chosen before.
		for(int i = 0; i < layouts.Count; i++)
		{
			if(i == randCollGroup)
			{
				CollectibleRedux[] actives = layouts[i].gameObject.GetComponentsInChildren<CollectibleRedux>();
				if(showDebugInfo) Debug.Log("active collectibles.Length: "+actives.Length);
				foreach(CollectibleRedux cr in actives)
				{
					cr.SetActive(true);
				}
			}
			else
			{
				CollectibleRedux[] actives = layouts[i].gameObject.GetComponentsInChildren<CollectibleRedux>();
				if(showDebugInfo) Debug.Log("deactive collectibles.Length: "+actives.Length);
				foreach(CollectibleRedux cr in actives)
				{
					cr.SetActive(false);
				}
			}
		}
	}
}
