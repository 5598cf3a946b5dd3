/*
 * Asset grouping several spawn items under one difficulty, with a spawn-once flag, a weight and a
 * cooldown in seconds, all set in the editor and read-only.
 */
using UnityEngine;

public class SpawnGroupData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private Difficulty difficulty;

	[SerializeField]
	private SpawnItemData[] spawnItemDatas;

	[SerializeField, Tooltip("Spawn Only Once Per Level")]
	private bool spawnOnce;

	/// <summary>
	/// Inspector sliders keep the weight and the cooldown between 1 and 10.
	/// </summary>
	[Tooltip("How Likely Is This to Spawn? (1-10)")]
	[SerializeField, Range(1, 10)]
	private int weight;

	[SerializeField, Tooltip("Cooldown in seconds (1-10)"), Range(1, 10)]
	private int cooldown;
	#endregion

	#region PROPERTIES
	public string Name
	{
		get { return name; }
	}
	
	public Difficulty Difficulty
	{
		get { return difficulty; }
	}

	public SpawnItemData[] SpawnItemDatas
	{
		get { return spawnItemDatas; }
	}

	public bool SpawnOnce
	{
		get { return spawnOnce; }
	}

	public int Weight
	{
		get { return weight; }
	}

	public int Cooldown
	{
		get { return cooldown; }
	}
	#endregion
}
