/*
 * Sets a floating object's motion once in Awake: gravity is turned off, and a constant force
 * applies a random spin plus a slight push along the object's own y axis.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(ConstantForce2D))]
public class SpaceJunk : MonoBehaviour {

    ConstantForce2D mConstForce;
    Rigidbody2D mRigidBody;

    void Awake()
    {
        mRigidBody = GetComponent<Rigidbody2D>();
        mRigidBody.gravityScale = 0;
        mConstForce = GetComponent<ConstantForce2D>();
        // The bounds are drawn first, one from -9 to -6 and one from 6 to 9, and the torque is
        // then drawn between them. So it can fall anywhere from -9 to 9; with bounds -7 and 8, for
        // example, it lies between -7 and 8.
        float randomTorque = Random.Range(Random.Range(-9f, -6f), Random.Range(6f, 9f));
        mConstForce.torque = randomTorque;
        // relativeForce acts in local space, so the drift direction turns as the object spins.
        Vector2 randomForce = new Vector2(0, Random.Range(Random.Range(-0.009f, -0.007f), Random.Range(0.007f, 0.009f)));
        mConstForce.relativeForce = randomForce;
    }
}
