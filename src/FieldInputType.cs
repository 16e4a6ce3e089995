/*
 * Two-member enum with implicit values: Name is 0 and Score is 1.
 */
using UnityEngine;

public enum FieldInputType{
	Name, Score
}
