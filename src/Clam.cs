/*
 * An enemy that roams between random points on an eased speed curve and fires at the player each
 * time it arrives. It takes double damage during the one-second firing window.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Rigidbody2D))]

public class Clam : CombatEnemy 
{
	private bool mFiring = false;

	float totalDistToTarget;

	protected override void Start()
	{
		base.Start();
		OnAquireNewTargetPos(false);
	}

	protected override void ShootTarget()
	{

	}

	private void Shoot()
	{
		// Movement and turning are frozen for the shot, and the saved values come back after 1 s.
		float mOldSpeed = mAffectedSpeed;
		float mOldRotSpeed = mRotSpeed;
		mAffectedSpeed = 0;
		mRotSpeed = 0;

		mFiring = true;
		mAnimator.SetTrigger("EnemyShoot");
		Juice.Instance.Delay(1, () => 
		{ 
			mFiring = false;
			mAffectedSpeed = mOldSpeed;
			mRotSpeed = mOldRotSpeed;
		}, gameObject);
	}

	public void ShootClam()
	{
		mCurrentShotgun.Fire(Player.Instance.transform.position, 0);
	}

	protected override void OnTriggerEnter2D(Collider2D aCollider)
	{
		if(aCollider.tag.ToString() == "Player")
		{
			Player.Instance.PlayerCombat.ForceTakeDamage(mDamageAmount, 0);
			Die();
		}
	}

	protected override bool Movement()
	{
		// While a black hole exists, the clam drifts toward it at 0.4 of its speed instead of
		// roaming, and returns false.
		if(ObjectManager.Instance.BlackHoleSpawn != null)
		{
			Vector2 blackHoleNormal = (transform.position - ObjectManager.Instance.BlackHoleSpawn.transform.position).normalized;
			mMoveTarget = rBody.position - (blackHoleNormal * Time.deltaTime * mAffectedSpeed * 0.4f);
			rBody.MovePosition(mMoveTarget);
			return false;
		}
		
		float sqrDisToTarget = (mMoveTarget - rBody.position).sqrMagnitude;
		// Progress uses squared distances: with a total of 100 and 75 remaining, curTime is 0.25
		// and the sine factor about 0.71, peaking midway and near zero at either end.
		float curTime = Mathf.Clamp(Mathf.Abs((totalDistToTarget - sqrDisToTarget) / totalDistToTarget), 0.001f, 0.999f);
		float forwardForceMultiplier = Mathf.Clamp(Mathf.Sin(Mathf.PI * curTime), 0, 1);

		// Arrival means a squared distance under 2, about 1.41 units.
		if(sqrDisToTarget < 2)
		{
			OnAquireNewTargetPos(true);
			return true;
		}
		
		mForwardDirection = Vector2.Lerp(mForwardDirection, (mMoveTarget - rBody.position).normalized, Time.deltaTime * mRotSpeed);

		// The step speed is capped at a quarter of mAffectedSpeed.
		Vector2 inBetweenPos = Vector2.Lerp(rBody.position, rBody.position + mForwardDirection, Time.deltaTime * Mathf.Clamp(mAffectedSpeed * forwardForceMultiplier, 0, mAffectedSpeed / 4) );
		if(sqrDisToTarget >= 2)
		{
			rBody.MovePosition( inBetweenPos );
		}

		return true;
	}

	protected void OnAquireNewTargetPos(bool aShouldFire)
	{
		float screenExtentsX = GameManager.Instance.ScreenExtents.x;
		float screenExtentsY = GameManager.Instance.ScreenExtents.y;

		if(aShouldFire)
		    Shoot();

		Vector2 newPos = mMoveTarget;
		// Keeps picking until the new target is more than 5 units from the old one, with x from
		// minus half to the full extent and y from minus the extent to 0.7 of it.
		while(Vector2.Distance(newPos, mMoveTarget) <= 5)
		{    
			newPos = new Vector2(UnityEngine.Random.Range(-screenExtentsX/2,screenExtentsX), UnityEngine.Random.Range(-screenExtentsY, screenExtentsY*0.7f));
		}
		mMoveTarget = newPos;
		totalDistToTarget = Mathf.Abs((mMoveTarget - rBody.position).sqrMagnitude);
	}

	public override bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null)
	{
		aDamage *= (mFiring)? 2f : 1f;

		return base.TakeDamage(aDamage, aFaction, aDamager);
	}

	public void playOneShot(AudioClip aClip)
	{
		if (mAudio != null)
		{
			GetComponent<PVAudioSource>().PlayOneShot(aClip);
		}
	}
}
