/*
 * Holds nine inspector-assigned TestSpawner references, one per asteroid size and per enemy kind;
 * the class declares no methods of its own that use them.
 */
using UnityEngine;

public class HUDSpawner : MonoBehaviour {
	[SerializeField]
	private TestSpawner asteroidSpawnerSmall;
	[SerializeField]
	private TestSpawner asteroidSpawnerMedium;
	[SerializeField]
	private TestSpawner asteroidSpawnerLarge;
	[SerializeField]
	private TestSpawner bikerSpawner;
	[SerializeField]
	private TestSpawner pirateSpawner;
	[SerializeField]
	private TestSpawner clamSpawnwer;
	[SerializeField]
	private TestSpawner ufoSpawner;
	[SerializeField]
	private TestSpawner jetpackSpawner;
	[SerializeField]
	private TestSpawner wormSpawner;
}
