/*
 * Puts its object on the "Obstacle" layer with the "obstacle" tag, and shows or hides its
 * renderers as it is spawned or despawned. While an object tagged with tagFilter collides with it
 * or enters it, its collider is switched off. The collider is switched back on when that collision
 * ends.
 */
using UnityEngine;


public class Obstacle : MonoBehaviour, ISpawnable
{
	public 	bool 	isDynamic;
	public 	float 	damageAmount 	= -.25f;
	public 	string 	tagFilter 		= "ground_vehicle";
	public 	string 	messageOnImpact 	= string.Empty;
	
	private Renderer[] allRenderers 		= new Renderer[ 0 ];
	
	// Use this for initialization
	void Start ()
	{
		if ( gameObject.tag != "obstacle" )
			gameObject.tag = "obstacle";
		
		gameObject.layer = LayerMask.NameToLayer( "Obstacle" );
	}
	
	public void OnSpawned()
	{
		// Dynamic obstacles skip the renderer and collider re-enable on spawn.
		if ( isDynamic )
			return;
		
		SetEnabledOnRenderers( true );
		
		if ( collider )
			collider.enabled = true;
	}
	
	public void OnDespawned()
	{
		SetEnabledOnRenderers( false );
	}
	
	void OnCollisionEnter( Collision col )
	{
		if ( col.transform.CompareTag( tagFilter ) )
			if ( collider )
				collider.enabled = false;
	}
	
	void OnTriggerEnter( Collider col )
	{
		if ( col.transform.CompareTag( tagFilter ) )
			if ( collider )
				collider.enabled = false;
	}
	
	void OnCollisionExit( Collision col )
	{
		if ( col.transform.CompareTag( tagFilter ) )
			if ( collider )
				collider.enabled = true;
	}
	
	void OnTriggerExit( Collider col )
	{
	}

	// -- private functions -- //
	private void SetEnabledOnRenderers( bool state )
	{
		// Child renderers are collected on the first call and reused after that.
		if ( allRenderers.Length < 1 )
			allRenderers = GetComponentsInChildren<Renderer>();
		
		foreach ( Renderer r in allRenderers )
			r.enabled = state;
	}
}
