/*
 * Read-only asset pairing an icon and a description with the asset's own name for a cargo item.
 */
using UnityEngine;

public class CargoData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[Header("Item Details")]
	[SerializeField]
	private Sprite icon;

	[TextArea]
	[SerializeField]
	private string desc;
	#endregion
	
	#region PROPERTIES
	public string Name
	{
		get { return name; }
	}
	
	public Sprite Icon
	{
		get { return icon; }
	}
	
	public string Description
	{
		get { return desc; }
	}
	#endregion
}
