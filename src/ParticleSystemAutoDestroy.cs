using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
    void Start()
    {
        //Fallback to destroy the object after the lifetime of the particle system
		if(gameObject.GetComponentInChildren<ParticleSystem>() != null)
        	ObjectManager.Destroy(gameObject, gameObject.GetComponentInChildren<ParticleSystem>().duration + gameObject.GetComponentInChildren<ParticleSystem>().startLifetime);
    }
}
