/*
 * Serializable settings for one vehicle: prefab, mass, start offset and spacing, sound names and a
 * run count, with defaults for the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleSpecs
{
	public GameObject Prefab;

	public float Mass = 1f;

	public Vector2 StartPosOffset = new Vector2(0f, 0f);

	public float offsetBetweenVehicles = 3f;

	public string startingSound;

	public string runningSound;

	public string reachedGoalSound;

	public string explodedSound;

	public int runCount = 2;
}
