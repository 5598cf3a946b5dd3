/*
 * Adds shooting to an enemy: Awake spawns a gun from item data under the spawn transform, Start
 * applies difficulty upgrades, and each FixedUpdate fires through ShootTarget while active. Firing
 * comes in bursts: shooting time builds up to mMaxShootingTime, then a cooldown of mCooldownLength
 * blocks it. In scrollbar movement the enemy heads for a mount point near the right screen edge
 * and, with limited range, shoots only when vertically near the player. Mind control switches it
 * to the player's faction, recolours it, retargets the nearest enemy, adds half its max health and
 * kills it 25 seconds later.
 */
using UnityEngine;

public class CombatEnemy : Enemy {

	[SerializeField]
	[Header("Combat Enemy Variables")]
	protected ItemData mShotgunData;
	[SerializeField]
	protected float mAccuracy = .85f;
	[SerializeField]
	protected Transform mShotgunSpawn;
	[SerializeField]
	[Range(0f, 5f)]
	protected float mCooldownLength = 1f;
	[Tooltip("This is the number of seconds we can continuously shoot before a cooldown occurs")]
	[Range(0.1f, 10f)]
	[SerializeField]
	protected float mMaxShootingTime = 5f;
	[SerializeField]
	protected bool mCanMoveAndShoot = true;
	[SerializeField]
	protected bool mShootAtPlayer = true;
	[SerializeField]
	protected bool mLimitedShootingRange = true;

	[SerializeField]
	public bool mShootingActive = true;
	[SerializeField]
	private AudioClip mShotSound;

	protected Item mShotgun;
	protected bool mCanShoot = true;
	protected Transform mShield;
	protected Shotgun mCurrentShotgun;

	protected Vector3 mMountPos;

	/// <summary>
	/// Seconds spent shooting in the current burst; reset to 0 when a cooldown starts.
	/// </summary>
	protected float mShootingMaxTimer;
	protected float mShootOffset;
	protected bool mCoolingDown;
	protected float mRangeToPlayer = 5f;
	protected bool mMovingToMount;
	protected Vector2 mMountPosOverride;
	protected bool mMoveToMountY = true;
	protected GameObject mShotgunSpawnObject;
	[SerializeField]
	private bool mFirstItemShoots;
	/// <summary>
	/// While true, the base Shoot does nothing; BossEnemy's RumbleCharge sets it.
	/// </summary>
	public bool mForceStopFire = false;

	[SerializeField]
	private bool mLinkFireToAnims = false;

	public bool MoveToMountY {
		get {
			return mMoveToMountY;
		}

		set {
			mMoveToMountY = value;
		}
	}

	/// <summary>
	/// Clamped to 0 to 2; Drone's spread range of minus two plus this to two minus this shrinks to
	/// nothing at 2.
	/// </summary>
	protected float Accuracy {
		get {
			return Mathf.Clamp(mAccuracy, 0, 2);
		}
	}

	protected override void Awake() {
		base.Awake();

		mShield = transform.FindChild("MCShield");
		// Needs mShotgunSpawn and mShotgunData set, which is why Drone chooses its type before
		// calling base Awake.
		SwapShotgun(mShotgunData);
	}

	/// <summary>
	/// Replaces any gun spawned earlier, parents the new one at the spawn point with zero local
	/// offset, and links its Shotgun to the item and this enemy's faction.
	/// </summary>
	protected void SwapShotgun(ItemData aShotgunData) {
		if (mShotgunSpawnObject != null) {
			Destroy(mShotgunSpawnObject);
		}
		mShotgun = new Item(aShotgunData);
		mShotgunSpawnObject = mShotgun.Spawn(mShotgunSpawn.position, Quaternion.identity);
		mShotgunSpawnObject.transform.parent = mShotgunSpawn;
		mShotgunSpawnObject.transform.localPosition = Vector3.zero;
		mCurrentShotgun = mShotgunSpawnObject.GetComponent<Shotgun>();
		mCurrentShotgun.Item = mShotgun;
		mCurrentShotgun.Faction = mFaction;
	}

	protected override void Start() {
		base.Start();

		if (mData != null) {
			switch (mData.Difficulty) {
				case global::Difficulty.Easy:
					ApplyUpgrades(mData.EasySpawnUpgrades);
					break;
				case global::Difficulty.Medium:
					ApplyUpgrades(mData.MediumSpawnUpgrades);
					break;
				case global::Difficulty.Hard:
					ApplyUpgrades(mData.HardSpawnUpgrades);
					break;
				default:
					break;
			}
		}

		if (mData != null && mData.NonShooting) {
			// Non-shooting enemies drop one coin fewer, kept within 0 to 100.
			mNumCoins = Mathf.Clamp(mNumCoins - 1, 0, 100);
			mShootingActive = false;
		}
	}

