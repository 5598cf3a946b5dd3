/*
 * An enemy spinning at a random signed rate. On touching the player it damages them, dies and
 * calls DisruptEngine with 5.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(AudioSource))]
public class Satelite : Enemy
{
    float rotateSpeed;

    protected override void Start()
    {
        // The range's bounds are themselves random, so both speed and direction differ from one
        // instance to the next.
        rotateSpeed = UnityEngine.Random.Range(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-40f, 40f));
        base.Start();
    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * rotateSpeed);
    }

    protected override void OnTriggerEnter2D(Collider2D aCollider)
    {
        if (aCollider.tag.ToString() == "Player")
        {
            Player.Instance.PlayerCombat.ForceTakeDamage(mDamageAmount, 0);
            Die();
            Player.Instance.PlayerVisuals.DisruptEngine(5);
        }
    }
}
