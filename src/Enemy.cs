/*
 * Drives a 2D enemy that moves, takes damage and dies. Awake sets health by environment and
 * offsets sprite sorting. Start sets the target, an optional health bar, a color snapshot and the
 * stop position, and FixedUpdate then runs Movement each physics step while the enemy is active.
 * Movement picks a pattern from mMovementType, and an active black hole overrides every pattern.
 * TakeDamage drains the shield before health and calls Die at zero. Die hides the sprites,
 * disables the colliders, and spawns the death prefab, coins and any powerup before destroying the
 * object; subclasses override the virtual hooks and share the protected fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(PVAudioSource))]
[RequireComponent(typeof(Rigidbody2D))]
public class Enemy : MonoBehaviour, IDamagable
{
	#region Variables

	#region SerializedFields

	#region Enemy Variables

	[Header("Enemy Variables")]
	[SerializeField]
	protected float mSpeed = 5;
	/// <summary>
	/// Speed actually used by the black-hole, linear, sine, random and mind-controlled patterns;
	/// Awake seeds it from mSpeed, while Kamikaze reads mSpeed directly.
	/// </summary>
	protected float mAffectedSpeed;

	[SerializeField]
	protected float mMoveCooldown = 3;

	[SerializeField]
	protected bool mCanBeMindControlled = true;

	[Range(1, 1500)]
	[SerializeField]
	protected float mHealth = 1;

	/// <summary>
	/// Set to the final starting health at the end of Awake; the Health setter clamps to it and
	/// uses it as the health bar's denominator.
	/// </summary>
	protected float mMaxHealth = 1;

	[SerializeField]
	protected bool mActive = true;

	[SerializeField]
	protected bool mDamageTextEnabled;
	[SerializeField]
	protected MovementType mMovementType;

	[SerializeField]
	[Range(0.0f, 5.0f)]
	protected float mMovementVariation;

	/// <summary>
	/// Per-enemy phase offset for sine movement, between 0 and 5 when mMovementSaltActive is set
	/// and 0 otherwise, so enemies spawned together do not bob in step.
	/// </summary>
	protected float mMovementSalt;

	[SerializeField]
	private bool mMovementSaltActive = true;

	[SerializeField]
	protected Faction mFaction;

	[SerializeField]
	protected DamageAmount mDamageAmount; //How much damage the enemy deals to the player if they get in contact
	
	[SerializeField]
	protected int mDamageAmountOverride; //How much damage the enemy deals to the player if they get in contact

	protected bool mCanBeBlackHoled = true;

	protected bool mDamageable = true;

	[SerializeField]
	protected bool mDamageOnCollision = true;

	[SerializeField]
	protected int mNumCoins = 4;

	[Tooltip("The object to spawn upon death - usually an explosion of some sort.")]
	[SerializeField]
	protected GameObject mDeathPrefab;

	[SerializeField]
	[Tooltip("These spawn on bullet hit")]
	private GameObject[] mOnHitSpawns;

	[SerializeField]
	[Tooltip("What percentage should this enemy stop moving at? Ex: 20 will stop closer to the right side of the screen. 200 to never stop.")]
	private float mStopPercentage = 200f;
	/// <summary>
	/// World x at which linear and sine movement stop advancing left, computed in Start from
	/// mStopPercentage.
	/// </summary>
	private float mStopPos = 0;

	#endregion //Enemy Variables

	#region Movement Pattern Variables

	[SerializeField]
	protected float mLastMoveTime = -50f;
	[SerializeField]
	protected float mMoveInterval;
	[SerializeField]
	protected AnimationCurve mMovementCurve;
	[SerializeField]
	protected Vector2 mMoveTarget;
	[SerializeField]
	protected float mRotSpeed = 1;
	[SerializeField]
	protected GameObject mTarget;
	[SerializeField]
	protected bool mPauseToFire;
	[SerializeField]
	protected bool mMovementIntervals = false;

	#endregion //Movement Pattern Variables

	#region Shielded Variables

	[SerializeField]
	protected SpriteRenderer[] mShields;

	/// <summary>
	/// True while the shield absorbs damage; set in Awake when mShieldStrength starts above zero
	/// and cleared once it is drained.
	/// </summary>
	protected bool mShieldsOn;

	protected SpriteRenderer[] allRends;

	#endregion //Shielded Variables

	#endregion //SerializedFields

	#region Hidden - Protected Variables

	protected bool mFlipped;
	[SerializeField]
	public GameObject PowerupDrop;

	[SerializeField]
	protected float mShieldStrength;

	/// <summary>
	/// Colors each child sprite had when UpdateColorMapping ran, used by FlashRed as the color to
	/// return to.
	/// </summary>
	protected Dictionary<SpriteRenderer, Color> mColorMap = new Dictionary<SpriteRenderer, Color>();

	protected DamageSpawner mDamageSpawner;
	protected Rigidbody2D rBody;
	protected HealthBar mHealthBar;
	protected Vector2 mForwardDirection;
	protected Vector3 mStartPos;
	protected Vector2 mObjectBounds;

	protected Animator mAnimator;

	protected PVAudioSource mAudio;

	[SerializeField]
	[Header("Enemy Sounds")]
	protected List<AudioClip> mDeathSounds;

	[SerializeField]
	protected List<AudioClip> mIdleSounds;

	protected Vector3 mSpawnPos;

	protected SpawnItemData mData;

	[SerializeField]
	protected bool mFlashRedOnDamage;

	#endregion //Hidden - Protected Variables

	/// <summary>
	/// Shared across all enemies so that each new enemy's sprites sort above those of enemies
	/// created earlier.
	/// </summary>
	static int SpawnCounter = 0;

	#endregion //Variables

	#region Properties

	public Faction Faction
	{
		get { return mFaction; }
	}

	public bool MindControlable
	{
		get { return mCanBeMindControlled; }
	}

	public bool Active
	{
		get { return mActive; }
	}

	/// <summary>
	/// Writes are clamped to 0..mMaxHealth and pushed to the health bar as a fraction, e.g. 3 of 10
	/// shows 0.3.
	/// </summary>
	protected float Health
	{
		get {
			return mHealth;
		}
		set {
			mHealth = Mathf.Clamp(value, 0, mMaxHealth);
			if(mHealthBar != null) {
				mHealthBar.AdjustHealthBar(mHealth / mMaxHealth);
			}
		}
	}

	public SpawnItemData Data
	{
		get { return mData; }
		set { mData = value; }
	}

	/// <summary>
	/// Reads through Data, so this needs Data to be assigned before use.
	/// </summary>
	public Difficulty Difficulty {
		get {
            return mData.Difficulty;
		}
	}

	#endregion //Properties

	protected virtual void Awake() {
		//Set the sprite layers to increment so they don't draw in placement order like they do now.z

		SetSpriteLayers();

		mAnimator = GetComponent<Animator>();

		mAffectedSpeed = mSpeed;

		rBody = GetComponent<Rigidbody2D>();

		mObjectBounds = GetComponent<BoxCollider2D>() != null ? GetComponent<BoxCollider2D>().size : Vector2.zero;

		// Environment bonus: an EnvironmentID above 1 adds 10 health, an ID of exactly 1 adds 5,
		// and lower IDs add nothing. It runs before mMaxHealth is captured, so the bonus becomes
		// part of full health.
		if(LevelManager.Instance.CurrentEnvironment != null)
		{
			if(LevelManager.Instance.CurrentEnvironment.Data.EnvironmentID > 1)
			{
				mHealth += 10;
			}
			else if(LevelManager.Instance.CurrentEnvironment.Data.EnvironmentID > 0)
			{
				mHealth += 5;
			}
		}

		mMaxHealth = mHealth;

		mMovementSalt = mMovementSaltActive ? UnityEngine.Random.Range(0.0f, 5.0f) : 0.0f;

		mShieldsOn = mShieldStrength > 0;

        mAudio = GetComponent<PVAudioSource>();
    }

    protected virtual void Start() {
		mTarget = Player.Instance.gameObject;

		// Creates a health bar under the child named "HealthBarSpawn" when there is one; without
		// that child the enemy still shows damage numbers but has no bar.
		if(mDamageTextEnabled) {
			Transform thisSpawn = transform.Find("HealthBarSpawn");
			if (thisSpawn != null)
			{
				GameObject healthBar = Instantiate(DamageSpawner.Instance.HealthBarPrefab, thisSpawn.position, Quaternion.identity) as GameObject;
				healthBar.GetComponent<RectTransform>().localScale = Vector3.one;
				healthBar.transform.SetParent(thisSpawn);
				healthBar.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
				mHealthBar = transform.GetComponentInChildren<HealthBar>();
			}
		}

		// Colors are snapshotted a hundredth of a second after Start rather than at once; FlashRed
		// later restores sprites to these values.
		Juice.Instance.Delay(0.01f, () => {
			UpdateColorMapping();
		}, gameObject);

		// Linear and sine movement stop at this x. With a screen x extent of 10, a percentage of
		// 20 gives 10 - 20·0.2 = 6 (near the right edge), and 200 gives 10 - 40 = -30, which is
		// past the left edge, so the enemy never stops.
		mStopPos = GameManager.Instance.ScreenExtents.x - GameManager.Instance.ScreenExtents.x * 2f * (mStopPercentage / 100f);
		mForwardDirection = transform.forward;
		mStartPos = transform.position;
		mMoveTarget = transform.position;

		// Boss enemies are registered here and removed again in OnDestroy.
		if(Data != null && Data.IsBoss) {
			LevelManager.Instance.BossEnemies.Add(this);
		}

		SetNewRandomMovePos();

		if(mIdleSounds.Count > 0) {
            mAudio.AudioSource.clip = mIdleSounds[UnityEngine.Random.Range(0, mIdleSounds.Count)];
			mAudio.AudioSource.Play();
		}

		// An enemy still right of the screen's x extent seven seconds after Start is destroyed.
		Juice.Instance.Delay(7.0f, () => {
			if(transform.position.x > GameManager.Instance.ScreenExtents.x) {
				ObjectManager.Destroy(gameObject);
			}
		}, gameObject);

		// Sine movement anchors its vertical wave to this y.
		mSpawnPos = transform.position;
	}

	protected virtual void FixedUpdate() {
		if(!mActive) {
			return;
		}

		Movement();
		Debug.DrawLine(rBody.position, rBody.position + (mForwardDirection.normalized * 2.0f), Color.green);
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D aCollider) {
		// Enemies not on the player's faction hurt the player on contact, but only while the
		// player is materialized, and they die in doing so. Player-faction enemies instead damage
		// the other enemy they touch and die only if that enemy accepted the hit, which TakeDamage
		// reports by returning true.
		if (mFaction != Faction.Player)
		{
			if (!Player.Instance.PlayerVisuals.Materialized)
			{
				return;
			}
			if (aCollider.tag.ToString() == "Player" && mDamageOnCollision) {
				Player.Instance.PlayerCombat.ForceTakeDamage(mDamageAmount, mDamageAmountOverride);
				Die();
			}
		}
		else if (aCollider.tag.ToString() != "Player" && mDamageOnCollision) {
			Enemy otherEnemy = aCollider.GetComponent<Enemy>();
			if (otherEnemy != null && otherEnemy.TakeDamage(ObjectManager.Instance.GetDamageAmount(mDamageAmount, mDamageAmountOverride), mFaction, gameObject)) {
				Die();
			}
		}
	}

	protected virtual void OnDestroy() {
		LevelManager.Instance.BossEnemies.Remove(this);
	}

	public void SpawnItem()
	{
		if (PowerupDrop != null)
		{
			Instantiate(PowerupDrop, transform.position, Quaternion.identity);
		}
	}

	/// <summary>
	/// mFlipped toggles on every call, but the scale tween starts only when no flip is in progress;
	/// the return value tells the caller whether a tween started.
	/// </summary>
	public virtual bool Flip() {
		mFlipped = !mFlipped;

		if(!mIsFlipping) {
			mIsFlipping = true;

			Vector3 newScale = new Vector3((2.0f * transform.localScale.x) * -1f, 0, 0);
			Juice.Instance.DeregisterObject(transform);

			Juice.Instance.Scale(transform, newScale, 0.25f, Juice.Instance.InvertedExponential, () => 
			{
				mIsFlipping = false;
			});

			return true;
		}

		return false;
	}

	private bool mIsFlipping;

	/// <summary>
	/// Rebuilds the renderer list from the current children and overwrites their stored colors;
	/// renderers that are no longer children keep their old entries.
	/// </summary>
	public void UpdateColorMapping() {
		allRends = GetComponentsInChildren<SpriteRenderer>();
		for(int i = 0; i < allRends.Length; i++) {
			mColorMap[allRends[i]] = allRends[i].color;
		}
	}

	public bool IsFlipped
	{
		get { return transform.localScale.x > 0; }
	}

	/// <summary>
	/// Tints each given renderer, or by default every renderer from UpdateColorMapping, to red over
	/// half of aTime and back over the other half. Null and inactive renderers are skipped. The
	/// return color comes from mColorMap when it has one, so a flash started mid-flash fades back
	/// to the stored color rather than to a red tint.
	/// </summary>
	protected virtual void FlashRed(float aTime, SpriteRenderer[] aSpriteRenderers = null) {
		if(!mFlashRedOnDamage) {
			return;
		}

		aSpriteRenderers = aSpriteRenderers == null ? allRends : aSpriteRenderers;

		if(aSpriteRenderers == null) {
			return;
		}

		for(int i = 0; i < aSpriteRenderers.Length; i++) {
			if(aSpriteRenderers[i] == null || !aSpriteRenderers[i].gameObject.activeSelf) {
				continue;
			}

			SpriteRenderer thisRend = aSpriteRenderers[i];
			Juice.Instance.DeregisterObject(thisRend, null);

			Color thisColor = !mColorMap.ContainsKey(thisRend) ? thisRend.color : mColorMap[thisRend];
			Juice.Instance.DeregisterObject(thisRend, () => {
				Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, Color.red, true, () => {
					Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, thisColor, true, null);
				});
			});
		}
	}

	private void SetSpriteLayers()
	{
		// Every renderer, including inactive ones, gets the same offset, and the counter then
		// grows by the renderer count. An enemy with 3 renderers at counter 0 adds 0 and leaves
		// the counter at 3, so the next enemy adds 3.
		int magicNumber = SpawnCounter;
		foreach (SpriteRenderer spr in GetComponentsInChildren<SpriteRenderer>(true)) {
			spr.sortingOrder += magicNumber;
			SpawnCounter++;
		}
	}

    /// <summary>
    /// Returns false when the black hole, the AI type or the Kamikaze fallback handles this step,
    /// and true otherwise; Jetpacker uses a true result to decide whether to emit smoke.
    /// </summary>
    protected virtual bool Movement() {
		// An active black hole pulls the enemy straight toward it at mAffectedSpeed per second and
		// skips the normal pattern.
		if(ObjectManager.Instance.BlackHoleSpawn != null && mCanBeBlackHoled) {
			Vector2 dir = (transform.position - ObjectManager.Instance.BlackHoleSpawn.transform.position).normalized;
			mMoveTarget = rBody.position - (dir * Time.deltaTime * mAffectedSpeed);
			rBody.MovePosition(mMoveTarget);
			return false;
		}

		if(mMovementType == MovementType.Linear) {
			// Each step lerps toward a point one unit to the left, so the step size scales with
			// Time.deltaTime·mAffectedSpeed until x reaches mStopPos.
			if(rBody.position.x > mStopPos)
			{
				mMoveTarget = rBody.position + new Vector2(-1.0f, 0);
				rBody.MovePosition(Vector2.Lerp(rBody.position, mMoveTarget, Time.deltaTime * mAffectedSpeed));
			}
		}

		else if(mMovementType == MovementType.Sin) {
			if(rBody.position.x > mStopPos) {
				// With the salt inactive, the phase comes from the x position plus 100 instead of
				// time.
				float mTrueSalt = mMovementSaltActive ? Time.time + mMovementSalt : transform.position.x + 100.0f;
				// The wave amplitude factor is 5/(6 - mMovementVariation): a variation of 0 gives
				// about 0.83 and a variation of 5 gives 5. The y target is then pinned to the
				// spawn y plus that factor times sin of the phase.
				mMoveTarget = rBody.position + new Vector2(-1.0f, 5.0f / (5.0f - mMovementVariation + 1.0f) * Mathf.Sin(Time.time + mTrueSalt) * 0.3f);
				mMoveTarget.y = mSpawnPos.y + Mathf.Sin(mTrueSalt) * 5.0f / (5.0f - mMovementVariation + 1.0f);
				rBody.MovePosition(Vector2.Lerp(rBody.position, mMoveTarget, Time.deltaTime * mAffectedSpeed));
			}
		}

		else if(mMovementType == MovementType.Kamikaze) {
			//Fly to target position
			if(mTarget == null && Faction == Faction.Player) //Kamikaze was explicitly called because the player was mind controlled
			{
				// A player-faction kamikaze with no target falls back to random wandering.
				mMovementType = MovementType.Random;
				return false;
			}

			mForwardDirection = (mTarget.transform.position - transform.position).normalized;
			// Moves a fixed 0.05·mSpeed per physics step toward the target, with no deltaTime
			// scaling.
			Vector2 mMoveVector = rBody.position + mForwardDirection * 0.05f * mSpeed;
			rBody.MovePosition(mMoveVector);

			// Once within 0.2 units of a player who is not materialized, the enemy switches to
			// flying straight left.
			if(Vector2.Distance(rBody.position, mTarget.transform.position) < 0.2f
				&& !Player.Instance.PlayerVisuals.Materialized) {
				mMovementType = MovementType.Linear;
			}
		}

		else if(mMovementType == MovementType.AI) {
            return false; 
			//The behaviour is elsewhere defined
		}

		else if(mMovementType == MovementType.MindControlled) {
			//Spin around
			if(Time.time - mLastMoveTime > mMoveCooldown) {
				mLastMoveTime = Time.time;
				SetNewRandomMovePos();
			}

			mForwardDirection = Vector2.Lerp(mForwardDirection, (mMoveTarget - rBody.position).normalized, Time.deltaTime * mRotSpeed);
			Vector2 mMoveVector = Vector2.Lerp(rBody.position, rBody.position + mForwardDirection, Time.deltaTime * mAffectedSpeed);

			if(Vector2.Distance(rBody.position, mMoveTarget) > 0.05f) {
				rBody.MovePosition(mMoveVector);
			}
		}

		else if(mMovementType == MovementType.Random) {
			//Spin around
			if(Time.time - mLastMoveTime > mMoveCooldown) {
				mLastMoveTime = Time.time;
				SetNewRandomMovePos();
			}

			mForwardDirection = Vector2.Lerp(mForwardDirection, (mMoveTarget - rBody.position).normalized, Time.deltaTime * mRotSpeed);
			Vector2 mMoveVector = Vector2.Lerp(rBody.position, rBody.position + mForwardDirection, Time.deltaTime * mAffectedSpeed);

			if(Vector2.Distance(rBody.position, mMoveTarget) > 0.05f) {
				rBody.MovePosition(mMoveVector);
			}
		}

		return true;
	}

	public virtual void ApplyUpgrades(UpgradeValues[] aUpgrades) {
	}

	protected virtual void SetNewRandomMovePos() {
		float mXExtent = GameManager.Instance.ScreenExtents.x; //this is world units
		float mYExtent = GameManager.Instance.ScreenExtents.y;

		// Mind-controlled enemies pick an x between the left edge and half a unit left of the
		// player, clamped to the screen, so they stay behind the player. All other types pick x
		// between 0.5 and the right edge. In both cases y ranges from the bottom edge to 70% of
		// the top.
		if(mMovementType == MovementType.MindControlled) {
			float mYRandom = UnityEngine.Random.Range(-mYExtent, mYExtent * 0.7f);
			mMoveTarget = new Vector2(UnityEngine.Random.Range(-mXExtent, Mathf.Clamp(Player.Instance.transform.position.x - 0.5f, -mXExtent, mXExtent)), mYRandom);
		} else {
			mMoveTarget = new Vector2(UnityEngine.Random.Range(0.5f, mXExtent), UnityEngine.Random.Range(-mYExtent, mYExtent * 0.7f));
		}
	}

	public virtual void Die(bool aBoss = false) {
		SpriteRenderer[] rends = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer rend in rends) {
			rend.enabled = false;
		}

		Collider2D[] mCols = GetComponents<Collider2D>();

		foreach(Collider2D mCol in mCols) {
			mCol.enabled = false;
		}

		GameObject mDeathExplosion = null;
		if(mDeathPrefab != null)
		{
			mDeathExplosion = ObjectManager.Instantiate(mDeathPrefab, transform.position, Quaternion.identity);
			SetDeathExplosionPosition(mDeathExplosion);
		}

		// The death sound plays from the spawned explosion's audio source, so it needs both a
		// death prefab and a PVAudioSource on that prefab.
		if(mDeathSounds.Count > 0 && mDeathExplosion != null) {
			PVAudioSource thisSource = mDeathExplosion.GetComponent<PVAudioSource>();

			if(mDeathSounds.Count > 0 && thisSource != null) {
				thisSource.AudioSource.clip = mDeathSounds[UnityEngine.Random.Range(0, mDeathSounds.Count)];
				thisSource.AudioSource.Play();
			}
		}

		// Coins and any powerup drop at the enemy's current position.
		GameManager.Instance.SpawnCoins(mNumCoins, transform.position, aBoss);
		Destroy(gameObject);

		mActive = false;

		SpawnItem();
	}

	public virtual void SetDeathExplosionPosition(GameObject aGameObject)
	{
		aGameObject.transform.position = transform.position;
	}

	public virtual void GetMindControlled(bool mShielded = false) {
	}

	public void SpawnDamagedEffect(GameObject aDamager, float aMagnitude = 1) {
		if(aDamager != null) {
			Rigidbody2D aRB = aDamager.GetComponent<Rigidbody2D>();
			if(aRB == null) return;

			Vector2 aVel = aRB.velocity;
			Vector2 aDir = aVel.normalized;
			Vector2 aPos = aRB.position;
			Vector2 mTarget = aPos + aVel;
			// The effect turns along the bullet's travel.
			float angle = Mathf.Atan2(aVel.y, aVel.x) * Mathf.Rad2Deg;

			if(mOnHitSpawns.Length > 0) {
				Instantiate(mOnHitSpawns[UnityEngine.Random.Range(0, mOnHitSpawns.Length)], aPos + (aDir * 0.4f), Quaternion.AngleAxis(angle, Vector3.forward));
			}
		}
	}

	public virtual bool CanSurvive(float aDamage, Faction aFaction) {
		// Reports false only when damage from another faction would bring health to zero or below;
		// damage from the enemy's own faction always counts as survivable.
		if(aFaction != mFaction && (Health - aDamage <= 0)) {
			return false;
		}

		return true;
	}

	public virtual bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null) {
		// Same-faction hits and non-damageable enemies are rejected with false; every other call
		// returns true, even when the shield absorbs the whole hit.
		if(aFaction == mFaction || !mDamageable) {
			return false;
		}

		// The shield absorbs damage first, and only the overflow reaches health. With a shield of
		// 10, a hit of 15 leaves -5 and passes 5 on; a hit of 4 leaves 6 and passes 0.
		if(mShieldsOn && mShieldStrength > 0) {
			mShieldStrength -= aDamage;
			aDamage = mShieldStrength < 0 ? Mathf.Abs(mShieldStrength) : 0;
		}

		// The shield breaks once it is drained to zero or below.
		if(mShieldStrength <= 0 && mShieldsOn) {
			mShieldsOn = false;
			for(int i = 0; i < mShields.Length; i++) {
				// Hides the parent object of each shield sprite and then calls mOnShieldBreak, if
				// one is set.
				mShields[i].transform.parent.gameObject.SetActive(false);
			}

			if(mOnShieldBreak != null) {
				mOnShieldBreak();
			}
		}

		Health -= aDamage;
		// While the shield is up, only the shield sprites flash; otherwise all mapped renderers
		// flash.
		FlashRed(0.1f, mShieldsOn ? mShields : null);

		if(aDamager == Player.Instance.gameObject) {
			// Combat XP grows by the post-shield damage, and only when the damager is the player
			// object itself.
			Player.Instance.PlayerData.CombatXP += aDamage;
		}

		if(mDamageTextEnabled) {
			DamageSpawner.Instance.Activate(transform, (int)aDamage, false);
		}

		if(aDamage > 0 && aDamager != null) {
			SpawnDamagedEffect(aDamager, 1);
		}

		// Tutorial kills are counted before Die runs.
		if(Health <= 0) {
			if (Tutorial.Instance.InTutorial)
            {
				Player.Instance.PlayerData.NumEnemiesKilled += 1;
            }
			Die();
		}

		return true;
	}

	public bool CanTakeDamage(Faction aFaction) {
		// Only player-faction damage is reported as able to hurt; the enemy's own faction is not
		// consulted.
		return aFaction == Faction.Player;
	}

	/// <summary>
	/// Optional callback invoked when the shield breaks.
	/// </summary>
	protected Action mOnShieldBreak;
}
