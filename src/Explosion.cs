/*
 * Spawns Obj at this position, unrotated, on each press of the B key.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	[SerializeField]
	private GameObject Obj;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.B))
		{
			Instantiate(Obj, transform.position, Quaternion.identity);
		}
	}
}