	protected override void FixedUpdate() {
		base.FixedUpdate();

		if (!mActive) {
			return;
		}

		if (mShootingActive) {
			ShootTarget();
		}

		if (mMovementType == MovementType.Scrollbar && mLimitedShootingRange) {
			if (!mCoolingDown) {
				// Only within mRangeToPlayer units vertically of the player; the value is left
				// alone during a cooldown.
				mCanShoot = Mathf.Abs(transform.position.y - Player.Instance.transform.position.y) < mRangeToPlayer ? true : false;
			}
		}
	}

	protected override bool Movement() {
		// An enemy that cannot move and shoot stays still while it may shoot, and reports false.
		if (!mCanMoveAndShoot && mCanShoot) {
			return false;
		}

		base.Movement();

		if (mMovementType == MovementType.Scrollbar) {
			// A new mount move starts when none is running or Juice no longer tracks this
			// transform.
			if (!mMovingToMount || !Juice.Instance.ObjectRegistered(transform)) {
				mMovingToMount = true;
				GetMountPos();

				mMountPos = new Vector3(GameManager.Instance.ScreenExtents.x - Random.Range(1f, 2f), mMoveToMountY ? mTarget.transform.position.y : Random.Range(-GameManager.Instance.ScreenExtents.y, GameManager.Instance.ScreenExtents.y), 0);

				// Only non-zero override components replace the computed coordinate, so an
				// override cannot place the mount at exactly 0.
				if (mMountPosOverride != new Vector2()) {
					if (mMountPosOverride.x != 0) {
						mMountPos.x = mMountPosOverride.x;
					}

					if (mMountPosOverride.y != 0) {
						mMountPos.y = mMountPosOverride.y;
					}
				}

				// The move takes 4.5 minus the speed in seconds: speed 2 gives 2.5 seconds.
				Juice.Instance.MoveTo(rBody.transform, 4.5f - mAffectedSpeed, mMountPos, false, mMovementCurve, () => {
					mMovingToMount = false;
				});
			}
		}

		return true;
	}

	/// <summary>
	/// A speed of -5 means keep the current speed.
	/// </summary>
	public void ControlMovement(MovementType aMovementType, float aSpeed = -5) {
		if (aSpeed != -5) {
			mAffectedSpeed = aSpeed;
		}

		mMovementType = aMovementType;
	}

	public virtual void FirstSpawnItem() {
		Juice.Instance.Delay(1f, () => {
			if (mFirstItemShoots) {
				mShootingActive = true;
			}
		});
	}

	/// <summary>
	/// Accuracy and cooldown scale by the modifier as a fraction: 0.2 accuracy on 0.85 gives 1.02,
	/// and a 0.2 reduction on a 1 second cooldown gives 0.8. Every upgrade of any type also goes to
	/// the current gun.
	/// </summary>
	public override void ApplyUpgrades(UpgradeValues[] aUpgrades) {
		base.ApplyUpgrades(aUpgrades);

		foreach (UpgradeValues v in aUpgrades) {
			switch (v.Type) {
				case UpgradeType.Accuracy:
					mAccuracy += mAccuracy * v.ModifierValue;
					break;
				case UpgradeType.CooldownReduction:
					mCooldownLength -= mCooldownLength * v.ModifierValue;
					break;
			}

			mCurrentShotgun.ApplyUpgrade(v);
		}
	}

