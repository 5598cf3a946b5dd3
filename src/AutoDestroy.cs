/*
 * Hands its GameObject to ObjectManager for destruction TimeToLive seconds after Start.
 */
using UnityEngine;
public class AutoDestroy : MonoBehaviour
{
    [SerializeField]
    private float TimeToLive = 1;

    void Start()
    {
        ObjectManager.Destroy(gameObject, TimeToLive);
    }
}
