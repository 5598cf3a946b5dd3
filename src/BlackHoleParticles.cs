using UnityEngine;

/// <summary>
/// Moves this object round a circle of radius mRadius centred on the world origin.
/// </summary>
public class BlackHoleParticles : MonoBehaviour {
	[Range(1.0f, 4.0f)]
	[SerializeField]
	private float mRadius;

	[SerializeField]
	[Range(0.03f, 1.0f)]
	private float mAngleStep;

	private float angle;

	//will set the angle of all particles same so give them an offset in their own script
	void Start() {
		angle = 0.0f;
	}
	
	// Update is called once per frame
	void Update() {
		float x = mRadius * Mathf.Cos(angle);
		float y = mRadius * Mathf.Sin(angle);
		Vector2 pos = new Vector2(x, y);

		transform.position = pos;

		// The step is per frame, not per second, so orbit speed follows frame rate; 0.1 per frame
		// at 60 fps is about one turn a second.
		angle += mAngleStep;
	}
}
