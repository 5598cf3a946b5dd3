/*
 * Runs a drill that, once started, plays its deploy animation, turns on its particle emission and
 * damages anything damageable that stays in its trigger; its upgrades change the player's money
 * and coin settings rather than the drill itself.
 */
using UnityEngine;

public class AsteroidDrill : MonoBehaviour, IUpgradable
{
	private bool mActive;

	private Animator mAnimator;
	private ParticleSystem mParticles;

	private float damage = 5;

	/// <summary>
	/// Awake resets these player values, so an upgrade applied after it stacks on the base: upgrade
	/// 2 leaves MoneyBooster at 0 + 2 = 2.
	/// </summary>
	void IUpgradable.ApplyUpgrade(UpgradeValues aUpgrade)
	{
		if(aUpgrade.UpgradeID == 1)
		{
			Player.Instance.PlayerData.MoneyBooster = Player.Instance.PlayerData.MoneyBooster + 1;
		} else if(aUpgrade.UpgradeID == 2) {
			Player.Instance.PlayerData.MoneyBooster = Player.Instance.PlayerData.MoneyBooster + 2;
		} else if(aUpgrade.UpgradeID == 3) {
			Player.Instance.PlayerData.CoinMagnet = 8;
		}
	}

	void Awake()
	{
		mAnimator = GetComponentInChildren<Animator>();
		mParticles = transform.GetComponentInChildren<ParticleSystem>();
		ParticleSystem.EmissionModule emitter = mParticles.emission;
		emitter.enabled = false;
		Player.Instance.PlayerData.MoneyBooster = 0;
		Player.Instance.PlayerData.CoinMagnet = 1.5f;
	}

	void Start()
	{
		ActivateDrill();
		mActive = true;
	}

	protected virtual void ActivateDrill()
	{
		if(mAnimator != null)
		{
			mAnimator.SetTrigger("Deploy");
		}
		mActive = true;
		ParticleSystem.EmissionModule emitter = mParticles.emission;
		emitter.enabled = true;
	}

	protected virtual void DeactivateDrill()
	{
		mAnimator.SetTrigger("Retract");
		mActive = false;
		ParticleSystem.EmissionModule emitter = mParticles.emission;
		emitter.enabled = false;
	}

	/// <summary>
	/// Unity calls this on every physics step the contact lasts, so the 5 damage repeats each step;
	/// bullets are skipped.
	/// </summary>
	protected virtual void OnTriggerStay2D(Collider2D aCollider)
	{
		if(mActive && aCollider.GetComponent<Bullet>() == null)
		{
			IDamagable dmg = (IDamagable)aCollider.GetComponentInChildren(typeof(IDamagable));
			if(dmg != null)
			{
				dmg.TakeDamage(damage, Faction.Player, this.gameObject);
			}
		}
	}
}
