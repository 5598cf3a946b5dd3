/*
 * Asset describing one level: the boss spawn data and when it appears, a warning text, difficulty,
 * length and payout, plus the cargo carried, with its name, icons and description. All values are
 * set in the editor and read-only at runtime.
 */
using UnityEngine;

public class LevelData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private SpawnItemData bossSpawn;
	
	/// <summary>
	/// The inspector slider keeps the boss spawn time between 1 and 100.
	/// </summary>
	[SerializeField, Range(1, 100)]
	private float bossSpawnTime;
	
	[SerializeField, TextArea]
	private string mWarningText;
	
	[SerializeField]
	private Difficulty difficulty;

	[SerializeField]
	private Length length;

	[SerializeField]
	private int payout;
	
	[Header("Cargo Details")]
	[SerializeField]
	private string cargoName;
	
	[SerializeField]
	private Sprite icon;
	
	[SerializeField]
	private Sprite iconColored;
	
	[SerializeField, TextArea]
	private string desc;
	#endregion
	
	#region PROPERTIES
	public SpawnItemData BossSpawn
	{
		get { return bossSpawn; }
	}
	
	public float BossSpawnTime
	{
		get { return bossSpawnTime; }
	}
	
	public string WarningText
	{
		get { return mWarningText; }
	}
	
	public Difficulty Difficulty
	{
		get { return difficulty; }
	}
	
	public Length Length
	{
		get { return length; }
	}
	
	public int Payout
	{
		get { return payout; }
	}
	
	public string CargoName
	{
		get { return cargoName; }
	}
	
	public Sprite Icon
	{
		get { return icon; }
	}
	
	public Sprite IconColored
	{
		get { return iconColored; }
	}
	
	public string Description
	{
		get { return desc; }
	}
	#endregion
}
