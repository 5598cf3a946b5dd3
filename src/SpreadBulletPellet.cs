/*
 * A pellet that clears its trail on restart by setting the trail time to -1. After 0.01 seconds it
 * restores the cached time and only then runs the base restart; recycling does nothing.
 */
using UnityEngine;

public class SpreadBulletPellet : DirectionalBullet {
    TrailRenderer mTrailRend;
    float mTrailTime;

    protected override void Awake()
    {
        base.Awake();
        mTrailRend = GetComponent<TrailRenderer>();
        mTrailTime = mTrailRend.time;
    }

    protected override void OnRecycleSelf()
    {
        
    }

    protected override void OnRestart()
    {
        mTrailRend.time = -1f;
        Juice.Instance.Delay(0.01f, () =>{
            mTrailRend.time = mTrailTime;
            base.OnRestart();
        });
        
    }
}
