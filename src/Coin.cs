using UnityEngine;

/// <summary>
/// Coins are used as currency in the game.
/// </summary>

[RequireComponent(typeof(PVAudioSource))]
public class Coin : BaseRecyclable
{
	[SerializeField]
	private int mValue = 1; /// How much does this coin amount to.
	private SpriteRenderer mRend; /// SpriteRenderer attached to this object.
	
	private PVAudioSource mAudio; /// Audio attached to this object.
	private float mSpeed = 3; /// Remembers how fast he should be moving.
	
	public bool IsBoss; /// Is it a boss thank? 
	private bool mIsActive = true; /// Is this coin currently available in the scene.

	/// <summary>
	/// Value of the coin.
	/// </summary>
	/// <value>The value.</value>
	public int Value
	{
		get{ return mValue; }
		set{ mValue = value;}
	}
	
	/// <summary>
	/// Unity.Awake.
	/// </summary>
	void Awake()
	{
		mRend = GetComponent<SpriteRenderer>();
		mAudio = GetComponent<PVAudioSource>();
	}
	
	/// <summary>
	/// Unity.Start.
	/// </summary>
	void Start() 
	{}
	
	/// <summary>
	/// Unity.Update.
	/// </summary>
	void Update() 
	{
		if (transform.position.x  < -GameManager.Instance.ScreenExtents.x)
		{
			ObjectManager.Destroy(gameObject,0);
		}

		if (Player.Instance.PlayerData.CoinMagnet > 0 || IsBoss)
		{
			// Attraction grows as the coin nears the player: at half the magnet range it moves at
			// twice base speed, and bosses use a fixed range of 2.
			float distanceRation = Vector3. 	Distance(transform.position, Player.Instance.transform.position)/(IsBoss ? 2 : Player.Instance.PlayerData.CoinMagnet);
			transform.position -=  (  transform.position - Player.Instance.transform.position).normalized * Time.deltaTime * mSpeed/distanceRation;
		}
		
		// Every coin also drifts left at base speed, whether or not it is attracted.
		transform.position -= new Vector3(Time.deltaTime*mSpeed, 0);
		
		// mIsActive makes sure the pickup is counted once, while the sound plays during the
		// half-second before removal.
		if (mIsActive && Vector3.Distance(Player.Instance.transform.position, transform.position) < .8f)
		{
			Player.Instance.PlayerData.Money+=Value;
			Player.Instance.PlayerData.CurrentMoney+=Value;
			HUD.Instance.AddMoneyAnim(Value);
			mRend.enabled = false;
			mIsActive = false;
			mAudio.Play();
			ObjectManager.Destroy(gameObject,0.5f);	
		}
	}

	/// <summary>
	/// Code to perform when the object is restarted by the Object Manager.
	/// </summary>
	protected override void OnRestart()
	{
		// Coins are reused, so visibility and pickup state must be reset on restart.
		base.OnRestart();
		mRend.enabled = true;
		mIsActive = true;
	}
}
