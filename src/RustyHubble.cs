/*
 * Drives the Rusty Hubble boss on top of BossEnemy. Start reads the stage (1 to 3) from the spawn
 * data and sets up the matching body, weapons, health and palette. It also freezes the player for
 * an intro dialog. When CheckTriggers reports 90, stage-specific Prepare methods add attack
 * lambdas to mActions, and Update picks one at random whenever no action is running. Die clears
 * hazards, parks the player and plays a stage-specific dialog chain that ends in base.Die or the
 * ending crash.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RustyHubble : BossEnemy {

    /// <summary>
    /// Covers the missile launcher; PrepareMissiles detaches it, floats it up and fades its first
    /// two child sprites.
    /// </summary>
    [SerializeField] private GameObject mFenderPanel;
    
    [SerializeField] private Transform[] mFlipParts;

    [SerializeField] private GameObject mBase;
    [SerializeField] private GameObject mBasePlated;
    /// <summary>
    /// Indexed by stage minus one, so stage 3 reads element 2 and needs three entries.
    /// </summary>
    [SerializeField] ColorPaletteData[] mColorPallets;

    [Header("Rusty Hubble Variables")]
    [SerializeField, Range(1,3)] private int mRustyStage = 1;

    string mRustyStage1Text = "Dale Kepler! I thought I took care of you for good... Oh well, I can finish the job right here, right now.";
    string mRustyStage2Text = "You should have left when I told you to. I'm back, and this time... you're not getting away.";
    string mRustyStage3Text = "I see you've come to steal your cargo back. What a shame... I had to waste an entire jetpack divison on you, just to end you myself.";

    /// <summary>
    /// Counted from when an action starts, not when it ends, so long attacks eat into it.
    /// </summary>
    [SerializeField] private float mActionCooldown = 15;

    private bool mIsActioning;
    /// <summary>
    /// Entries may repeat to weight the draw: stage 1 gets two headlight entries and one mine
    /// entry, so headlights win two times in three.
    /// </summary>
    private List<Action> mActions;

    //@Missile Launcher
    [SerializeField] private GameObject mMissleLauncherGO;
    RustyMissileLauncher mMissileLauncher;
    private Animator mMissileLauncherAnimator;

    //@Drills
    [SerializeField] private GameObject mDrillset;
    private Animator mDrillAnim;
    private RustyDrillController mDrillController;

    //@Headlight
    [SerializeField] private SpriteRenderer mHeadlight;
    [SerializeField] private GameObject mHeadlightLaserBullet;

    //@Cannons
    [SerializeField] private GameObject mCannonGO;
    private RustyCannon mCannon;
    private Animator mCannonAnim;

    //@Mine Launcher
    [SerializeField] private GameObject mMineLauncherGO;
    private RustyMineLauncher mMineLauncher;

	//@Laser
	[SerializeField] private GameObject mVertLaser;
	/// <summary>
	/// Set once Die starts the defeat sequence; a later Die call checks it to finish the boss.
	/// </summary>
	public bool mIsRustyDead;

    /// <summary>
    /// isDrilling is set by FireDrill and cleared when StopTheDrills completes; the super-fire
    /// flags only stop StopTheDrills from restoring movement and actions.
    /// </summary>
    public bool isDrilling;
    public bool isPreSuperFire;
    public bool isSuperFire;

	//@Damage
	[SerializeField] private SpriteRenderer[] mRedRends;
    [SerializeField] private Sprite RustyIcon;
    protected override void Start()
    {
        aIntroText = true;
        base.Start();
        mHealthTriggers.Add(new Tuple<int, bool>(90, false));
        mHealthTriggers.Add(new Tuple<int, bool>(80, false));
        mHealthTriggers.Add(new Tuple<int, bool>(70, false));
        mHealthTriggers.Add(new Tuple<int, bool>(60, false));
        mHealthTriggers.Add(new Tuple<int, bool>(50, false));

        mActions = new List<Action>();

        // 3 to 4 units inside the right screen edge on the centre line; an x extent of 16 gives 12
        // to 13.
        mMountPosOverride = new Vector2(GameManager.Instance.ScreenExtents.x - UnityEngine.Random.Range(3f, 4f), 0);
        mBossState = BossState.Offensive;

        mDrillAnim = mDrillset.GetComponent<Animator>();
        mDrillController = mDrillset.GetComponent<RustyDrillController>();

        mCannonAnim = mCannonGO.GetComponent<Animator>();
        mCannon = mCannonGO.GetComponent<RustyCannon>();


        mMineLauncher = mMineLauncherGO.GetComponent<RustyMineLauncher>();
        mMissileLauncherAnimator = mMissleLauncherGO.GetComponent<Animator>();

        mMissileLauncher = mMissleLauncherGO.GetComponent<RustyMissileLauncher>();

        // Until the intro dialog closes, neither side can fire or act; the dialog's callback
        // undoes all four and starts random movement.
        mForceStopFire = true;
        CanAction = false;
        Player.Instance.PlayerCombat.BlockShoot = true;
        Player.Instance.PlayerMovement.CanMove = false;
        Juice.Instance.Delay(2f, () =>
        {
            // Stage 1 and 2 get their own lines; any other stage gets the stage 3 line.
            HUD.Instance.ShowInGameDialog("Rusty Hubble", mRustyStage == 1 ? mRustyStage1Text : (mRustyStage == 2 ? mRustyStage2Text : mRustyStage3Text), () => {
                mForceStopFire = false;
                CanAction = true;
                Player.Instance.PlayerCombat.BlockShoot = false;
                Player.Instance.PlayerMovement.CanMove = true;
                mMovementType = MovementType.Random;
            }, 0, HUD.Instance.RustyAvatar);
        });

        mHeadlight.color = new Color(1, 1, 1, 0);

        mAnimator = transform.GetChild(0).GetComponent<Animator>();

        mRustyStage = ((RustySpawnItemData)mData).RustyStage;
        mBasePlated.gameObject.SetActive(mRustyStage != 1);
        mBase.gameObject.SetActive(mRustyStage == 1);
        // Stage 1 uses only the mine launcher with 500 health. Stage 2 uses the drills and cannon
        // with 750. Stage 3 uses the cannon with 1500, and PrepareMissiles shows its launcher
        // later.
        if (mRustyStage == 1)
        {
            mCannonGO.gameObject.SetActive(false);
            mDrillset.gameObject.SetActive(false);
            mMissleLauncherGO.SetActive(false);
            mMineLauncherGO.SetActive(true);

            mMaxHealth = 500;
            mHealth = 500;
        }
        if (mRustyStage == 2)
        {
            mMineLauncherGO.SetActive(false);
            mMissleLauncherGO.SetActive(false);
            mDrillset.gameObject.SetActive(true);
            mCannonGO.gameObject.SetActive(true);

            mMaxHealth = 750;
            mHealth = 750;
        }
        if (mRustyStage == 3)
        {
            mMineLauncherGO.SetActive(false);
            mDrillset.gameObject.SetActive(false);
            mCannonGO.gameObject.SetActive(true);
            mMissleLauncherGO.SetActive(false);

            mMaxHealth = 1500;
            mHealth = 1500;
        }

        Juice.Instance.Delay(0.02f, () => {
            GetComponent<ColorPaletteSprite>().ColorPalette = mColorPallets[mRustyStage -1];
            UpdateColorMapping();
        });
    }

    protected override void Update()
    {
        base.Update();
        // An attack starts only if none is running, one is unlocked, actions are allowed and the
        // boss is active; before the 90 trigger mActions is empty.
        if (!mIsActioning && mActions.Count > 0 && CanAction && mActive)
        {
            mIsActioning = true;
            mActions[UnityEngine.Random.Range(0, mActions.Count)]();
            // The flag is cleared by this timer alone, so attacks start at least mActionCooldown
            // seconds apart.
            Juice.Instance.Delay(mActionCooldown, () =>
            {
                mIsActioning = false;
            });
        }
    }

	/// <summary>
	/// Always flashes the renderers in mRedRends, whatever the caller passes, skipping null and
	/// inactive ones.
	/// </summary>
	protected override void FlashRed(float aTime, SpriteRenderer[] aSpriteRenderers = null)
	{
		if (!mFlashRedOnDamage)
		{
			return;
		}

        aSpriteRenderers = mRedRends;

		if (aSpriteRenderers == null)
		{
			return;
		}

		for (int i = 0; i < aSpriteRenderers.Length; i++)
		{
			if (aSpriteRenderers[i] == null || !aSpriteRenderers[i].gameObject.activeSelf)
			{
				continue;
			}
			var thisRend = aSpriteRenderers[i];
			Juice.Instance.DeregisterObject(thisRend);

			// The colour to return to is taken before the flash, preferring mColorMap, so a mapped
			// renderer hit mid-flash returns to its mapped colour.
			var thisColor = mColorMap.ContainsKey(thisRend) ? mColorMap[thisRend] : thisRend.color;
			// Each half of aTime goes to one leg: with aTime 0.2 the sprite turns red in 0.1
			// seconds and back in 0.1.
			Juice.Instance.DeregisterObject(thisRend, () =>
			{
				Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, Color.red, true, () =>
				{
					Juice.Instance.LerpSpriteColor(thisRend, aTime * 0.5f, thisColor, true);
				});
			});
		}
	}

	/// <summary>
	/// The offensive state uses the base shot. Otherwise, once no charge or charge cooldown is
	/// running, the transform's tweens are cleared and a rumble charge starts.
	/// </summary>
	protected override void ShootTarget()
    {
        if (!Active)
        {
            return;
        }

        if (mBossState == BossState.Offensive)
        {
            base.ShootTarget();
        }
        else if (!mCharging && !mOnChargeCooldown)
        {
            Juice.Instance.DeregisterObject(transform);
            RumbleCharge ();
        }
    }

    protected override void PlayBossMusic()
    {
        Music.Instance.SwitchMusic(MusicAreas.Rusty);
    }


    protected override void SetNewRandomMovePos()
    {

        float xScreen = GameManager.Instance.ScreenExtents.x;
        float yScreen = GameManager.Instance.ScreenExtents.y;

        // Targets stay in the right half: with extents (16, 9), x runs 4 to 8 and y -4.5 to 4.5.
        mMoveTarget = new Vector2(UnityEngine.Random.Range(xScreen / 4, xScreen / 2), UnityEngine.Random.Range(-yScreen * 0.5f, yScreen * 0.5f));
    }

    
    public override bool Flip()
    {
        if (base.Flip())
        {
            // Only a flip the base accepted reverses the parts, 0.25 seconds later.
            Juice.Instance.Delay(0.25f, () =>
            {
                for (int i = 0; i < mFlipParts.Length; i++)
                {
                    var s = mFlipParts[i].transform.localScale;
                    s.x *= -1;
                    mFlipParts[i].transform.localScale = s;
                }
            });

            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns -1 while inactive, so no threshold fires during the defeat. Otherwise it passes on
    /// the base result, acting only on 90, where each stage unlocks two weapons.
    /// </summary>
    protected override int CheckTriggers()
    {
        if (!Active)
        {
            return -1;
        }

        int trigg = base.CheckTriggers();

        if (trigg > -1)
        {
            if (mRustyStage == 1)
            {
                switch (trigg)
                {
                    case 90:
                        PrepareMineLauncher();
                        PrepareHeadlights();
                        break;
                    case 70:
                        break;
                    default:
                        break;
                }
            }
            else if (mRustyStage == 2)
            {
                switch (trigg)
                {
                    case 90:
                        PrepareCannon();
                        PrepareDrill();
                        break;
                    case 70:
                        break;
                    default:
                        break;
                }
            }
            else if(mRustyStage == 3)
            {
                switch (trigg)
                {
                    case 90:
                        PrepareMissiles();
                        PrepareVertLasers();
                        break;
				}
			}
		}

		return trigg;
    }

	protected override void OnTriggerEnter2D(Collider2D aCollider) {
        if (mActive) {
            base.OnTriggerEnter2D(aCollider);
        }
    }

    public override void Die(bool aBoss = false)
    {
		// Guards against running the defeat sequence twice. The ending's call (GameManager, with
		// Rusty under the crash parent it has just hidden) finishes the boss instead.
		if (!mActive)
		{
			if (mIsRustyDead && !gameObject.activeInHierarchy)
			{
				base.Die(true);
			}
			return;
		}

		// Every laser beam and missile in the scene is removed so none hits the player during the
		// cutscene.
		SateliteLaserBeam[] allLasersB = FindObjectsOfType<SateliteLaserBeam>();
		foreach (SateliteLaserBeam aLaser in allLasersB)
		{
			aLaser.Die();
		}

		RustyMissile[] allMissiles = FindObjectsOfType<RustyMissile>();
		foreach (RustyMissile aMissile in allMissiles)
		{
			ObjectManager.Destroy(aMissile.gameObject);
		}

		// false keeps the drill shutdown from re-enabling movement, flipping and actions two
		// seconds later.
		StopTheDrills(false);
        Player.Instance.PlayerMovement.CanMove = false;
        Player.Instance.PlayerCombat.BlockShoot = true;
        Player.Instance.PlayerCombat.Damageable = false;
        // The player is taken out of the fight: frozen, unable to shoot or be hurt, and moved to
        // (-5.3, 0) over 2.5 seconds.
        Player.Instance.PlayerMovement.MoveTo(new Vector2(-5.3f, 0), 2.5f);
        mActive = false;
        CanFlip = false;
        mIsRustyDead = true;
        ControlMovement(MovementType.AI, -5);
        CanAction = false;

        BGController.Instance.mParallaxStrength = 0;

        Juice.Instance.DeregisterObject(transform);
		// Tweens are cleared, then the boss glides to the centre over 3.5 seconds and the dialog
		// starts on arrival.
		Juice.Instance.Delay(0.01f, () =>
		{
			Juice.Instance.MoveTo(transform, 3.5f, Vector3.zero, false, Juice.Instance.Exponential, () =>
			{
				Camera.main.transform.position = new Vector3(0, 0, -21);
				if (mRustyStage == 1)
				{
					HUD.Instance.ShowInGameDialog("Rusty Hubble", "You think you can take me out that easily!?", () =>
					{
						HUD.Instance.ShowInGameDialog("Rusty Hubble", "Hah! I'll see you again soon enough, Dale Kepler...", () =>
						{
                            if (IsFlipped)
                            {
                                Flip();
                            }

                            // 0.251 seconds outlasts the 0.25-second delay in Flip, so the flip
                            // parts are restored before the retreat.
                            Juice.Instance.Delay(0.251f, () =>
                            {
                                Juice.Instance.DeregisterObject(transform);
                                Juice.Instance.Delay(0.01f, () =>
                                {
                                    // Retreats to 7 units past the right screen edge over 4.5
                                    // seconds, while base.Die runs after only 1 second.
                                    Juice.Instance.MoveTo(transform, 4.5f, new Vector3((GameManager.Instance.ScreenExtents.x + 7f), 0, 0), false, Juice.Instance.Exponential, () =>
                                    {
                                        
                                    });

                                    Juice.Instance.Delay(1f, () =>
                                    {
                                        base.Die(true);
                                    });
                                });
                            });
						}, 0, RustyIcon);
					}, 0, RustyIcon);
				}
				else if (mRustyStage == 2)
				{
					HUD.Instance.ShowInGameDialog("Rusty Hubble", "THAT'S IT!!! I've had enough of you, Dale Kepler...", () =>
					{
						HUD.Instance.ShowInGameDialog("Rusty Hubble", "The next time we meet, I will put an end to your petty company!", () =>
						{
                            if (IsFlipped)
                            {
                                Flip();
                            }

                            Juice.Instance.Delay(0.251f, () =>
                            {
                                Juice.Instance.DeregisterObject(transform);
                                Juice.Instance.MoveTo(transform, 4.5f, new Vector3((GameManager.Instance.ScreenExtents.x + 7f), 0, 0), false, Juice.Instance.Exponential, () =>
                                {

                                });

                                Juice.Instance.Delay(1f, () =>
                                {
                                    base.Die(true);
                                });
                            });
                        }, 0, RustyIcon);
					}, 0, RustyIcon);
				}
				else if (mRustyStage == 3)
				{
					// Stage 3 has no retreat: pausing is disabled, and after the last plea the
					// parallax runs at -1.
					BGController.Instance.mParallaxStrength = 0;
                    HUD.Instance.CanPause = false;
                    HUD.Instance.ShowInGameDialog("Rusty Hubble", "Please don't do this! I'll give your cargo back!", () =>
					{
						HUD.Instance.ShowInGameDialog("Dale Kepler", "Look buddy, we've been through this three times. This ends right here, right now.", () =>
						{
							HUD.Instance.ShowInGameDialog("Rusty Hubble", "Come on, can't we work out a deal?!", () =>
							{
								BGController.Instance.mParallaxStrength = -1;
								HUD.Instance.ShowInGameDialog("Dale Kepler", "Oh we're gonna work out a deal all right...", () =>
								{
									// Both keep their world positions under the crash parent.
									Player.Instance.transform.SetParent(GameManager.Instance.EndingCrashParent, true);
									transform.SetParent(GameManager.Instance.EndingCrashParent, true);
									GameManager.Instance.StartEndingCrash(this);
									HUD.Instance.ShowInGameDialog("Dale Kepler", "ARRRRRRRRRRRRRRRRRRRRGGGG!!!!", () =>
									{
									}, 1.25f, HUD.Instance.DaleAvatar);
								}, 0, HUD.Instance.DaleAvatar);
							}, 0, RustyIcon);
						}, 0, HUD.Instance.DaleAvatar);
					}, 0, RustyIcon);
				}
			});
		});
    }

    /// <summary>
    /// Unparents the fender panel in place, so it stops following the boss. The panel then floats
    /// 10 units up over 5 seconds and hides, and its child sprites fade in 0.75 seconds. The
    /// launcher appears after 0.5 seconds, and the attack is available at once.
    /// </summary>
    private void PrepareMissiles()
    {
        mFenderPanel.transform.SetParent(null, true);

        var targetPos = mFenderPanel.transform.position + new Vector3(0, 10, 0);
        Juice.Instance.MoveTo(mFenderPanel.transform, 5, targetPos, false, Juice.Instance.Exponential, () =>
        {
            mFenderPanel.gameObject.SetActive(false);
        });

        Juice.Instance.Delay(0.5f, () =>
        {
            mMissleLauncherGO.SetActive(true);
        });

        Juice.Instance.FadeSprite(mFenderPanel.transform.GetChild(0).GetComponent<SpriteRenderer>(), 0.75f, 0f);
        Juice.Instance.FadeSprite(mFenderPanel.transform.GetChild(1).GetComponent<SpriteRenderer>(), 0.75f, 0f);

        mActions.Add(() => FireMissiles());
    }

    private void FireMissiles()
    {
        mMissileLauncherAnimator.SetTrigger("Fire");
        mMissileLauncher.ShootMissile(3, this);
    }

    private void PrepareVertLasers()
    {
        mActions.Add(() => FireVertLasers());
    }

    /// <summary>
    /// The beam spawns at the boss and is sent to a start point that alternates between upper and
    /// lower right.
    /// </summary>
    private void FireVertLasers()
    {
        var startPos = FindLaserStartPoint();

        GameObject newLaser = (GameObject)Instantiate(mVertLaser, transform.position, Quaternion.identity);
        newLaser.GetComponent<SateliteLaserBeam>().MoveToStartPos(startPos);
    }

    private int lastStartPoint = -1;

    /// <summary>
    /// Toggles lastStartPoint each call. With extents (16, 9), the first call gives (13.6, 4.5) and
    /// the next (13.6, -4.5).
    /// </summary>
    private Vector3 FindLaserStartPoint()
    {
        Vector3 newStartPoint = new Vector3(GameManager.Instance.ScreenExtents.x * 0.85f, GameManager.Instance.ScreenExtents.y * 0.5f * (lastStartPoint == -1 ? 1 : -1), 0);
        lastStartPoint = lastStartPoint == -1 ? 1 : -1;
        return newStartPoint;
    }

    /// <summary>
    /// Adding the headlight twice doubles its chance in the random pick.
    /// </summary>
    private void PrepareHeadlights()
    {
        mActions.Add(() => FireHeadlights());
        mActions.Add(() => FireHeadlights());
    }

    /// <summary>
    /// Fades the headlight in over 0.75 seconds, fires only if the boss is still active, then fades
    /// it out over 0.75.
    /// </summary>
    private void FireHeadlights()
    {
        Juice.Instance.LerpSpriteColor(mHeadlight, 0.75f, Color.white, true, () =>
        {
			if (!this.Active)
			{
				return;
			}

            GameObject newLaser = (GameObject)Instantiate(mHeadlightLaserBullet, mHeadlight.transform.position, Quaternion.identity);

            // The aim point is one unit left of the spawn while x scale is positive and one unit
            // right when it is negative.
            Vector3 newPosOffset = new Vector3(transform.localScale.x > 0 ? 1 : -1, 0, 0);

            newLaser.GetComponent<Bullet>().OnFire((Vector2)(newLaser.transform.position - newPosOffset), mFaction);

            Juice.Instance.LerpSpriteColor(mHeadlight, 0.75f, new Color(1, 1, 1, 0), true);
        });
    }

    private void PrepareDrill()
    {
        mActions.Add(() => FireDrill());
    }

    /// <summary>
    /// Set while a shutdown's two-second close is pending, so a second StopTheDrills call, e.g.
    /// from Die, is ignored.
    /// </summary>
    bool mDrillsStopping;

    /// <summary>
    /// Skips if a drill is running or the boss is inactive. Otherwise flips, actions and random
    /// movement stay locked until StopTheDrills restores them.
    /// </summary>
    private void FireDrill()
    {
		if (isDrilling || !Active)
		{
			return;
		}

        isDrilling = true;
        CanFlip = false;
        ControlMovement(MovementType.AI, -5);
        CanAction = false;

		Juice.Instance.MoveTo(transform, 3.5f, Vector3.zero + (Vector3.left * 1.5f), false, Juice.Instance.Exponential, () =>
		{

		});
		mAnimator.SetTrigger("OpenGrill");
        mDrillAnim.SetTrigger("Show");
        mDrillController.ActivateDrills();
        mDrillAnim.SetTrigger("AttackStart");

        Juice.Instance.Delay(5, () =>
        {
            // A boss that died meanwhile stopped its drills in Die, for good.
            if (Active)
            {
                StopTheDrills();
            }
        });
    }

    

    /// <summary>
    /// Returns early before Start has cached the drill Animator. It ends the attack animation and
    /// sound at once, then after 2 seconds closes the grill and clears the flags. Unless a super
    /// fire is active or aReturnToNormal is false, it also returns control.
    /// </summary>
    private void StopTheDrills(bool aReturnToNormal = true)
    {
        if (mDrillsStopping || mDrillAnim == null)
        {
            return;
        }

        mDrillsStopping = true;
        mDrillAnim.SetTrigger("AttackEnd");
        mDrillAnim.SetTrigger("Hide");
        mDrillController.StopDrills();

        Juice.Instance.Delay(2, () =>
        {
            mAnimator.SetTrigger("CloseGrill");
            if (!isSuperFire && !isPreSuperFire && aReturnToNormal)
            {
                CanFlip = true;
                CanAction = true;
                ControlMovement(MovementType.Random, -5);
            }

            mDrillsStopping = false;
            isDrilling = false;
        });
    }

    /// <summary>
    /// The mine attack joins mActions only when the 1-second upward push of 1.3 units completes.
    /// </summary>
    private void PrepareMineLauncher()
    {
        mAnimator.SetTrigger("OpenTop");
        var pos = mMineLauncherGO.transform.position + new Vector3(0,1.3f, 0);
        Juice.Instance.ApplyForce(mMineLauncherGO.transform, 1f, pos, false, Juice.Instance.Exponential, () =>
        {
            mActions.Add(() => FireMineLauncher());
        });
        
    }

    private void FireMineLauncher()
    {
        mMineLauncher.ShootMine(4, this);
    }

    /// <summary>
    /// The cannon becomes usable 1.5 seconds after the trigger: the back opens, the cannon starts
    /// 0.5 seconds later, and two entries are added a second after that.
    /// </summary>
    private void PrepareCannon()
    {
        mAnimator.SetTrigger("OpenBack");
        Juice.Instance.Delay(0.5f, () =>
        {
            mCannonAnim.SetTrigger("Start");
            Juice.Instance.Delay(1f, () =>
            {
                mActions.Add(() => FireCannon());
                mActions.Add(() => FireCannon());
            });
        });
    }

    /// <summary>
    /// Passes this boss so the cannon can skip its delayed second shot after death.
    /// </summary>
    private void FireCannon()
    {
        mCannon.FireCannon(this);
    }
}
