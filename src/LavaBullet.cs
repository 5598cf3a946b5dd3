/*
 * A bullet that kills an asteroid found on the touched collider or its children, stops reacting,
 * and destroys itself two seconds later; other bullets and everything else get the base handling.
 */
using UnityEngine;

public class LavaBullet : DirectionalBullet
{
    protected override void OnTriggerEnter2D(Collider2D aCollider)
    {
        //****Skip other bullets
        if (mActive && aCollider.GetComponent<Bullet>() == null)        
        {
            //****get asteroid collision
            Asteroid tAsteroid = aCollider.GetComponentInChildren<Asteroid>();
            
            if (tAsteroid != null)
            {
                tAsteroid.Die(false);


                //****Anims to Bullet
                ObjectManager.Destroy(gameObject, 2);

                mActive = false;
            }
            else
            {
                base.OnTriggerEnter2D(aCollider);
            }
        }
        else
        {
            base.OnTriggerEnter2D(aCollider);
        }
    }

}
