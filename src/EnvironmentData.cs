/*
 * Asset defining an environment: its name, DLC flag and number, description, a Nate prefab and
 * sounds, its levels, and other environments it depends on. All but EnvironmentID are serialized
 * privately and read-only.
 */
using UnityEngine;

public class EnvironmentData : ScriptableObject
{
	#region EDITOR PROPERTIES
	/// <summary>
	/// Public field, so any code can change the ID at runtime.
	/// </summary>
	public int EnvironmentID;

	[SerializeField]
	private string environmentName;
	
	[SerializeField]
	private bool dlc;
	
	[SerializeField]
	private int dlcNumber;

	[SerializeField, TextArea]
	private string desc;

	[SerializeField]
	private GameObject nate;

	[SerializeField]
	private AudioClip[] nateSounds;

	[SerializeField]
	private LevelData[] levels;
	
	[SerializeField]
	private EnvironmentData[] dependencies;
	#endregion

	#region PROPERTIES
	public string EnvironmentName
	{
		get { return environmentName; }
	}
	
	public bool DLC
	{
		get { return dlc; }
	}
	
	public int DLCNumber
	{
		get { return dlcNumber; }
	}

	public string Description
	{
		get { return desc; }
	}

	public GameObject Nate
	{
		get { return nate; }
	}

	public AudioClip[] NateSounds
	{
		get { return nateSounds; }
	}

	public LevelData[] Levels
	{
		get { return levels; }
	}
	
	public EnvironmentData[] Dependencies
	{
		get { return dependencies; }
	}
	#endregion
}
