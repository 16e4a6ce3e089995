using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lays a run of segments end to end along +z from this object, each picked by the difficulty
/// level, and moves the oldest one to the front once the camera has passed it.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public delegate void LevelReadyEvent();
	public static event LevelReadyEvent OnPreLevelReady;
	public static event LevelReadyEvent OnLevelReady;
	public delegate void LevelRestartEvent();
	public static event LevelRestartEvent OnLevelRestart;

	/// <summary>
	/// Templates by difficulty level (the last one serves every higher level); kept inactive.
	/// </summary>
	public LevelSegment[] segmentPrefabs;
	public int segmentCount = 3;
	public LevelSegment currentLevelSegment;
	public bool debugDisableNPC;

	private List<LevelSegment> run = new List<LevelSegment>();
	private List<LevelSegment> idle = new List<LevelSegment>();
	private float nextZ;
	private bool announced;

	void Awake()
	{
		Globals.levelManager = this;
	}

	void Start()
	{
		LayOut();
		StartCoroutine(AnnounceReady());
	}

	/// <summary>
	/// Waits a frame, so every object of the scene has started before it hears the level is ready.
	/// </summary>
	IEnumerator AnnounceReady()
	{
		yield return null;
		RaiseReady();
	}

	void RestartLevel()
	{
		if (OnLevelRestart != null)
			OnLevelRestart();
		foreach (LevelSegment segment in run)
			Park(segment);
		run.Clear();
		announced = false;
		LayOut();
		RaiseReady();
	}

	/// <summary>
	/// Forwarded by the camera: the segment it enters is the current one.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		LevelSegment segment = col.transform.parent.GetComponent<LevelSegment>();
		if (segment)
			currentLevelSegment = segment;
	}

	/// <summary>
	/// Forwarded by the camera once it has passed a segment's trigger.
	/// </summary>
	void OnTriggerExit(Collider col)
	{
		if (run.Count < 2 || col.transform.parent != run[0].transform)
			return;
		LevelSegment passed = run[0];
		run.RemoveAt(0);
		Park(passed);
		SpawnNext();
	}

	/// <summary>
	/// The live segment that reaches past z, or the current one.
	/// </summary>
	public LevelSegment SegmentAt(float z)
	{
		foreach (LevelSegment segment in run)
			if (z < segment.transform.position.z + segment.length)
				return segment;
		return currentLevelSegment;
	}

	private void RaiseReady()
	{
		announced = true;
		if (OnPreLevelReady != null)
			OnPreLevelReady();
		if (OnLevelReady != null)
			OnLevelReady();
	}

	private void LayOut()
	{
		nextZ = transform.position.z;
		for (int i = 0; i < segmentCount; i++)
			SpawnNext();
		currentLevelSegment = run[0];
	}

	private void SpawnNext()
	{
		int level = Globals.playerStateRedux ? Globals.playerStateRedux.GetDifficultyLevel() : 0;
		LevelSegment prefab = segmentPrefabs[Mathf.Clamp(level, 0, segmentPrefabs.Length - 1)];
		LevelSegment segment = idle.Find(s => s.name == prefab.name);
		// A segment first laid after the announcement missed it; segments from the idle list heard it before.
		bool late = announced && !segment;
		if (segment)
		{
			idle.Remove(segment);
		}
		else
		{
			segment = ((GameObject)Instantiate(prefab.gameObject)).GetComponent<LevelSegment>();
			segment.name = prefab.name;
			segment.transform.parent = transform;
		}
		segment.transform.position = new Vector3(transform.position.x, transform.position.y, nextZ);
		segment.gameObject.active = true;
		if (late)
			segment.BroadcastMessage("OnLevelReady", SendMessageOptions.DontRequireReceiver);
		nextZ += segment.length;
		run.Add(segment);
		segment.OnSpawned();
	}

	private void Park(LevelSegment segment)
	{
		segment.OnDespawned();
		segment.gameObject.active = false;
		idle.Add(segment);
	}
}
