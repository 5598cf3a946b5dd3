/*
 * Sets up a jetpack boss on top of BossEnemy. It enters from off-screen right with a mount
 * position 3 to 4 units inside the edge, starts shooting after 1.5 seconds and switches to
 * scrollbar movement after 3.1 seconds. Health triggers at 75, 50, 25 and 10 call for helper
 * jetpackers, or at 10 halve the shotgun's fire rate. A shield-and-laser spawn starts 5 seconds
 * after shooting begins and reschedules itself every 8 seconds for the life of the boss.
 */
using UnityEngine;

public class JetpackBoss : BossEnemy {

	[SerializeField]
	private SpawnItemData jetpackPrefab;

	[SerializeField]
	private GameObject mShieldObject;
	[SerializeField]
	private GameObject[] mLaserObjects;

	private bool mCanSpawnShields = true;

	protected override void Start()
	{
		base.Start();
		// Each threshold is paired with false; the value that CheckTriggers returns from the base
		// class picks the reaction in the override below.
		mHealthTriggers.Add(new Tuple<int, bool>(75, false));
		mHealthTriggers.Add(new Tuple<int, bool>(50, false));
		mHealthTriggers.Add(new Tuple<int, bool>(25, false));
		mHealthTriggers.Add(new Tuple<int, bool>(10, false));
		mCurrentShotgun.FireRate = 1.0f;
		mCanShoot = false;
		mMovementType = MovementType.AI;
		mMountPosOverride = new Vector2(GameManager.Instance.ScreenExtents.x - UnityEngine.Random.Range(3.0f, 4.0f), 0);
		transform.position = new Vector2(GameManager.Instance.ScreenExtents.x + 4f, 0f);

		Juice.Instance.Delay(3.1f, () =>
		{
			mMovementType = MovementType.Scrollbar;
		}, null);

		Juice.Instance.Delay(1.5f, () =>
		{
			mCanShoot = true;
			Juice.Instance.Delay(5, () =>
			{
				SpawnShieldObject();
			}, gameObject);
		}, gameObject);
	}

	private void SwitchFireRate()
	{

	}

	protected override void ShootTarget()
	{
		base.ShootTarget();
	}

	public override void Shoot(Vector2 aPos, bool aDontAnim = false)
	{
		base.Shoot(aPos, aDontAnim);
	}

	private void SpawnHelper()
	{
		// Spawns a helper half a unit past the right screen edge at the boss's height and
		// registers it with ObjectManager.
		GameObject thisObj = Instantiate(jetpackPrefab.Prefab, 
			new Vector3(GameManager.Instance.ScreenExtents.x + 0.5f, transform.position.y), Quaternion.identity) as GameObject;
		ObjectManager.Instance.RegisterSpawnItem(thisObj);
		CombatEnemy thisEnemy = thisObj.GetComponent<CombatEnemy>();
		if (thisEnemy != null)
		{
			thisEnemy.Data = jetpackPrefab;
			// The helper gets its spawn data and is kept from moving to its mount y, so it stays
			// at the height where it spawned.
			thisEnemy.MoveToMountY = false;
		}
	}

	protected override int CheckTriggers() {
		int returnCheck = base.CheckTriggers();
		switch (returnCheck)
		{
			case 75: 
				SpawnHelper();
			break;
			case 50: 
				SpawnHelper();
			break;
			case 25: 
				SpawnHelper();
			break;
			case 10:
				mCurrentShotgun.FireRate = 0.5f;
			break;
		}
		return returnCheck;
	}

	private void Offense()
	{

	}

	private void Defense()
	{

	}

	private void SpawnShieldObject() {
		if(mCanSpawnShields) {
			// Every laser prefab and the shield are spawned at the boss's current position and
			// activated. The next spawn is scheduled whether or not mCanSpawnShields allowed this
			// one, and tying the delay to gameObject links the loop to the boss.
			for(int i = 0; i < mLaserObjects.Length; i++){
				GameObject thisLaser = GameObject.Instantiate(mLaserObjects[i]);
				thisLaser.transform.position = transform.position;
				thisLaser.gameObject.SetActive(true);
			}
			GameObject thisShield = GameObject.Instantiate(mShieldObject);
			thisShield.transform.position = transform.position;
			thisShield.gameObject.SetActive(true);
		}
		Juice.Instance.Delay(8, () => {
				SpawnShieldObject();
			}, 
			gameObject
		);
	}

	/// <summary>
	/// Sets the source's volume before playing the clip as a one-shot, so it does not interrupt the
	/// clip already on the source.
	/// </summary>
	public void playOneShot (AudioClip aClip) {
		GetComponent<PVAudioSource>().SetVolume();
		GetComponent<PVAudioSource>().AudioSource.PlayOneShot(aClip);
	}

}
