using UnityEngine;
using System.Collections;

public class ChaseVehicle : MonoBehaviour, ISpawnable {

	public Transform chaseTarget;
	private float chaseSpeed = 16;
	
	private bool isChasing;
	private Transform tr;
	public bool showDebugInfo;
	
	void Awake()
	{
		tr = transform;
	}

	public void OnSpawned()
	{

	}

	public void OnDespawned()
	{
		EndChase();
	}

	/// <summary>
	/// Each frame the vehicle moves a Time.deltaTime*16 share of the remaining gap, so at 60 fps
	/// about 27%. The loop ends when chasing stops or the collider is disabled.
	/// </summary>
	IEnumerator DoChase()
	{
		Collider col = collider;
		while(isChasing && col.enabled)
		{
			tr.position = Vector3.Lerp(tr.position, chaseTarget.position, Time.deltaTime * chaseSpeed);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Enables the scripted chase mode to follow a target whereever it goes, until told to stop chasing
	/// </summary>
	/// <param name="someTarget">Some target.</param>
	public void StartChase(Transform someTarget)
	{
		// This guard keeps a second DoChase coroutine from running at the same time.
		if(isChasing)
		{
            if (showDebugInfo)
            {
                Debug.Log(gameObject.name + ": StartChase() called, but already chasing!");
            }
			return;
		}
        isChasing = true;
		chaseTarget = someTarget;
		StartCoroutine( DoChase() );
	}
	
	/// <summary>
	/// Disables the scripted chase mode to follow a target whereever it goes, until told to start chasing
	/// </summary>
	public void EndChase()
	{
		isChasing = false;
		// StopAllCoroutines stops every coroutine on this component, not only DoChase.
		StopAllCoroutines();
	}
}
