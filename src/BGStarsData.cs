/*
 * Background object asset that reports its Type as Stars.
 */
using UnityEngine;

public class BGStarsData : BGObjectData
{
	#region PROPERTIES
	public override BGType Type
	{
		get { return BGType.Stars; }
	}
	#endregion
}
