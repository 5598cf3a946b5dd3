/*
 * Read-only asset describing a background object: three prefab variants and a description, all set
 * in the editor. Subclasses override Type to report their category, and this base reports Junk.
 */
using UnityEngine;

public class BGObjectData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	protected GameObject farPrefab;
	
	[SerializeField]
	protected GameObject midPrefab;
	
	[SerializeField]
	protected GameObject regPrefab;
	
	[SerializeField, Tooltip("Adds what this background object looks like"), TextArea(5, 10)]
	protected string desc;
	#endregion

	#region PROPERTIES
	/// <summary>
	/// Returns the asset's own Unity object name.
	/// </summary>
	public string Name
	{
		get { return name; }
	}
	
	public GameObject FarPrefab
	{
		get { return farPrefab; }
	}
	
	public GameObject MidPrefab
	{
		get { return midPrefab; }
	}
	
	public GameObject RegPrefab
	{
		get { return regPrefab; }
	}

	public string Description
	{
		get { return desc; }
	}

	public virtual BGType Type
	{
		get { return BGType.Junk; }
	}
	#endregion
}
