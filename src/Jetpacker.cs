/*
 * Jetpack enemy built on CombatEnemy. Start sets its range, shot offset and start height from the
 * difficulty. Update aims the arm and head at the player every frame. Movement adds a stronger
 * black-hole pull and emits bursts of smoke while the base movement runs.
 */
using UnityEngine;

public class Jetpacker : CombatEnemy
{
	[SerializeField]
	[Header("Jetpacker Variables")]
	private GameObject mFireArm;
	[SerializeField]
	private GameObject mHead;
	[SerializeField]
	private GameObject mSmokeParticle;
	[SerializeField]
	private Transform mSmokePosition;

	private bool mSpawningSmoke;

	Vector2 playerBounds = new Vector2();

	protected override void Start() 
	{
		base.Start();
		mCanShoot = false;

		// Harder difficulties give a larger range and a smaller shot offset. Medium and Hard also
		// start level with the player's y, while Easy and unknown values keep the y from spawn.
		switch (Difficulty)
		{
			case Difficulty.Easy:
				mRangeToPlayer = 2.5f;
				mShootOffset = 2.5f;
				break;
			case Difficulty.Medium:
				mRangeToPlayer = 3.5f;
				mShootOffset = 1.5f;
				mStartPos.y = Player.Instance.transform.position.y;
				break;
			case Difficulty.Hard:
				mRangeToPlayer = 4.5f;
				mShootOffset = 0.5f;
				mStartPos.y = Player.Instance.transform.position.y;
				break;
			default:
				mRangeToPlayer = 2.5f;
				mShootOffset = 2.5f;
				break;
		}
		MoveToMountY = false;
		// Start overrides the position to the adjusted mStartPos after the base Start has run.
		transform.position = mStartPos;
	}

	private void Update() 
	{
		// Atan2 takes x before y here, so the angle is measured from the vertical; negating it
		// turns the arm toward the player, and the head is turned a further 90 degrees.
		Vector2 mMountPos = new Vector2(mFireArm.transform.position.x - Player.Instance.transform.position.x, mFireArm.transform.position.y - Player.Instance.transform.position.y);
		float angle = Mathf.Atan2(mMountPos.x, mMountPos.y) * Mathf.Rad2Deg;

		mFireArm.transform.rotation = Quaternion.Euler(0f, 0f, -angle);
		mHead.transform.rotation = Quaternion.Euler(0f, 0f, -angle + 90);
	}

	protected override bool Movement()
	{
		// The black hole pulls this enemy 1.4 times faster than the base pull, and any Juice tween
		// on its transform is dropped first.
		if(ObjectManager.Instance.BlackHoleSpawn != null)
		{
			if(Juice.Instance.ObjectRegistered(transform))
			{
				Juice.Instance.DeregisterObject(transform);
			}
			Vector2 dir = (transform.position - ObjectManager.Instance.BlackHoleSpawn.transform.position).normalized;
			mMoveTarget = rBody.position - (dir * Time.deltaTime * mAffectedSpeed * 1.4f);
			rBody.MovePosition(mMoveTarget);
			return false;
		}

		bool retVal = base.Movement();

		// Smoke is emitted only on steps where the base movement reports normal movement, and not
		// while a burst is still alive.
		if (retVal && !mSpawningSmoke)
		{
			SpawnSmoke();
		}

		return retVal;
	}

	private void SpawnSmoke() 
	{
		mSpawningSmoke = true;
		// Three puffs are kept in this array so that the delayed fade can find them.
		GameObject[] instantiated = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject thisObj = ObjectManager.Instantiate(mSmokeParticle, mSmokePosition.position, transform.rotation);
			instantiated[i] = thisObj;

			// Each puff gets a random push of up to 10 and a spin of up to 100 a hundredth of a
			// second after it spawns.
			Juice.Instance.Delay(0.01f, () =>
			{
				thisObj.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f)));
				thisObj.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-100f, 100f), ForceMode2D.Force);
			}, null);
		}

		// After 0.3 seconds each puff fades out over 0.25 seconds and is then destroyed. The flag
		// clears right after the fades begin, so a new burst can start on the next movement step.
		Juice.Instance.Delay(0.3f, () =>
		{
			for (int i = 0; i < instantiated.Length; i++)
			{
				GameObject inst = instantiated[i];
				Juice.Instance.FadeOutSprite(inst.GetComponent<SpriteRenderer>(), 0.25f, () =>
				{
					ObjectManager.Destroy(inst);
				});
			}
			mSpawningSmoke = false;
		}, null);
	}
}
