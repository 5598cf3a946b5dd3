/*
 * A hazard spinning at 60 to 120 degrees per second that holds still while the HUD shows a
 * projectile warning at its spot, then starts moving.
 */
using UnityEngine;

public class Meteor : Enemy {
    float rotateSpeed;
    float mOriginalSpeed;
    Transform t;

    [SerializeField] private float mWarningTime = 1;

    protected override void Start()
    {
        rotateSpeed = UnityEngine.Random.Range(60f, 120f);
        base.Start();

        t = transform;

        t.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward);

        // The warning lasts 0.9 to 1.1 times mWarningTime, and when it ends the speed set by
        // base.Start is restored.
        mWarningTime *= Random.Range(0.9f, 1.1f);
        mOriginalSpeed = mAffectedSpeed;
        mAffectedSpeed = 0;

        HUD.Instance.ShowWarning(mWarningTime, HUD.WarningType.Projectile, transform.position);
        Juice.Instance.Delay(mWarningTime, () => { mAffectedSpeed = mOriginalSpeed; });
    }

    // Update is called once per frame
    public void Update()
    {
        t.Rotate(new Vector3(0, 0, 1), Time.deltaTime * rotateSpeed);
    }
}
