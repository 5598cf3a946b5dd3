/*
 * Background object data that reports its type as Junk.
 */
using UnityEngine;

public class BGJunkData : BGObjectData {
	public override BGType Type{ get { return BGType.Junk; } }
}
