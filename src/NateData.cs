/*
 * Asset for a Nate: a prefab, an icon, happy and sad clips, a set of speech clips and quote
 * strings, all read-only, with Name taken from the asset's own name.
 */
using UnityEngine;

public class NateData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private GameObject prefab;
	
	[SerializeField]
	private Sprite icon;
	
	[SerializeField]
	private AudioClip happy;
	
	[SerializeField]
	private AudioClip sad;
	
	[SerializeField]
	private AudioClip[] speak;

	[SerializeField]
	private string[] quotes;
	#endregion

	#region PROPERTIES
	public string Name
	{
		get { return name; }
	}

	public GameObject Prefab
	{
		get { return prefab; }
	}

	public Sprite Icon
	{
		get { return icon; }
	}

	public AudioClip Happy
	{
		get { return happy; }
	}

	public AudioClip Sad
	{
		get { return sad; }
	}
	
	public AudioClip[] Speak
	{
		get { return speak; }
	}

	public string[] Quotes
	{
		get { return quotes; }
	}
	#endregion
}
