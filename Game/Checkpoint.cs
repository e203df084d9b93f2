/*
 * Marks a point on the bridge that vehicles must drive through. At Start it decides whether it is
 * the final checkpoint, picks a marker prefab, spawns the marker and replaces any collider with a
 * trigger capsule. Each vehicle that enters counts once. When the count reaches
 * BridgeController.VehicleRunCount the checkpoint is passed: the marker is removed and a passed
 * effect plays. At the final checkpoint the first arrival plays the goal sound, and a full pass
 * while another checkpoint is still open shows a missed-checkpoint message. Reset clears the
 * counts and restores the marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordeRel;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Vehicle/Checkpoint")]
public class Checkpoint : MonoBehaviour
{
	private bool isPassed;

	private bool isFinalCheckpoint;

	private GameObject visualizationPrefab;

	private GameObject visualizationInstance;

	private List<Vehicle> _triggeredVehicles = new List<Vehicle>();

	private void Start()
	{
		// The final checkpoint is the one with the largest plane x, the rightmost on the screen,
		// among all checkpoints the BridgeController reports.
		isFinalCheckpoint = this == GetFinalCheckpoint(SingletonInitializationBehaviour<BridgeController>.instance);
		if (isFinalCheckpoint)
		{
			visualizationPrefab = SingletonInitializationBehaviour<BridgeController>.instance.finalCheckpointVisualizationPrefab;
		}
		else
		{
			visualizationPrefab = SingletonInitializationBehaviour<BridgeController>.instance.checkpointVisualizationPrefab;
			// Region-specific markers only replace the normal one; the final checkpoint keeps its
			// own prefab in every region.
			if (SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld())
			{
				visualizationPrefab = SingletonInitializationBehaviour<BridgeController>.instance.easterworldCheckpointVisualizationPrefab;
			}
			else if (SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld())
			{
				visualizationPrefab = SingletonInitializationBehaviour<BridgeController>.instance.halloweenworldCheckpointVisualizationPrefab;
			}
		}
		// The prefab must be chosen before this, since Reset spawns the marker from it.
		Reset();
		SetCollider();
	}

	private void SetCollider()
	{
		// Only the first Collider found is removed. DestroyImmediate takes it away at once rather
		// than at frame end.
		if (gameObject.GetComponent<Collider>() != null)
		{
			DestroyImmediate(gameObject.GetComponent<Collider>());
		}
		CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
		capsuleCollider.isTrigger = true;
		capsuleCollider.radius = 0.75f;
		capsuleCollider.height = 3.5f;
		// Direction 2 is the local z axis: a 3.5-unit capsule of radius 0.75, centred 1.5 units
		// toward negative z.
		capsuleCollider.direction = 2;
		capsuleCollider.center = new Vector3(0f, 0f, -1.5f);
	}

	/// <summary>
	/// The marker is spawned only when none exists, so calling Reset after a pass brings back the
	/// marker destroyed by GivePassedFeedback.
	/// </summary>
	public void Reset()
	{
		_triggeredVehicles.Clear();
		ResetVisualization();
		isPassed = false;
	}

	private void ResetVisualization()
	{
		if (visualizationInstance == null && visualizationPrefab != null)
		{
			// The offset always comes from checkpointVisualizationPrefab's local position,
			// whichever prefab was chosen above.
			visualizationInstance = (UnityEngine.Object.Instantiate(visualizationPrefab, transform.position + SingletonInitializationBehaviour<BridgeController>.instance.checkpointVisualizationPrefab.transform.localPosition, transform.rotation) as GameObject);
		}
	}

	private int GetVehicleTriggeredCount()
	{
		return _triggeredVehicles.Count;
	}

	private void OnTriggerEnter(Collider collider)
	{
		Vehicle vehicle = collider.GetComponent<Vehicle>();
		// The Vehicle component may sit on the collider's object or on its direct parent.
		if (vehicle == null && collider.transform.parent)
		{
			vehicle = collider.transform.parent.GetComponent<Vehicle>();
		}
		// An exploded vehicle counts only when its triggerCheckpointIfExploded is set.
		if (vehicle != null && vehicle.triggerCheckpoints && (!vehicle.isExploded || vehicle.triggerCheckpointIfExploded))
		{
			OnVehicleTriggered(vehicle);
		}
	}

	private void OnVehicleTriggered(Vehicle vehicle)
	{
		BridgeController bridgeController = SingletonInitializationBehaviour<BridgeController>.instance;
		// Repeated trigger entries by the same vehicle are ignored until Reset clears the list.
		if (!_triggeredVehicles.Contains(vehicle))
		{
			_triggeredVehicles.Add(vehicle);
			// With VehicleRunCount 2, the first vehicle gives 1 >= 2, false, and the reached
			// effect; the second gives 2 >= 2, true, and the passed effect.
			isPassed = (GetVehicleTriggeredCount() >= bridgeController.VehicleRunCount);
			if (isFinalCheckpoint)
			{
				if (_triggeredVehicles.Count == 1)
				{
					SingletonInitializationBehaviour<BridgeController>.instance.PlayVehicleReachedGoalSound();
					Debug.Log("First Vehicle reached goal");
				}
				// All vehicles have reached the goal, but some other checkpoint is not passed yet.
				if (isPassed && !bridgeController.AllCheckpointsPassed())
				{
					if (SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld())
					{
						SingletonInitializationBehaviour<Ingame>.instance.ShowWinterworldCheckpointMissedMessageBox();
					}
					else if (SingletonMonoBehaviour<Easterworld>.Instance.IsCurrentRegionOfWorld())
					{
						SingletonInitializationBehaviour<Ingame>.instance.ShowEasterworldCheckpointMissedMessageBox();
					}
					else if (SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld())
					{
						SingletonInitializationBehaviour<Ingame>.instance.ShowHalloweenworldCheckpointMissedMessageBox();
					}
					else
					{
						SingletonInitializationBehaviour<Ingame>.instance.ShowCheckpointMissedMessageBox();
					}
					(UnityEngine.Object.FindObjectOfType(typeof(TutorialButtonHandler)) as TutorialButtonHandler).nextMode = TutorialButtonHandler.Mode.Simulate;
				}
			}
			// Runs for each new vehicle at any checkpoint; the method returns early unless this is
			// the final one and there are at least two vehicles.
			CheckOneVehicleReachedTheGoalTheOtherFellApartAchievement(bridgeController);
			if (isPassed)
			{
				GivePassedFeedback();
			}
			else
			{
				GiveReachedFeedback();
			}
		}
	}

	private void CheckOneVehicleReachedTheGoalTheOtherFellApartAchievement(BridgeController bridgeController)
	{
		List<Vehicle> vehicles = bridgeController._vehicles;
		if (vehicles.Count <= 1 || !isFinalCheckpoint)
		{
			return;
		}
		// If the lowest checkpoint is at plane y 3, vehicles below plane y 1 count as fallen; the
		// achievement is reported once per fallen vehicle.
		float fallenBelowY = BridgeController.CoordPlane(GetLowestCheckpoint(bridgeController).transform.position).y - 2f;
		foreach (Vehicle vehicle in vehicles)
		{
			// The implicit bool test also skips vehicles whose objects have been destroyed.
			if (vehicle && BridgeController.CoordPlane(vehicle.transform.position).y < fallenBelowY)
			{
				SingletonMonoBehaviour<Achievements>.Instance.OneVehicleReachedTheGoalTheOtherFellApart.Report();
			}
		}
	}

	private static Checkpoint GetLowestCheckpoint(BridgeController bridgeController)
	{
		// Keeps the checkpoint with the smallest world y; on a tie the earlier one stays.
		return bridgeController.GetCheckpoints().Aggregate((Checkpoint lowest, Checkpoint next) => IsABelowB(next, lowest) ? next : lowest);
	}

	private static Checkpoint GetFinalCheckpoint(BridgeController bridgeController)
	{
		List<Checkpoint> list = bridgeController.GetCheckpoints().ToList();
		// With no checkpoints the result is null, so no checkpoint becomes final.
		if (list.Count == 0)
		{
			return null;
		}
		if (list.Count == 1)
		{
			return list.First();
		}
		return list.Aggregate((Checkpoint mostRight, Checkpoint next) => IsALeftOfB(mostRight, next) ? next : mostRight);
	}

	private static bool IsABelowB(Checkpoint a, Checkpoint b)
	{
		return a.transform.position.y < b.transform.position.y;
	}

	private static bool IsALeftOfB(Checkpoint a, Checkpoint b)
	{
		// True when a lies left of b on the screen: the plane's x is the world's -x
		// (BridgeController.CoordWorld), so a has the larger world x.
		return a.transform.position.x > b.transform.position.x;
	}

	private void GiveReachedFeedback()
	{
		// After a pass the marker is gone, so no further reached effects play until Reset.
		if (visualizationInstance != null)
		{
			UnityEngine.Object.Instantiate(SingletonInitializationBehaviour<BridgeController>.instance.checkpointReachedEffectPrefab, transform.position + SingletonInitializationBehaviour<BridgeController>.instance.checkpointReachedEffectPrefab.transform.localPosition, transform.rotation);
		}
	}

	private void GivePassedFeedback()
	{
		if (visualizationInstance != null)
		{
			UnityEngine.Object.Destroy(visualizationInstance);
			visualizationInstance = null;
			UnityEngine.Object.Instantiate(SingletonInitializationBehaviour<BridgeController>.instance.checkpointPassedEffectPrefab, transform.position + SingletonInitializationBehaviour<BridgeController>.instance.checkpointPassedEffectPrefab.transform.localPosition, transform.rotation);
		}
	}

	internal bool IsPassed()
	{
		return isPassed;
	}

	private void OnDrawGizmos()
	{
	}
}
