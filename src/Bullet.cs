/*
 * Defines a reusable projectile that deals a rolled damage to the first damageable it touches that
 * accepts the hit, then removes itself. Screen limits shared by every bullet are set once from the
 * game's screen extents, and a bullet leaving them is marked dead and removed after 1.5 seconds.
 * Restarting a recycled bullet restores the prefab values captured in Awake.
 */
using UnityEngine;

public class Bullet : BaseRecyclable
{
	[SerializeField]
	protected GameObject mOnHitExplosion;
	[SerializeField]
	
	[Range(1.0f, 10.0f)]
	protected float mSpeed = 5f;

	[SerializeField]
	[Range(0.0f, 50.0f)]
	protected float mDamage = 1;
	
	[Range(0.0f, 4.0f)]
	[SerializeField]
	protected float mDamageVariance = 1;
	
	[SerializeField]
	public bool mIsLive = true;
	
	[SerializeField]
	protected AudioClip mBulletFireSound;

	private AudioSource aSource;

	protected bool mActive;
	protected Rigidbody2D rBody;
	protected Animator mAnimator;
	protected float finalDamage;
	protected Faction faction;
	
	/// <summary>
	/// Static, so one set of limits serves every bullet; zero means not yet computed, and the first
	/// Start fills them. With extents (8, 5): left -8, right 9, top 7, bottom -7.
	/// </summary>
	private static float mLeftLimit = 0;
	private static float mRightLimit;
	private static float mTopLimit;
	private static float mBottomLimit;

	private float mOriginalSpeed;
	private float mOriginalDamage;
	private float mOriginalDamageVariance;

	protected virtual void Awake()
	{
		aSource = GetComponent<AudioSource>();

		rBody = GetComponent<Rigidbody2D>();
		mAnimator = GetComponentInChildren<Animator>();

		// Taken before any caller changes Damage or Speed, so these stay the prefab values.
		mOriginalSpeed = mSpeed;
		mOriginalDamage = mDamage;
		mOriginalDamageVariance = mDamageVariance;
	}
	
	protected virtual void Start()
	{
		if (mLeftLimit == 0)
		{
			mLeftLimit = GameManager.Instance.ScreenExtents.x * -1f;
		}
		if (mRightLimit == 0)
		{
			mRightLimit = -1f * mLeftLimit + 1f;
		}
		if (mTopLimit == 0)
		{
			mTopLimit = GameManager.Instance.ScreenExtents.y + 2f;
		}
		if (mBottomLimit == 0)
		{
			mBottomLimit = -1f * mTopLimit;
		}

		CalculateDamage();
	}

	/// <summary>
	/// Recycled bullets return to their prefab values and roll their damage again, which undoes
	/// the turret's modifiers from their previous use.
	/// </summary>
	override protected void OnRestart(){
		mSpeed = mOriginalSpeed;
		mDamage = mOriginalDamage;
		mDamageVariance = mOriginalDamageVariance;
		CalculateDamage();
		mActive = true;

		mIsLive = true;

		ObjectManager.Instance.RegisterSpawnItem(this.gameObject);
	}
	
	protected virtual void Update()
	{
		if (mIsLive && mActive)
		{
			if (
				transform.position.x < mLeftLimit 
				|| transform.position.x > mRightLimit 
				|| transform.position.y > mTopLimit 
				|| transform.position.y < mBottomLimit
				)
			{
				mIsLive = false;
				ObjectManager.Destroy(this.gameObject, 1.5f);
			}
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D aCollider)
	{
		if(!mIsLive)
		{
			return;
		}
		if(mActive && aCollider.GetComponent<Bullet>() == null)
		{
			IDamagable dmg = (IDamagable)aCollider.GetComponentInChildren(typeof(IDamagable));
			if(dmg != null)
			{
				// Only a hit the target accepts consumes the bullet; a refused hit lets it fly on.
				if(dmg.TakeDamage(finalDamage, faction, this.gameObject))
				{
					OnHit(aCollider.gameObject);
					ObjectManager.Destroy(this.gameObject, 0f);
					mActive = false;
				}
			}
		}
	}

	public void Disapear()
	{
		ObjectManager.Destroy(this.gameObject, 0f);
		mActive = false;
	}

	/// <summary>
	/// Unlike Disapear, this also spawns the hit explosion.
	/// </summary>
	public void ForceKill(GameObject aGameObject)
	{
		OnHit(aGameObject);
		ObjectManager.Destroy(this.gameObject, 0f);
		mActive = false;
	}

	public virtual void OnFire(Vector2 aTargetPos, Faction aFaction) {
		if(aSource != null && mBulletFireSound != null)
		{
			aSource.PlayOneShot(mBulletFireSound);
		}
		mActive = true;
		faction = aFaction;
	}

	public Faction Faction {
		get {
			return faction;
		}
		set {
			faction = value;
		}
	}

	public void CalculateDamage() {
		// Rolls between mDamage plus or minus mDamageVariance and clamps to 1..5000; damage 1 with
		// variance 1 gives 0..2, which becomes 1..2.
		finalDamage = Mathf.Clamp(Random.Range(mDamage - mDamageVariance, mDamage + mDamageVariance), 1, 5000);
	}

	public virtual void OnHit(GameObject aObject){
		if(mOnHitExplosion != null)
		{
			GameObject newHit = ObjectManager.Instantiate(mOnHitExplosion, this.transform.position, Quaternion.identity);
			// The explosion object is removed one second later.
			Juice.Instance.Delay(1f, delegate() {
				ObjectManager.Destroy(newHit, 0f);
			});
		}
	}

	public float Damage {
		get {
			return mDamage;
		}

		// Setting damage rerolls finalDamage right away, so the next hit uses the new value.
		set {
			mDamage = value;
			CalculateDamage();
		}
	}

	public float Speed {
		get {
			return mSpeed;
		}

		set {
			mSpeed = value;
		}
	}

	public bool IsActive {
		get {
			return mActive;
		}
	}


}
