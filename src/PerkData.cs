/*
 * Item asset that reports its Type as Perk and adds a mount point chosen in the editor.
 */
using UnityEngine;

public class PerkData : ItemData
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private PerkMountPoint mountPoint;
	#endregion
	
	#region PROPERTIES
	public override ItemType Type
	{
		get { return ItemType.Perk; }
	}

	public PerkMountPoint MountPoint
	{
		get { return mountPoint; }
	}
	#endregion
}
