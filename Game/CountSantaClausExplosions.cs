/*
 * Adds one to the player profile's Winterworld Santa Claus explosion count each time the nearest
 * ancestor Explosion fires Exploded while this component is enabled.
 */
using UnityEngine;
using TordeRel;
using System.Runtime.CompilerServices;

public class CountSantaClausExplosions : MonoBehaviour
{
	Explosion explosion;

	void Awake()
	{
		explosion = gameObject.FindFirstInAncestors<Explosion>();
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
		PlayerProfile.instance.IncrementWinterworldSantaClausExplosionCount();
	}
}