	public static bool HasParameter(string aParamName, Animator aAnimator) {
		if (aAnimator == null) {
			return false;
		}

		foreach (AnimatorControllerParameter param in aAnimator.parameters) {
			if (param.name == aParamName) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Fires at once unless firing is linked to animations, in which case only calls made while the
	/// base layer is in the Firing state shoot.
	/// </summary>
	public virtual void Shoot(Vector2 aPos, bool aDontAnim = false) {
		if (mCanShoot && !mForceStopFire) {
			bool hasParam = HasParameter("EnemyShoot", mAnimator);
			if (mAnimator != null && hasParam) {
				mAnimator.SetTrigger("EnemyShoot");
			}

			if (mAnimator == null || !mLinkFireToAnims || !hasParam) {
				mCurrentShotgun.Fire(aPos, 0f);
			}
			else if (mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Firing")) {
				mCurrentShotgun.Fire(aPos, 0f);
			}
		}
	}

	protected virtual void ShootTarget() {
		if (!mCanShoot || mCoolingDown) {
			return;
		}

		// Shooting happens only while x is strictly inside the screen's horizontal extents.
		if (Mathf.Abs(transform.position.x) < GameManager.Instance.ScreenExtents.x) {
			if (transform.position.x > -GameManager.Instance.ScreenExtents.x) {
				if (mShootingMaxTimer >= mMaxShootingTime) {
					mCoolingDown = true;
					Juice.Instance.Delay(mCooldownLength, () => {
						mCoolingDown = false;
					});
					mShootingMaxTimer = 0f;
				}
				else {
					mShootingMaxTimer = mShootingMaxTimer + Time.deltaTime;

					// The default shot is horizontal at the enemy's height, 100 units right for
					// the player faction or when flipped, left otherwise.
					Vector3 shootAtpos = new Vector3((mFaction == global::Faction.Player || mFlipped) ? 100f : -100f, this.transform.position.y);

					if (FindTarget() != null && mShootAtPlayer) {
						// The target is aimed at only when the player is left of this enemy.
						if (Player.Instance.transform.position.x < transform.position.x) {
							Shoot(mTarget.transform.position);
							return;
						}
					}

					Shoot(shootAtpos);
				}
			}
		}
	}

	public override void GetMindControlled(bool mShielded = false) {
		if (mFaction == global::Faction.Player) {
			return;
		}

		mFaction = global::Faction.Player;
		mCurrentShotgun.Faction = mFaction;

		Vector3 a = new Vector3(transform.localScale.x * -2f, 0f, 0f);
		Juice.Instance.Scale(transform, a, 0.15f);

		ColorPaletteSprite[] cSprites = GetComponentsInChildren<ColorPaletteSprite>();
		// Takes the colour palette of the player's current truck.
		ColorPaletteData colorPalette = ((TruckData)Player.Instance.PlayerData.CurrentItems[ItemType.Truck].Data).TruckColorPalette;

		foreach (ColorPaletteSprite cs in cSprites) {
			cs.ColorPalette = colorPalette;
		}

		UpdateColorMapping();

		mMovementType = MovementType.MindControlled;
		mCanMoveAndShoot = true;
		mCanShoot = true;
		mLimitedShootingRange = false;
		gameObject.layer = LayerMask.NameToLayer("Player");
		// Retargets after 0.05 seconds, forcing a new pick.
		Juice.Instance.Delay(0.05f, () => {
			FindTarget(true);
		}, gameObject);

		ObjectManager.Instance.MindControlledTargets.Add(gameObject);

		GetMountPos();

		if (mShield != null) {
			mShield.gameObject.SetActive(true);
		}

		// Max health goes up by half and health is refilled: 40 becomes 60.
		float t = mMaxHealth * 0.5f;

		mMaxHealth += t;
		Health = mMaxHealth;

		Juice.Instance.Delay(25f, () => {
			Die(false);
		}, gameObject);
	}

	/// <summary>
	/// Mount point is 1 to 2 units inside the right edge, at the target's height in scrollbar mode
	/// with a target, else at a random height on screen.
	/// </summary>
	private void GetMountPos() {
		if (mMovementType == MovementType.Scrollbar && mTarget != null) {
			mMountPos = new Vector3(GameManager.Instance.ScreenExtents.x, Mathf.Clamp(mTarget.transform.position.y, -GameManager.Instance.ScreenExtents.y + mObjectBounds.y * 2, GameManager.Instance.ScreenExtents.y - mObjectBounds.y * 2), 0);
			mMountPos = new Vector3(GameManager.Instance.ScreenExtents.x - Random.Range(1f, 2f), mTarget.transform.position.y, 0);
		}
		else {
			mMountPos = new Vector3(GameManager.Instance.ScreenExtents.x - Random.Range(1f, 2f), Random.Range(-GameManager.Instance.ScreenExtents.y, GameManager.Instance.ScreenExtents.y), 0);
		}
	}

	/// <summary>
	/// Keeps the current target unless forced or it is an Enemy now in this faction; the
	/// replacement is the closest enemy for the player faction, otherwise the player.
	/// </summary>
	protected GameObject FindTarget(bool aForceNewTarget = false) {
		Enemy otherEnemy = (mTarget == null) ? null : mTarget.GetComponent<Enemy>();

		if (aForceNewTarget || (otherEnemy != null && otherEnemy.Faction == mFaction)) {
			mTarget = null;
		}

		if (mTarget == null) {
			if (mFaction == global::Faction.Player) {
				mTarget = ObjectManager.Instance.GetClosestEnemy(this.transform);
			}
			else {
				mTarget = Player.Instance.gameObject;
			}
		}

		return mTarget;
	}
}
