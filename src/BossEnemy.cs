/*
 * Drives a boss on top of the combat enemy behaviour: on start it announces itself on the HUD,
 * pauses level spawning, switches to boss music and arms its charge after three seconds. Each hit
 * that lands re-checks one-shot health thresholds and sends the health fraction to the HUD. A
 * charge is a shake, a target marker at the player's captured position, and a coroutine that runs
 * out to that point and back before a cooldown re-arms it. Death is guarded against re-entry,
 * plays staggered explosions inside a collider's bounds, then finishes the base death and restores
 * spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossEnemy : CombatEnemy {

	/// <summary>
	/// Phases a boss can be in; this class itself only ever assigns Entry.
	/// </summary>
	public enum BossState {
		Entry,
		Offensive,
		Defensive,
		Exit,
	}

	[SerializeField]
	protected BossState mBossState = BossState.Entry;

	[SerializeField]
	private GameObject mExplosion;
	[SerializeField]
	private BoxCollider2D mDeathExplosionBounds;

	[SerializeField]
	private Sprite mSightsMarker;

	/// <summary>
	/// Health percentage thresholds, each paired with a flag that CheckTriggers sets once the
	/// threshold has been reported.
	/// </summary>
	protected List<Tuple<int, bool>> mHealthTriggers = new List<Tuple<int, bool>>();

	/// <summary>
	/// Starts true, so no charge is possible until Start's three-second delay clears it;
	/// ChargePlayer sets it again after each charge for mChargeCooldown seconds.
	/// </summary>
	protected bool mOnChargeCooldown = true;
	protected float mChargeCooldown = 3f;
	protected float mChargeTime = 1.5f;
	protected bool mCharging;
	/// <summary>
	/// False on the outbound leg of a charge and true on the return leg back to mOriginalPos.
	/// </summary>
	protected bool mHasHitTarget = false;
	protected Vector3 mOriginalPos;
	protected Vector3 mChargeToPos;

	protected bool aIntroText = false;

	private bool mTouchDamageOnCooldown = false;

	private bool mCanFlip = true;
	private bool mCanAction = true;

	/// <summary>
	/// Set on the first Die call so later calls return at once and the death sequence runs only
	/// once.
	/// </summary>
	private bool mIsDying;

	[SerializeField]
	private AnimationCurve aSpinCurve;

	public bool CanFlip {
		get {
			return mCanFlip;
		}

		set {
			mCanFlip = value;
		}
	}

	public bool CanAction {
		get {
			return mCanAction;
		}
		set {
			mCanAction = value;
		}
	}

	protected override void Awake() {
		base.Awake();

		mBossState = BossState.Entry;
	}

	protected override void Start() {
		base.Start();

		mCanBeMindControlled = false;
		HUD.Instance.IntroduceBoss(mData, aIntroText);
		// Spawning stays off for the fight and is turned back on in Die's delayed callback.
		LevelManager.Instance.SpawningActive = false;
		Juice.Instance.Delay(3f, () => {
			mOnChargeCooldown = false;
		});

		PlayBossMusic();
	}

	protected virtual void PlayBossMusic() {
		Music.Instance.SwitchMusic(MusicAreas.Boss);
	}

	protected virtual void Update() {
		if (mActive) {
			CheckFlip();
		}
	}

	protected virtual void CheckFlip() {
		// No turning while charging, so the facing stays fixed for the whole run out and back.
		if (mCharging || !mCanFlip) {
			return;
		}

		// Positive x scale when the player is to the left, negative otherwise; Flip runs only when
		// the scale sign disagrees.
		if (transform.position.x > Player.Instance.transform.position.x) {
			if (transform.localScale.x < 0) {
				Flip();
			}
		}
		else {
			if (transform.localScale.x > 0) {
				Flip();
			}
		}
	}

	protected override void OnTriggerEnter2D(Collider2D aCollider) {
		// A hostile boss deals forced touch damage to the player at most once per 1.5 seconds, and
		// only while the player is materialized.
		if (mFaction != global::Faction.Player) {
			if (!mTouchDamageOnCooldown) {
				if (!Player.Instance.PlayerVisuals.Materialized) {
					return;
				}

				if (aCollider.tag.ToString() == "Player" && mDamageOnCollision) {
					Player.Instance.PlayerCombat.ForceTakeDamage(mDamageAmount, mDamageAmountOverride);
					mTouchDamageOnCooldown = true;
					Juice.Instance.Delay(1.5f, () => {
						mTouchDamageOnCooldown = false;
					});
				}
			}
			return;
		}

		// A player-faction boss damages any non-player Enemy it touches, with no cooldown.
		if (aCollider.tag.ToString() != "Player" && mDamageOnCollision) {
			Enemy enemy = aCollider.GetComponent<Enemy>();

			if (enemy != null) {
				enemy.TakeDamage(ObjectManager.Instance.GetDamageAmount(mDamageAmount, mDamageAmountOverride), mFaction, gameObject);
			}
		}
	}

	/// <summary>
	/// Returns false with no animation or explosions when the explosion prefab or bounds is unset,
	/// so Die finishes at once. Otherwise the explosions are spread evenly over three seconds: with
	/// 10 they fire at 0.3, 0.6, up to 3.0 seconds. KillAll runs right away, not after the
	/// explosions.
	/// </summary>
	public bool PreDie(int numExplosions) {
		Juice.Instance.DeregisterObject(transform);

		if (mExplosion == null || mDeathExplosionBounds == null) {
			return false;
		}

		mAnimator.SetTrigger("EnemyDeath");

		float timeIncrement = 3f / numExplosions;

		Bounds bossBounds = mDeathExplosionBounds.bounds;

		for (int i = 0; i < numExplosions; i++) {
			Juice.Instance.Delay(timeIncrement, () => {
				// Offsets are random within the collider's extents and are taken from the boss's
				// position when each explosion fires; the z term cancels, so explosions spawn at z
				// 0.
				Vector3 explosionPos = new Vector3(
					Random.Range(-bossBounds.extents.x, bossBounds.extents.x),
					Random.Range(-bossBounds.extents.y, bossBounds.extents.y),
					transform.position.z);
				Instantiate(mExplosion, transform.position - explosionPos, Quaternion.identity);
			}, gameObject);

			timeIncrement += 3f / numExplosions;
		}

		ObjectManager.Instance.KillAll();

		return true;
	}

	public override bool TakeDamage(float aDamage, Faction aFaction, GameObject aDamager = null) {
		bool wasDamaged = base.TakeDamage(aDamage, aFaction, aDamager);

		if (wasDamaged) {
			CheckTriggers();

			// The index returned by CheckTriggers is not used here.
			HUD.Instance.BossHealth(mHealth / mMaxHealth);
		}

		return wasDamaged;
	}

	public override void Die(bool aBoss) {
		if (mIsDying) {
			return;
		}

		mIsDying = true;
		mActive = false;
		Player.Instance.PlayerCombat.Damageable = false;

		// PreDie runs immediately and gets 8 to 11 explosions, since the integer Random.Range
		// excludes its upper bound; the rest waits three seconds only if explosions were played.
		Juice.Instance.Delay(PreDie(Random.Range(8, 12)) ? 3f : 0f, () => {
			base.Die(true);
			Juice.Instance.Delay(1.5f, () => {
				ObjectManager.Instance.ClearAll();
			});

			HUD.Instance.BossHealthToggle(false);
			LevelManager.Instance.SpawningActive = true;
		}, gameObject);
	}

	/// <summary>
	/// Returns the first threshold in list order that has no flag set and that health has fallen to
	/// or below, setting its flag, or -1 if none. Only one fires per call: with thresholds 75 and
	/// 50 and health dropping to 40 percent, this call returns 75 and the next damage returns 50.
	/// </summary>
	protected virtual int CheckTriggers() {
		for (int i = 0; i < mHealthTriggers.Count; ++i) {
			Tuple<int, bool> p = mHealthTriggers[i];
			if (!p.Second) {
				if (mHealth / mMaxHealth * 100f <= p.First) {
					p.Second = true;
					return p.First;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// The marker is made invisible at once, fades in over aTime, holds for aTime, fades out over
	/// aTime/2 and is destroyed, spinning for aTime*2 meanwhile; with aTime 1 it lives 2.5 seconds.
	/// </summary>
	protected virtual void ShowSights(Vector2 aPos, float aTime = 1f) {
		GameObject sightsObject = new GameObject(gameObject.name + "_Sights");
		sightsObject.layer = LayerMask.NameToLayer("Glow");
		sightsObject.transform.position = aPos;
		SpriteRenderer newSpriteRend = sightsObject.AddComponent<SpriteRenderer>();
		newSpriteRend.sprite = mSightsMarker;
		newSpriteRend.color = new Color(1f, 0.1f, 0.1f);

		Juice.Instance.FadeSprite(newSpriteRend, 0f, 0f, true, () => {
			Juice.Instance.FadeSprite(newSpriteRend, aTime, 1f, true, () => {
				Juice.Instance.Delay(aTime, () => {
					Juice.Instance.FadeSprite(newSpriteRend, aTime / 2f, 0f, true, () => {
						Destroy(sightsObject);
					});
				});
			});
		});

		Juice.Instance.Spin(sightsObject.transform, aTime * 2f, 15f, new Vector3(0, 0, 1), aSpinCurve);
	}

	/// <summary>
	/// A rumble time of -1 means mChargeTime. Both charge endpoints are fixed here: the current
	/// position and the player's position now. With aCharge the charge starts halfway through the
	/// rumble, 0.75 seconds for the default 1.5, and the sights show for that half; without it,
	/// only the callback runs after the full rumble.
	/// </summary>
	protected void RumbleCharge(System.Action aCallback = null, bool aCharge = true, float aRumbleTime = -1f) {
		if (aRumbleTime == -1f) {
			aRumbleTime = mChargeTime;
		}

		mForceStopFire = true;
		mMovementType = MovementType.AI;
		mOriginalPos = transform.position;
		mCharging = true;
		mChargeToPos = Player.Instance.transform.position;
		FlashRed(aRumbleTime);
		Rumble(aRumbleTime, 0.1f);

		if (aCharge) {
			Juice.Instance.Delay(aRumbleTime * 0.5f, () => {
				StartCoroutine(ChargePlayer(aCallback));
			});
			ShowSights(mChargeToPos, aRumbleTime / 2f);
		}
		else {
			Juice.Instance.Delay(aRumbleTime, () => {
				if (aCallback != null) {
					aCallback();
				}
			});
		}
	}

	public void Rumble(float aDuration = 0.2f, float aMagnitude = 0.2f, System.Action aCallback = null) {
		StartCoroutine(CoRumble(aDuration, Mathf.Clamp(aMagnitude, 0f, 1f), aCallback));
	}

	/// <summary>
	/// Runs once per physics step at mAffectedSpeed*25 units per second; a leg ends within 1 unit
	/// of its endpoint.
	/// </summary>
	IEnumerator ChargePlayer(System.Action aCallback = null) {
		while (true) {
			Vector2 direction2 = Vector2.zero;

			if (!mHasHitTarget) {
				// The direction points from the endpoint to the boss, so subtracting it below
				// moves toward the endpoint.
				direction2 = (transform.position - mChargeToPos).normalized;
			}
			else {
				direction2 = (transform.position - mOriginalPos).normalized;
			}

			mMoveTarget = rBody.position - (direction2 * Time.deltaTime * mAffectedSpeed * 25f);
			rBody.MovePosition(mMoveTarget);

			if (!mHasHitTarget && Mathf.Abs(Vector2.Distance(rBody.position, mChargeToPos)) < 1f) {
				mHasHitTarget = true;
			}
			else if (mHasHitTarget && Mathf.Abs(Vector2.Distance(rBody.position, mOriginalPos)) < 1f) {
				// Back at the start: clears charge state, starts the cooldown, runs the callback
				// and hands movement back to Random.
				mHasHitTarget = false;
				mCharging = false;
				mOnChargeCooldown = true;

				Juice.Instance.Delay(mChargeCooldown, () => {
					mOnChargeCooldown = false;
				});
				if (aCallback != null) {
					aCallback();
				}

				mMovementType = MovementType.Random;
				mMovingToMount = false;
				yield break;
			}

			yield return new WaitForFixedUpdate();
		}
	}

	IEnumerator CoRumble(float aDuration, float aMagnitude, System.Action aCallback) {
		float elapsed = 0f;
		Vector3 originalPos = transform.position;

		while (elapsed < aDuration) {
			elapsed += Time.deltaTime;
			float percentComplete = elapsed / aDuration;
			// The damper stays 1 for the first 75 percent of the time, then falls linearly: at
			// 0.875, 4*0.875-3 is 0.5, giving 0.5. The last frame has a completion of at least 1,
			// so the damper is 0 and the boss lands exactly on originalPos.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

			// Scaled by timeScale, so a paused game shows no shake.
			float x = (Random.value * 2.0f - 1.0f) * Time.timeScale;
			float y = (Random.value * 2.0f - 1.0f) * Time.timeScale;
			x *= aMagnitude * damper;
			y *= aMagnitude * damper;

			transform.position = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

			yield return null;
		}

		if (aCallback != null) {
			aCallback();
		}
	}
}
