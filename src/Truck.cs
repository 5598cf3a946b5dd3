/*
 * Tilts the truck with the player's vertical velocity and exposes the spawn points that
 * PlayerVisuals mounts items on. Velocity is scaled by 40 and clamped to ±9 degrees, and z eases
 * toward it quickly while x and y ease toward zero slowly.
 */
using UnityEngine;

public class Truck : MonoBehaviour 
{
    [SerializeField] private Transform mPerkSpawnPoint;
    [SerializeField] private Transform mAttachmentSpawnPoint;
    [SerializeField] private Transform mShotgunSpawnPoint;

    private float mRotationScaleFactor;
    private Vector3 currentAngle;
    private float mPlayerVerticalVelocity;
    
    public Transform PerkSpawnPoint
    {
        get { return mPerkSpawnPoint; }
    }

    public Transform AttachmentSpawnPoint
    {
        get { return mAttachmentSpawnPoint; }
    }

    public Transform ShotgunSpawnPoint
    {
        get { return mShotgunSpawnPoint; }
    }

    void Start()
    {
        currentAngle = transform.eulerAngles;
        mRotationScaleFactor = 40f;
    }

    void Update()
    {
        // A velocity of 0.1 gives a 4° tilt; a velocity of 0.5 gives 20°, clamped to 9°.
        mPlayerVerticalVelocity = Mathf.Clamp(Player.Instance.GetComponent<PlayerMovement>().VerticalVelocity * mRotationScaleFactor, -9f, 9f);

        Vector3 newAngle = new Vector3(0f, 0f, mPlayerVerticalVelocity);

        // LerpAngle takes the shortest way around 360°. z moves at 15 times the rate of x and y.
        currentAngle = new Vector3(Mathf.LerpAngle(currentAngle.x, newAngle.x, Time.deltaTime), Mathf.LerpAngle(currentAngle.y, newAngle.y, Time.deltaTime),
                                   Mathf.LerpAngle(currentAngle.z , newAngle.z, Time.deltaTime * 15f));
        
        transform.eulerAngles = currentAngle;

        
    }
}
