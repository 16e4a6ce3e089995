/*
 * Saves the chosen vehicle in PlayerPrefs and tells listeners about it. SelectVehicle stores the
 * option's integer value under one key, then raises the static event. GetSelectedVehicle reads
 * that integer back and casts it, so it returns the first option when nothing has been saved yet.
 */
using UnityEngine;

public class VehicleSelectionManager : MonoBehaviour
{
    public const string VEHICLE_SELECTION_KEY = "selectedVehicle";

    public delegate void VehicleSelectionHandler(VehicleSelectionOption vehicleName);

    public static event VehicleSelectionHandler OnVehicleSelected;

    public enum VehicleSelectionOption
    {
        Option2012,
        Option2010,
        Option2001,
    }

    public static void SelectVehicle(VehicleSelectionOption vehicleName)
    {
        // The option's ordinal is what gets saved, so reordering the enum changes the meaning of
        // stored selections.
        int selection = (int)vehicleName;

        PlayerPrefs.SetInt(VEHICLE_SELECTION_KEY, selection);

        if (OnVehicleSelected != null)
        {
            OnVehicleSelected(vehicleName);
        }
    }

    public static VehicleSelectionOption GetSelectedVehicle()
    {
        int selection = PlayerPrefs.GetInt(VEHICLE_SELECTION_KEY);
        return (VehicleSelectionOption)selection;
    }
}
