/*
 * A component whose Unity callbacks and OnMenuSwapped handler all have empty bodies, so it adds no
 * behavior.
 */
using UnityEngine;
using Achievement;

public class MissionMenuListener : MonoBehaviour
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }


    private void Start()
    {

    }

    private void OnMenuSwapped(GameObject menu)
	{
	}
}
