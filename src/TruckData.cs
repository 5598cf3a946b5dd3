/*
 * Item asset that reports its Type as Truck and adds a color palette asset for the truck.
 */
using UnityEngine;

public class TruckData : ItemData
{
	#region EDITOR PROPERTIES
	[Header("Truck Item Attributes")]
	[SerializeField]
	protected ColorPaletteData truckColorPalette;
	#endregion
	
	#region PROPERTIES
	public override ItemType Type
	{
		get { return ItemType.Truck; }
	}
	
	public ColorPaletteData TruckColorPalette
	{
		get { return truckColorPalette; }
	}
	#endregion
}
