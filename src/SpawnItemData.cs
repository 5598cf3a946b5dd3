/*
 * Asset describing one spawnable thing: spawn type and patterns, prefab, icon, boss flag, spawn
 * limits and forced counts, a health override, environments, weight, behavior flags and upgrade
 * values per difficulty. Besides the public MinSpawnLevel field and the Difficulty setter, values
 * are read-only, and SpawnPattern picks a random entry on each read.
 */
using UnityEngine;

public class SpawnItemData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private SpawnType mSpawnType;

	[SerializeField]
	private EnemySpawnPattern[] mSpawnPatterns;

	[SerializeField]
	private string forcedName;

	/// <summary>
	/// Public field, editable by any code, unlike the serialized private fields around it.
	/// </summary>
	public int MinSpawnLevel;

	[SerializeField]
	private GameObject prefab;
	
	[SerializeField]
	private Sprite icon;

	[SerializeField]
	private bool isBoss;
	
	[SerializeField]
	private int limitSpawnNumber;
	
	[SerializeField]
	private int forceSpawnCount;
	
	[SerializeField]
	private int firstAppearsOnLevel;

	[SerializeField]
	private float forceMaxHealth;

	/// <summary>
	/// Defaults to true, so new assets stay active until cleared in the inspector.
	/// </summary>
	[SerializeField]
	private bool mActive = true;

	/// <summary>
	/// Not serialized, so it starts at its default value on load and only holds what code assigns
	/// through Difficulty.
	/// </summary>
	private Difficulty difficulty;

	[SerializeField, Tooltip("The environment in which this item can spawn")]
	private EnvironmentData[] environments;

	[SerializeField, Tooltip("How Likely Is This to Spawn? (1-10)"), Range(1, 10)]
	private int weight;

	[SerializeField, Tooltip("Spawn Only Once Per Level")]
	private bool spawnOnce;

	[SerializeField, Tooltip("Don't Shoot!")]
	private bool nonShooting;

	[SerializeField]
	private UpgradeValues[] easySpawnUpgrades;
	
	[SerializeField]
	private UpgradeValues[] mediumSpawnUpgrades;
	
	[SerializeField]
	private UpgradeValues[] hardSpawnUpgrades;
	#endregion
	
	#region PROPERTIES
	public bool Active
	{
		get { return mActive; }
	}
	
	public SpawnType SpawnType
	{
		get { return mSpawnType; }
	}

	public EnemySpawnPattern[] SpawnPatterns
	{
		get { return mSpawnPatterns; }
	}

	public EnemySpawnPattern SpawnPattern
	{
		// Integer Random.Range excludes the max, so the index runs 0 to Length - 1 and RoundToInt
		// changes nothing; with three patterns each has a one-in-three chance per read, and an
		// empty array gives None.
		get { return (mSpawnPatterns.Length == 0 ? EnemySpawnPattern.None : mSpawnPatterns[Mathf.RoundToInt(Random.Range(0, mSpawnPatterns.Length))]); }
	}

	public string Name
	{
		get { return name; }
	}

	public string ForcedName
	{
		get { return forcedName; }
	}
	
	public GameObject Prefab
	{
		get { return prefab; }
	}
	
	public Sprite Icon
	{
		get { return icon; }
	}

	public bool IsBoss
	{
		get { return isBoss; }
	}
	
	public int LimitSpawnNumber
	{
		get { return limitSpawnNumber; }
	}

	public int ForceSpawnCount
	{
		get { return forceSpawnCount; }
	}
	
	public int FirstAppearsOnLevel
	{
		get { return firstAppearsOnLevel; }
	}

	public float ForceMaxHealth
	{
		get { return forceMaxHealth; }
	}

	public Difficulty Difficulty
	{
		get { return difficulty; }
		set { difficulty = value; }
	}

	public EnvironmentData[] Environments
	{
		get { return environments; }
	}
	
	public int Weight
	{
		get { return weight; }
	}

	public bool SpawnOnce
	{
		get { return spawnOnce; }
	}

	public bool NonShooting
	{
		get { return nonShooting; }
	}

	public UpgradeValues[] EasySpawnUpgrades
	{
		get { return easySpawnUpgrades; }
	}
	
	public UpgradeValues[] MediumSpawnUpgrades
	{
		get { return mediumSpawnUpgrades; }
	}
	
	public UpgradeValues[] HardSpawnUpgrades
	{
		get { return hardSpawnUpgrades; }
	}
	#endregion
}
