/*
 * Background object data that reports its type as Gas.
 */
using UnityEngine;

public class BGGasData : BGObjectData {
	public override BGType Type{ get { return BGType.Gas; } }
}
