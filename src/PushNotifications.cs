/*
 * Declares a component with no fields or behavior of its own.
 */
using UnityEngine;
using LitJson;
using uSequencer;



public class PushNotifications : MonoBehaviour {
}
