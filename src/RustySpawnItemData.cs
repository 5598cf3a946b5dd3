/*
 * Spawn item asset that adds a Rusty stage, limited in the inspector to 1 through 3.
 */
using UnityEngine;

public class RustySpawnItemData : SpawnItemData
{
	#region EDITOR PROPERTIES
	[Header("Rusty")]
	[Range(1, 3)]
	[SerializeField]
	private int rustyStage;
	#endregion
	
	#region PROPERTIES
	public int RustyStage
	{
		get { return rustyStage; }
	}
	#endregion
}
