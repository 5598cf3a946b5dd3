/*
 * Central hub for the player's parts. Other code reaches it through the static Instance, which
 * each Awake overwrites. Each property fetches its sibling component once and then caches it.
 * PrepareForLevelStart and Reset drive those parts at level start and on respawn.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public static Player Instance;
	PlayerCombat mCombat;
	PlayerData mData;
	PlayerInput mInput;
	PlayerMovement mMovement;
	PlayerVisuals mVisuals;

	void Awake()
	{
		Instance = this;
	}

	public PlayerCombat PlayerCombat
	{
		get
		{
			if (mCombat == null)
			{
				mCombat = GetComponent<PlayerCombat>();
			}
			return mCombat;
		}
	}

	public PlayerData PlayerData
	{
		get
		{
			if (mData == null)
			{
				mData = GetComponent<PlayerData>();
			}
			return mData;
		}
	}

	public PlayerInput PlayerInput
	{
		get
		{
			if (mInput == null)
			{
				mInput = GetComponent<PlayerInput>();
			}
			return mInput;
		}
	}

	public PlayerMovement PlayerMovement
	{
		get
		{
			if (mMovement == null)
			{
				mMovement = GetComponent<PlayerMovement>();
			}
			return mMovement;
		}
	}

	public PlayerVisuals PlayerVisuals
	{
		get
		{
			if (mVisuals == null)
			{
				mVisuals = GetComponent<PlayerVisuals>();
			}
			return mVisuals;
		}
	}

	public void PrepareForLevelStart()
	{
		// A new Cargo starts at 100, so every level begins with full cargo.
		PlayerData.CurrentCargo = new Cargo();
		PlayerInput.Activated 	= true ;
		PlayerCombat.Damageable = true ;
		PlayerVisuals.ReEquipTruckItems();
		
		// One second later, the tutorial moves the player straight to its start point; otherwise
		// the dock spawns it.
		Juice.Instance.Delay(1, ()=>{
			if (Tutorial.Instance.InTutorial)
			{
				PlayerMovement.MoveToStart(true, true);
			}
			else
			{
				Dock.Instance.SpawnPlayer();
			}
		});
	}

	public void Reset()
	{
        // Outside the tutorial, movement respawns half a second later, while data, visuals and
        // combat respawn at once.
        if (!Tutorial.Instance.InTutorial)
        {
            Juice.Instance.Delay(0.5f, () =>
                {
                    PlayerMovement.Respawn();
                });
        }
		PlayerData.Respawn();
		PlayerVisuals.Respawn();
		PlayerCombat.Respawn();
	}
}
