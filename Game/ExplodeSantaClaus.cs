/*
 * When the ancestor Explosion fires Exploded, this stops the vehicle sounds and waits for the next
 * fixed update. It then spawns the prefab at this position, propels vehicles from the grandparent
 * object and plays the vehicle-exploded sound.
 */
using System.Collections;
using UnityEngine;
using TordeRel;

public class ExplodeSantaClaus : MonoBehaviour
{
	public GameObject prefab;

	TordeRel.Explosion explosion;

	void Awake()
	{
		explosion = gameObject.FindFirstInAncestors<TordeRel.Explosion>();
	}

	void OnEnable()
	{
		explosion.Exploded += OnExploded;
	}

	void OnDisable()
	{
		explosion.Exploded -= OnExploded;
	}

	void OnExploded()
	{
		StartCoroutine(AsyncExplode());
	}

	IEnumerator AsyncExplode()
	{
		BridgeController.instance.StopVehicleSounds();
		yield return new WaitForFixedUpdate();
		ExplodeVehicle();
	}

	void ExplodeVehicle()
	{
		Instantiate(prefab, transform.position, Quaternion.identity);

		// This needs the component to sit at least two levels deep in its hierarchy.
		ExplodeJuggernaut.PropelVehicles(transform.parent.parent.gameObject);

		BridgeController.instance.PlayVehicleExplodedSound(transform);
	}
}
