/*
 * Background object asset that reports its Type as Planet.
 */
using UnityEngine;

public class BGPlanetData : BGObjectData
{
	public override BGType Type
	{
		get { return BGType.Planet; }
	}
}
