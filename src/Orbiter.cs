using UnityEngine;

/// <summary>
/// Moves this object around center at a fixed radius and eases back to that radius at radiusSpeed.
/// </summary>
public class Orbiter : MonoBehaviour
{
	[SerializeField]
	public Transform center;

	[SerializeField]
	private Vector3 axis = Vector3.up;				// The axis the object rotates around
	
	[SerializeField]
	private float radius = 2.0f;					// The radius that the object will be away from the center

	[SerializeField]
	private float radiusSpeed = 0.5f;				// The movement speed when coming inwards to center on the object
	
	[SerializeField]
	private float rotationSpeed = 80.0f;			// The speed in which the object will rotate around

	/// <summary>
	/// Snaps to the radius once at start, so the first frame is not spent drifting in.
	/// </summary>
	private void Start()
	{
		if (center != null)
		{
			// Move this game object towards the desired position the first time around
			transform.position = (transform.position - center.position).normalized * radius + center.position;
		}
	}
	
	private void Update()
	{
		if (center != null)
		{
			// Spin Object around the center
			transform.RotateAround(center.position, axis, rotationSpeed * Time.deltaTime);
			
			// Move the object towards the center position, creating the illusion of rotating around the center
			Vector3 desiredPosition = (transform.position - center.position).normalized * radius + center.position;
			// Each frame the move is capped at radiusSpeed times deltaTime; at 0.5 and 60 fps that
			// is about 0.008 units.
			transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);
		}
	}
}
