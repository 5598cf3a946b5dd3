/*
 * Removes this hit effect mLifeLength seconds after it first starts, and again after each restart
 * when it is reused.
 */
using UnityEngine;

public class BulletHit : BaseRecyclable {


	[SerializeField]
	private float mLifeLength = 2;
	
	// Use this for initialization
	void Start () {
		ObjectManager.Destroy(this.gameObject, mLifeLength);
	}
	
	override protected void OnRestart() {
		ObjectManager.Destroy(this.gameObject, mLifeLength);
	}
}
