/*
 * Grenade that explodes at a given point, spawning the explosion effect. It deals 31 damage of its
 * faction to each damageable collider within radius 5.
 */
using UnityEngine;

public class Grenade : MonoBehaviour, IUsable 
{
    [SerializeField] GameObject explosion;
    [SerializeField] Faction faction;

    public bool UseItem(Vector2 aPos = default(Vector2))
    {
		// A zero vector counts as no target, so the grenade is destroyed and the use fails. A
		// target exactly at the world origin is handled the same way.
		if (aPos == default(Vector2))
		{
			GameObject.Destroy(this.gameObject);
			
			return false;
		}
				
        GameObject.Instantiate(explosion, aPos, Quaternion.identity);
        Collider2D[] colls = Physics2D.OverlapCircleAll(aPos, 5f);

        foreach (Collider2D coll in colls)
        {
            if (coll.GetComponent<IDamagable>() != null)
            {
                coll.GetComponent<IDamagable>().TakeDamage(31f, faction, this.gameObject);
            }
        }
        return true;
    }

    // Not used
    Vector3 CalculateBezierPoint(float t, Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint)
    {
        // Lerp positions between the start and the end points
        float oneMinusT = 1f - t;
        // This computes a quadratic Bezier point. At t = 0.5 it gives 0.25 of start, plus 0.5 of
        // control, plus 0.25 of end.
        Vector3 point = oneMinusT * oneMinusT * startPosition;
        point += 2f * oneMinusT * t * controlPoint;
        point += t * t * endPosition;

        return point;
    }

}
