/*
 * Runs a vehicle picker. The left and right buttons cycle an index through vehicleSelectionGroups
 * and wrap at both ends, and the play button saves the shown option and loads scene 1. Start wires
 * the button delegates and then calls RefreshSelection. That method pushes every group far back on
 * z, brings only the selected group forward, and enables play only when that group's
 * VehicleSelectorOption is unlocked. Each group root needs a VehicleSelectorOption component.
 */
using UnityEngine;

public class VehicleSelector : MonoBehaviour
{
	public DelegatingButton rightButton;
	public DelegatingButton leftButton;
	public DelegatingButton playButton;
	public Transform[] vehicleSelectionGroups;

	public int selectedVehicleGroupIndex;

	/// <summary>
	/// Groups are hidden by moving their local z to 10000 and shown at -10, so they stay active
	/// while out of view.
	/// </summary>
	private float disableZ = 10000f;
	private float enableZ = -10;


	// Use this for initialization
	void Start ()
	{
		rightButton.clickDelegate = RightButtonClicked;
		leftButton.clickDelegate = LeftButtonClicked;
		playButton.clickDelegate = PlayButtonClicked;

		RefreshSelection();
	}

	// Update is called once per frame
	void Update ()
	{		
	}

	private void DisableElement(Transform element)
	{
		Vector3 pos = element.localPosition;
		pos.z = disableZ;
		element.localPosition = pos;
	}

	private void EnableElement(Transform element)
	{
		Vector3 pos = element.localPosition;
		pos.z = enableZ;
		element.localPosition = pos;
	}

	private void RefreshSelection()
	{
		foreach (Transform vehicleSelectionRoot in vehicleSelectionGroups)
		{
			DisableElement(vehicleSelectionRoot);
		}

		// An inspector index outside 0 to Length-1 throws here.
		Transform selectedGroup = vehicleSelectionGroups[selectedVehicleGroupIndex];
		VehicleSelectorOption selectedOption = selectedGroup.gameObject.GetComponent<VehicleSelectorOption>();

		UIButton playBtn = playButton.GetComponent<UIButton>();

		if (!selectedOption.vehicleIsUnlocked)
		{
			playBtn.isEnabled = false;
		}
		else
		{
			playBtn.isEnabled = true;
		}

		EnableElement(selectedGroup);
	}

	public void RightButtonClicked()
	{
		// Wraps around: with 3 groups, index 2 goes back to 0.
		if (selectedVehicleGroupIndex == (vehicleSelectionGroups.Length - 1))
		{
			selectedVehicleGroupIndex = 0;
		}
		else
		{
			selectedVehicleGroupIndex++;
		}
		
		Debug.Log("selected vehicle index: " + selectedVehicleGroupIndex);

		RefreshSelection();
	}

	public void LeftButtonClicked()
	{
		if (selectedVehicleGroupIndex == 0)
		{
			selectedVehicleGroupIndex = vehicleSelectionGroups.Length - 1;
		}
		else
		{
			selectedVehicleGroupIndex--;
		}

		Debug.Log("selected vehicle index: " + selectedVehicleGroupIndex);

		RefreshSelection();
	}

	public void PlayButtonClicked()
	{
		Transform selectedGroup = vehicleSelectionGroups[selectedVehicleGroupIndex];
		VehicleSelectorOption selectedOption = selectedGroup.gameObject.GetComponent<VehicleSelectorOption>();

		VehicleSelectionManager.SelectVehicle(selectedOption.vehicleSelectionType);

		Application.LoadLevel(1);
	}
}
