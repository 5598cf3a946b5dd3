using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the data and the scenes point at, registered by resource path: the objects,
/// components, children and serialized values their prefab files hold. Art is left blank.
/// For the Game scene: GameManager mCoinPrefab "Prefabs/Coin", mEndLevelChest "Prefabs/EndLevelChest";
/// DamageSpawner "Prefabs/UI/DamageText", "Prefabs/UI/HealthBar"; PlayerVisuals "Prefabs/Effects/EngineSmoke",
/// "Prefabs/Effects/PlayerDeath", "Prefabs/Effects/PlayerCrash", "Prefabs/Effects/SparkHit"; Tutorial triforce
/// "Prefabs/Effects/DaleTriforce".
/// </summary>
public static class Prefabs {

	const string Enemies = "Prefabs/Enemies/", Bullets = "Prefabs/Bullets/", EnemyGuns = "Data/Items/Shotguns/Enemy/";
	const string Explosion = "Prefabs/Effects/Explosion", BulletHit = "Prefabs/Effects/BulletHit";

	public static void Register() {
		// The project's collision matrix: the Elevated layer holds only the enemies' laser hitboxes
		// (LaserBeamObject casts against it), which touch nothing else.
		int tElevated = LayerMask.NameToLayer("Elevated");
		for (int i = 0; i < 32; i++) {
			Physics2D.IgnoreLayerCollision(tElevated, i);
		}

		RegisterEffects();
		RegisterBullets();
		RegisterEnemies();
		RegisterItems();
		RegisterWorld();
	}

	// ---- effects and UI ----

	static void RegisterEffects() {
		// Death and impact bursts: enemies play their death sound on the explosion's PVAudioSource.
		R(Explosion, () => {
			GameObject o = Effect("Explosion", 2f);
			o.AddComponent<PVAudioSource>();
			return o;
		});
		R(BulletHit, () => Hit("BulletHit", 0.5f));
		R("Prefabs/Effects/MuzzleFlash", () => Hit("MuzzleFlash", 0.2f));
		R("Prefabs/Effects/JetpackSmoke", () => {
			GameObject o = Build.Obj("JetpackSmoke");
			o.AddComponent<SpriteRenderer>();
			Body(o, false);
			Build.Add<JetpackSmoke>(o, "smokeSprites", new[] { Resources.Load<Sprite>("Sprites/Effects/Smoke") });
			return o;
		});
		// The player's effects: engine smoke and the wreck are removed by PlayerVisuals, the crash
		// burst and the hit sparks remove themselves; the triforce only has to exist.
		R("Prefabs/Effects/EngineSmoke", () => Effect("EngineSmoke", 0));
		R("Prefabs/Effects/PlayerDeath", () => Effect("PlayerDeath", 0));
		R("Prefabs/Effects/PlayerCrash", () => Effect("PlayerCrash", 3f));
		R("Prefabs/Effects/SparkHit", () => Effect("SparkHit", 0.5f));
		R("Prefabs/Effects/DaleTriforce", () => Effect("DaleTriforce", 0));
		R("Prefabs/Effects/FlameDot", () => {
			GameObject o = Effect("FlameDot", 0);
			o.AddComponent<FlameDot>();
			return o;
		});
		R("Prefabs/Effects/LaserParticle", () => Effect("LaserParticle", 0));
		R("Prefabs/UI/DamageText", () => {
			GameObject o = Build.UI("DamageText");
			o.AddComponent<CanvasGroup>();
			o.AddComponent<FadeNumber>();
			Build.Text(o.transform, "Text", "");
			return o;
		});
		R("Prefabs/UI/HealthBar", () => {
			GameObject o = Build.UI("HealthBar");
			Build.Add<HealthBar>(o, "healthBar", Build.UI("Fill", o.transform).AddComponent<Image>());
			return o;
		});
	}

	/// <summary>
	/// A particle effect that destroys itself after aLife seconds (0: left to its user).
	/// </summary>
	static GameObject Effect(string aName, float aLife) {
		GameObject o = Build.Obj(aName);
		o.AddComponent<ParticleSystem>();
		if (aLife > 0) {
			Build.Add<AutoDestroy>(o, "TimeToLive", aLife);
		}
		return o;
	}

	/// <summary>
	/// A pooled flash that recycles itself after aLife seconds.
	/// </summary>
	static GameObject Hit(string aName, float aLife) {
		GameObject o = Build.Obj(aName);
		o.AddComponent<SpriteRenderer>();
		Build.Add<BulletHit>(o, "mLifeLength", aLife);
		return o;
	}

	// ---- bullets: a moving trigger the guns take as Bullet ----

	static void RegisterBullets() {
		Bullet<RegularBullet>("RegularBullet");
		Bullet<ElectroBullet>("ElectroBullet");
		Bullet<LavaBullet>("LavaBullet");
		Bullet<MultiplierBullet>("MultiplierBullet");
		Bullet<PhaserBullet>("PhaserBullet");
		Bullet<SnowballBullet>("SnowballBullet");
		Bullet<AlienBullet>("AlienBullet");
		Bullet<TurretBullet>("TurretBullet");
		Bullet<SpreadBullet>("SpreadBullet", o => Build.Set(o.GetComponent<SpreadBullet>(), "spreadBullet", P(Bullets + "SpreadBulletPellet")));
		Bullet<SpreadBulletPellet>("SpreadBulletPellet", o => o.AddComponent<TrailRenderer>());
		Bullet<FlameThrowerBullet>("FlameThrowerBullet", o => Build.Set(o.GetComponent<FlameThrowerBullet>(), "mFlameDot", P("Prefabs/Effects/FlameDot")));
	}

	static void Bullet<T>(string aName, Action<GameObject> aMore = null) where T : Bullet {
		R(Bullets + aName, () => {
			GameObject o = Build.Obj(aName);
			Body(o, true);
			Trigger<CircleCollider2D>(o).radius = 0.15f;
			o.AddComponent<SpriteRenderer>();
			Build.Add<T>(o, "mOnHitExplosion", P(BulletHit));
			aMore?.Invoke(o);
			return o;
		});
	}

	// ---- enemies ----

	static void RegisterEnemies() {
		R(Enemies + "Asteroid", () => Enemy<Asteroid>("Asteroid", 3, 2f));
		R(Enemies + "Meteor", () => Enemy<Meteor>("Meteor", 2, 6f));
		R(Enemies + "Satelite", () => Enemy<Satelite>("Satelite", 4, 1.5f));
		R(Enemies + "BlobMonster", () => {
			GameObject o = Enemy<BlobMonster>("BlobMonster", 5, 2f, MovementType.Sin, "mMiniBlob", P(Enemies + "MiniBlob"));
			o.AddComponent<Animator>();
			return o;
		});
		R(Enemies + "Biker", () => Combat<Biker>("Biker", 6, 2f, MovementType.Sin, "Regular"));
		R(Enemies + "Jetpacker", () => {
			GameObject o = Combat<Jetpacker>("Jetpacker", 5, 2f, MovementType.Scrollbar, "Regular",
				"mSmokeParticle", P("Prefabs/Effects/JetpackSmoke"));
			Jetpacker tJet = o.GetComponent<Jetpacker>();
			Build.Set(tJet, "mFireArm", Child(o, "FireArm"));
			Build.Set(tJet, "mHead", Child(o, "Head"));
			Build.Set(tJet, "mSmokePosition", Child(o, "SmokePosition", -0.5f, -0.3f).transform);
			return o;
		});
		// The clam fires from its "EnemyShoot" animation (ShootClam).
		R(Enemies + "Clam", () => {
			GameObject o = Combat<Clam>("Clam", 8, 3f, MovementType.Linear, "Alien");
			o.AddComponent<Animator>().AddClipEvent("EnemyShoot", 0.5f, "ShootClam");
			return o;
		});
		// The worm's four entry animations ("1".."4") each end in Fire, its only shots: a burst of
		// five 0.1 s apart, which its gun lets through.
		R(Enemies + "Worm", () => {
			GameObject o = Combat<Worm>("Worm", 10, 1.5f, MovementType.Linear, "Worm", "mShootingActive", false);
			Animator tAnim = o.AddComponent<Animator>();
			for (int i = 1; i <= 4; i++) {
				tAnim.AddClipEvent(i.ToString(), 1.5f, "Fire");
			}
			GameObject tTail = Child(o, "Tail", 0.8f, 0);
			tTail.AddComponent<WormPart>();
			Trigger<BoxCollider2D>(tTail);
			Build.Set(o.GetComponent<Worm>(), "mRedRends", o.GetComponentsInChildren<SpriteRenderer>(true));
			return o;
		});
		// Three drone variants; the environment picks one in Awake and with it the gun and tip.
		R(Enemies + "Drone", () => {
			GameObject o = Enemy<Drone>("Drone", 5, 2f, MovementType.Sin);
			Drone tDrone = o.GetComponent<Drone>();
			foreach (string tKind in new[] { "Turret", "Laser", "Rocket" }) {
				GameObject tVariant = Child(o, tKind + "Drone");
				Build.Set(tDrone, "m" + tKind + "Drone", tVariant.AddComponent<Animator>());
				Build.Set(tDrone, "m" + (tKind == "Laser" ? "Lasert" : tKind) + "GunTip", Child(tVariant, "GunTip", -0.5f, 0).transform);
			}
			Build.Set(tDrone, "mTurretDroneShotgun", Gun("Turret"));
			Build.Set(tDrone, "mRocketDroneShotgun", Gun("Regular"));
			Build.Set(tDrone, "mLaserDroneShotgun", Gun("Phaser"));
			return o;
		});
		R(Enemies + "BikerBoss", () => Boss<BikerBoss>("BikerBoss", "Regular",
			"mSecondaryShotgun", Gun("Spread"),
			"mBikerGangMemberData", Resources.Load<SpawnItemData>("Data/Spawns/SpawnItems/Biker"),
			"mShieldNode", P(Enemies + "ShieldNode")));
		// The clam's shell shield takes the first hits; when it breaks, Enemy hides the sprites' parent.
		R(Enemies + "ClamBoss", () => {
			GameObject o = Boss<ClamBoss>("ClamBoss", "Alien", "mSecondaryShotgun", Gun("Spread"), "mShieldStrength", 40f);
			GameObject tShield = Child(o, "Shield");
			Build.Set(o.GetComponent<ClamBoss>(), "mShields", new[] {
				Child(tShield, "Top", 0, 1f).AddComponent<SpriteRenderer>(), Child(tShield, "Bottom", 0, -1f).AddComponent<SpriteRenderer>() });
			return o;
		});
		R(Enemies + "JetpackBoss", () => Boss<JetpackBoss>("JetpackBoss", "Regular",
			"jetpackPrefab", Resources.Load<SpawnItemData>("Data/Spawns/SpawnItems/Jetpacker"),
			"mShieldObject", P(Enemies + "LaserShield"), "mLaserObjects", new[] { P(Enemies + "JetpackLaser") }));
		R(Enemies + "RustyHubble", RustyHubble);
		RegisterEnemyParts();
	}

	/// <summary>
	/// An enemy root: the component (with its required PVAudioSource and Rigidbody2D), a trigger
	/// box, a sprite child first ("Body", so child 0 and the renderers exist) and a laser hitbox.
	/// </summary>
	static GameObject Enemy<T>(string aName, float aHealth, float aSpeed, MovementType aMove = MovementType.Linear, params object[] aFields) where T : Enemy {
		GameObject o = Build.Obj(aName);
		Child(o, "Body").AddComponent<SpriteRenderer>();
		GameObject tHitbox = Child(o, "Hitbox");
		tHitbox.layer = LayerMask.NameToLayer("Elevated");
		Trigger<BoxCollider2D>(tHitbox);
		T tEnemy = o.AddComponent<T>();
		Body(o, false);
		Trigger<BoxCollider2D>(o);
		Build.Set(tEnemy, "mFaction", Faction.Enemies);
		Build.Set(tEnemy, "mHealth", aHealth);
		Build.Set(tEnemy, "mSpeed", aSpeed);
		Build.Set(tEnemy, "mMovementType", aMove);
		Build.Set(tEnemy, "mDamageAmount", DamageAmount.Small);
		Build.Set(tEnemy, "mDeathPrefab", P(Explosion));
		// Scrollbar and scripted moves tween along this curve (an empty one would never move).
		Build.Set(tEnemy, "mMovementCurve", Ease(0, 1));
		for (int i = 0; i + 1 < aFields.Length; i += 2) {
			Build.Set(tEnemy, (string)aFields[i], aFields[i + 1]);
		}
		return o;
	}

	/// <summary>
	/// A shooting enemy: its gun data and the mount the gun is spawned on.
	/// </summary>
	static GameObject Combat<T>(string aName, float aHealth, float aSpeed, MovementType aMove, string aGun, params object[] aFields) where T : CombatEnemy {
		GameObject o = Enemy<T>(aName, aHealth, aSpeed, aMove, aFields);
		Build.Set(o.GetComponent<T>(), "mShotgunData", Gun(aGun));
		Build.Set(o.GetComponent<T>(), "mShotgunSpawn", Child(o, "GunMount", -0.6f, 0).transform);
		return o;
	}

	/// <summary>
	/// A boss: bigger, slow (its charge moves 25 x speed), an Animator for EnemyDeath/Spawn and the
	/// death explosions spread over its box.
	/// </summary>
	static GameObject Boss<T>(string aName, string aGun, params object[] aFields) where T : BossEnemy {
		GameObject o = Combat<T>(aName, 150, 1f, MovementType.Linear, aGun, aFields);
		Size(o, 3f);
		o.AddComponent<Animator>();
		Build.Set(o.GetComponent<T>(), "mDamageAmount", DamageAmount.Medium);
		Build.Set(o.GetComponent<T>(), "mExplosion", P(Explosion));
		Build.Set(o.GetComponent<T>(), "mDeathExplosionBounds", o.GetComponent<BoxCollider2D>());
		Build.Set(o.GetComponent<T>(), "aSpinCurve", Ease(0, 1));
		return o;
	}

	static ShotgunData Gun(string aName) {
		return Resources.Load<ShotgunData>(EnemyGuns + aName);
	}

	/// <summary>
	/// Rusty Hubble: the body animator is child 0; the stage (from the spawn data) picks which of
	/// the mine launcher, drills, cannon and missile launcher stay active.
	/// </summary>
	static GameObject RustyHubble() {
		GameObject o = Boss<RustyHubble>("RustyHubble", "Turret");
		RustyHubble tRusty = o.GetComponent<RustyHubble>();
		Size(o, 4f);
		// Drives in to its mount point (the override Start sets) while its opening dialogue runs;
		// the dialogue's end sets it wandering. Left off screen, Enemy removes it after 7 s.
		Build.Set(tRusty, "mMovementType", MovementType.Scrollbar);
		Transform tBody = o.transform.GetChild(0);
		tBody.gameObject.AddComponent<Animator>();
		o.AddComponent<ColorPaletteSprite>();
		Build.Set(tRusty, "mColorPallets", new[] {
			Resources.Load<ColorPaletteData>("Data/ColorPalettes/RustyPalettes/Stage1"),
			Resources.Load<ColorPaletteData>("Data/ColorPalettes/RustyPalettes/Stage2"),
			Resources.Load<ColorPaletteData>("Data/ColorPalettes/RustyPalettes/Stage3") });
		GameObject tBase = Child(tBody.gameObject, "Base");
		GameObject tPlated = Child(tBody.gameObject, "BasePlated");
		Build.Set(tRusty, "mBase", tBase);
		Build.Set(tRusty, "mBasePlated", tPlated);
		Build.Set(tRusty, "mRedRends", new[] { tBase.AddComponent<SpriteRenderer>(), tPlated.AddComponent<SpriteRenderer>() });
		GameObject tFender = Child(o, "FenderPanel", -1f, -1f);
		Child(tFender, "Panel1").AddComponent<SpriteRenderer>();
		Child(tFender, "Panel2").AddComponent<SpriteRenderer>();
		Build.Set(tRusty, "mFenderPanel", tFender);
		GameObject tHeadlight = Child(o, "Headlight", -1.8f, 0.3f);
		Build.Set(tRusty, "mHeadlight", tHeadlight.AddComponent<SpriteRenderer>());
		Build.Set(tRusty, "mHeadlightLaserBullet", P(Bullets + "PhaserBullet"));
		Build.Set(tRusty, "mFlipParts", new[] { tFender.transform, tHeadlight.transform });
		Build.Set(tRusty, "RustyIcon", Resources.Load<Sprite>("Sprites/Avatars/Rusty"));
		Build.Set(tRusty, "mVertLaser", P(Enemies + "RustyLaser"));
		// The turret on the body (RustyTurret finds Rusty two levels up) aims at the player; after
		// eight shots it spins in a super fire.
		GameObject tTurret = Child(tBody.gameObject, "Turret", 0, 1.2f);
		tTurret.AddComponent<Animator>();
		GameObject tRotate = Child(tTurret, "Rotate");
		Build.Add<RustyTurret>(tTurret,
			"mRotatePiece", tRotate,
			"bulletSpawnPos", Child(tRotate, "BulletSpawn", 0.5f, 0).transform,
			"mMuzzleFlare", P("Prefabs/Effects/MuzzleFlash"),
			"mBulletPrefab", P(Bullets + "TurretBullet"),
			"mTurnSpeed", 0.2f, "mFireRate", 1f, "mAccuracy", 0.25f);

		GameObject tMines = Child(o, "MineLauncher", 0, 1.5f);
		Child(Child(tMines, "_Rusty_MineLauncher_Top"), "Just_The_Tip", 0, 0.5f);
		Build.Add<RustyMineLauncher>(tMines, "mMine", P(Enemies + "RustyMine"));
		Build.Set(tRusty, "mMineLauncherGO", tMines);

		GameObject tDrills = Child(o, "Drills", -2f, 0);
		tDrills.AddComponent<Animator>();
		tDrills.AddComponent<PVAudioSource>();
		tDrills.AddComponent<RustyDrillController>();
		foreach (float y in new[] { 0.6f, -0.6f }) {
			GameObject tDrill = Child(tDrills, "Drill", 0, y);
			tDrill.AddComponent<RustyDrill>();
			Trigger<BoxCollider2D>(tDrill);
		}
		Build.Set(tRusty, "mDrillset", tDrills);

		GameObject tCannon = Child(o, "Cannon", 0.5f, 1f);
		tCannon.AddComponent<Animator>();
		Build.Add<RustyCannon>(tCannon,
			"mMainShootPos", Child(tCannon, "MainShootPos", -1f, 0).transform,
			"mSecondShootPos", Child(tCannon, "SecondShootPos", -1f, 0.4f).transform,
			"mMainCannonBullet", P(Bullets + "TurretBullet"),
			"mSecondCannonBullet", P(Bullets + "TurretBullet"));
		Build.Set(tRusty, "mCannonGO", tCannon);

		GameObject tMissiles = Child(o, "MissileLauncher", 0.5f, -1f);
		tMissiles.AddComponent<Animator>();
		Child(tMissiles, "Tip", -0.5f, 0);
		Build.Add<RustyMissileLauncher>(tMissiles,
			"mMissile", P(Enemies + "RustyMissile"),
			"mTip1", Child(tMissiles, "Tip1", -0.5f, 0.3f).transform,
			"mTip2", Child(tMissiles, "Tip2", -0.5f, 0).transform,
			"mTip3", Child(tMissiles, "Tip3", -0.5f, -0.3f).transform);
		Build.Set(tRusty, "mMissleLauncherGO", tMissiles);
		return o;
	}

	/// <summary>
	/// What the enemies spawn: leeches, shield rings, laser walls and Rusty's ordnance.
	/// </summary>
	static void RegisterEnemyParts() {
		R(Enemies + "MiniBlob", () => {
			GameObject o = Build.Obj("MiniBlob");
			Child(o, "Blob").AddComponent<SpriteRenderer>();
			Child(o, "Link 1").AddComponent<HingeJoint2D>();
			o.AddComponent<MiniBlobMonster>();
			return o;
		});
		// A ring node: hit by bullets through its own trigger, beam (line and edge) to its target.
		R(Enemies + "ShieldNode", () => {
			GameObject o = Build.Obj("ShieldNode");
			GameObject tComponents = Child(o, "Components");
			SpriteRenderer tMain = Child(tComponents, "Main").AddComponent<SpriteRenderer>();
			SpriteRenderer tGlow = Child(tComponents, "Glow").AddComponent<SpriteRenderer>();
			o.AddComponent<LineRenderer>().SetVertexCount(2);
			Trigger<CircleCollider2D>(o).radius = 0.4f;
			EdgeCollider2D tEdge = Trigger<EdgeCollider2D>(o);
			Build.Add<Orbiter>(o, "axis", Vector3.forward);
			Build.Add<ShieldNode>(o, "mainRend", tMain, "glowRend", tGlow, "edge", tEdge, "mDeathExplosion", P(Explosion));
			return o;
		});
		// The jetpack boss's laser wall: segments between child nodes that stop player bullets and,
		// on the ShieldLine layer, cut its lasers short. It sweeps right off the screen and is then
		// removed.
		R(Enemies + "LaserShield", () => {
			GameObject o = Build.Obj("LaserShield");
			Build.Add<AutoDestroy>(o, "TimeToLive", 16f);
			o.AddComponent<Animator>();
			Body(o, true);
			for (int i = 0; i < 3; i++) {
				GameObject tNode = Child(o, "Node" + i, 0, 3f - 3f * i);
				tNode.layer = LayerMask.NameToLayer("ShieldLine");
				tNode.AddComponent<LineRenderer>().SetVertexCount(2);
				Trigger<EdgeCollider2D>(tNode);
				tNode.AddComponent<LaserShield>();
			}
			o.AddComponent<ShieldObject>();
			return o;
		});
		R(Enemies + "RustyMissile", () => {
			GameObject o = Build.Obj("RustyMissile");
			Body(o, false);
			Trigger<CircleCollider2D>(o).radius = 0.2f;
			Build.Add<RustyMissile>(o, "mSpriteRend", o.AddComponent<SpriteRenderer>(), "mExplosion", P(Explosion), "maxRotationSpeed", 5f);
			return o;
		});
		R(Enemies + "RustyMine", () => {
			GameObject o = Build.Obj("RustyMine");
			Body(o, true);
			Trigger<CircleCollider2D>(o).radius = 0.3f;
			o.AddComponent<SpriteRenderer>();
			Build.Add<RustyMine>(o, "mDeathExplosion", P(Explosion));
			return o;
		});
		// Rusty's vertical beam from Origin down to Receiver, and the jetpack boss's, which flies to
		// its start and drifts left: a level beam across the screen, cut where a shield line stands.
		R(Enemies + "RustyLaser", () => Laser("RustyLaser", true, new Vector2(0, 5f), new Vector2(0, -5f)));
		R(Enemies + "JetpackLaser", () => Laser("JetpackLaser", false, Vector2.zero, new Vector2(-20f, 0)));
	}

	/// <summary>
	/// A beam from aOrigin to aReceiver; its particles and box follow the beam.
	/// </summary>
	static GameObject Laser(string aName, bool aRusty, Vector2 aOrigin, Vector2 aReceiver) {
		GameObject o = Build.Obj(aName);
		Body(o, true);
		o.AddComponent<Animator>();
		Child(o, "Beam").AddComponent<ParticleSystem>();
		Trigger<BoxCollider2D>(Child(o, "Collider")).size = new Vector2(0.3f, 1f);
		Build.Add<SateliteLaserBeam>(o,
			"mOrigin", Child(o, "Origin", aOrigin.x, aOrigin.y).transform, "mReceiver", Child(o, "Receiver", aReceiver.x, aReceiver.y).transform,
			"mLaserStart", Child(o, "LaserStart", aOrigin.x, aOrigin.y).transform, "mLaserEnd", Child(o, "LaserEnd", aReceiver.x, aReceiver.y).transform,
			"mDamageToPlayer", 10, "mIsRusty", aRusty);
		return o;
	}

	// ---- items: guns, attachments, perks, trucks, powerups ----

	static void RegisterItems() {
		// One gun for every bullet-firing shotgun; the bullet comes from the item's data.
		R("Prefabs/Shotguns/Shotgun", () => {
			GameObject o = Build.Obj("Shotgun");
			Build.Add<Shotgun>(o, "bulletSpawnPos", Child(o, "bulletSpawnPos", 0.5f, 0).transform);
			return o;
		});
		R("Prefabs/Shotguns/LaserShotgun", () => {
			GameObject o = Build.Obj("LaserShotgun");
			Build.Add<LaserShotgun>(o, "bulletSpawnPos", Child(o, "bulletSpawnPos", 0.5f, 0).transform,
				"mLaserBeamObject", P("Prefabs/Shotguns/LaserBeam"), "dustPrefab", P(BulletHit));
			o.GetComponent<LineRenderer>().SetVertexCount(2);
			return o;
		});
		// The beam grows right while fired and hits the enemies' Elevated hitboxes. A frame's growth
		// (speed / 30) stays under the vertex distance, or each new vertex adds the next forever.
		R("Prefabs/Shotguns/LaserBeam", () => {
			GameObject o = Build.Obj("LaserBeam");
			Build.Add<LaserBeamObject>(o,
				"mLaserParticles", P("Prefabs/Effects/LaserParticle"), "dustPrefab", P(BulletHit),
				"mLaserSpeed", 30f, "mMaxVertexDistance", 2f, "mCurveSmoothness", 2f,
				"mLaserFadeUp", Ease(0, 1), "mLaserFadeOut", Ease(1, 0));
			o.GetComponent<LineRenderer>().material = new Material();
			return o;
		});

		R("Prefabs/Attachments/Missiles", () => {
			GameObject o = Build.Obj("Missiles");
			Build.Add<Missiles>(o, "mMissile", P("Prefabs/Attachments/Missile"), "mMissleFirePoint", Child(o, "FirePoint", 0.3f, 0.3f).transform);
			return o;
		});
		R("Prefabs/Attachments/Missile", () => {
			GameObject o = Build.Obj("Missile");
			Body(o, false);
			Trigger<CircleCollider2D>(o).radius = 0.2f;
			o.AddComponent<SpriteRenderer>();
			Build.Add<Missile>(o, "maxRotationSpeed", 8f, "mOnHitExplosion", P(Explosion));
			return o;
		});
		R("Prefabs/Attachments/Grenade", () => {
			GameObject o = Build.Obj("Grenade");
			Build.Add<Grenade>(o, "explosion", P(Explosion));
			return o;
		});
		R("Prefabs/Attachments/BlackHole", () => {
			GameObject o = Build.Obj("BlackHole");
			Build.Add<BlackHole>(o, "mBlackHole", P("Prefabs/Attachments/BlackHoleSpawn"));
			return o;
		});
		// The hole itself: pulls (enemies read it from ObjectManager), swallows bullets and enemies.
		R("Prefabs/Attachments/BlackHoleSpawn", () => {
			GameObject o = Build.Obj("BlackHoleSpawn");
			o.AddComponent<PVAudioSource>();
			o.AddComponent<Animator>();
			Trigger<CircleCollider2D>(o).radius = 1f;
			o.AddComponent<BlackHoleSpawn>();
			return o;
		});
		R("Prefabs/Attachments/MindControl", () => {
			GameObject o = Build.Obj("MindControl");
			o.AddComponent<Animator>();
			o.AddComponent<MindControl>();
			return o;
		});
		R("Prefabs/Attachments/Dematerializer", () => {
			GameObject o = Build.Obj("Dematerializer");
			o.AddComponent<PVAudioSource>();
			Build.Add<Dematerializer>(o, "mActivateSounds", new[] {
				Resources.Load<AudioClip>("Sound/Dematerializer/Activate1"),
				Resources.Load<AudioClip>("Sound/Dematerializer/Activate2"),
				Resources.Load<AudioClip>("Sound/Dematerializer/Activate3") });
			return o;
		});

		R("Prefabs/Perks/Shields", () => {
			GameObject o = Build.Obj("Shields");
			GameObject tShield = Child(o, "Shield");
			tShield.AddComponent<SpriteRenderer>();
			GameObject tUpgraded = Child(tShield, "ShieldUpgraded");
			tUpgraded.AddComponent<SpriteRenderer>();
			tUpgraded.SetActive(false);
			o.AddComponent<Shields>();
			return o;
		});
		R("Prefabs/Perks/HealthBooster", () => {
			GameObject o = Build.Obj("HealthBooster");
			o.AddComponent<HealthBooster>();
			return o;
		});
		R("Prefabs/Perks/AsteroidDrill", () => {
			GameObject o = Build.Obj("AsteroidDrill");
			GameObject tBit = Child(o, "Drill", 0.6f, 0);
			tBit.AddComponent<Animator>();
			tBit.AddComponent<ParticleSystem>();
			Trigger<BoxCollider2D>(o).size = new Vector2(0.8f, 0.5f);
			o.AddComponent<AsteroidDrill>();
			return o;
		});
		R("Prefabs/Perks/DaleTurret", () => {
			GameObject o = Build.Obj("DaleTurret");
			o.AddComponent<Animator>();
			GameObject tRotate = Child(o, "Rotate");
			Child(o, "Laser").AddComponent<LineRenderer>().SetVertexCount(2);
			Build.Add<DaleTurret>(o,
				"mRotatePiece", tRotate,
				"bulletSpawnPos", Child(tRotate, "BulletSpawn", 0.4f, 0).transform,
				"mLaserStartPos", Child(tRotate, "LaserStart", 0.4f, 0).transform,
				"mMuzzleFlare", P("Prefabs/Effects/MuzzleFlash"),
				"mBulletPrefab", P(Bullets + "TurretBullet"),
				"mUpgradedBulletPrefab", P(Bullets + "PhaserBullet"),
				"mTurnSpeed", 0.2f, "mAccuracy", 0.25f);
			return o;
		});
		R("Prefabs/Perks/PassiveEffect", () => {
			GameObject o = Build.Obj("PassiveEffect");
			Build.Add<PassiveEffect>(o, "effectType", PassiveEffect.PassiveEffectType.Speed, "mModValue", 0.25f);
			return o;
		});

		// Every truck: the mounts the items are placed on, and a palette-coloured body.
		R("Prefabs/Trucks/Truck", () => {
			GameObject o = Build.Obj("Truck");
			Child(o, "Color1").AddComponent<SpriteRenderer>();
			o.AddComponent<ColorPaletteSprite>();
			GameObject tAttach = Child(o, "AttachmentPoint", 0, 0.5f);
			Child(tAttach, "TopMount");
			GameObject tPerk = Child(o, "PerkPoint");
			Child(tPerk, "BackSideMount", -0.8f, 0);
			Child(tPerk, "TopMount", 0, 0.5f);
			Child(tPerk, "FenderMount", 0.8f, -0.2f);
			Build.Add<Truck>(o, "mAttachmentSpawnPoint", tAttach.transform, "mPerkSpawnPoint", tPerk.transform,
				"mShotgunSpawnPoint", Child(o, "ShotgunPoint", 0.8f, 0).transform);
			return o;
		});

		R("Prefabs/Powerups/HealthPack", () => {
			GameObject o = Pickup("HealthPack");
			Child(o, "Glow").AddComponent<SpriteRenderer>();
			Child(o, "Cross").AddComponent<SpriteRenderer>();
			o.AddComponent<HealthPack>();
			return o;
		});
		R("Prefabs/Powerups/ShotgunPowerup", () => {
			GameObject o = Pickup("ShotgunPowerup");
			Child(o, "Icon").AddComponent<SpriteRenderer>();
			Build.Add<ShotgunPowerup>(o, "aItems", new ItemData[] {
				Resources.Load<ItemData>("Data/Items/Shotguns/Player/Spread"),
				Resources.Load<ItemData>("Data/Items/Shotguns/Player/Electro") });
			return o;
		});
	}

	/// <summary>
	/// A drifting pickup the player's collider triggers.
	/// </summary>
	static GameObject Pickup(string aName) {
		GameObject o = Build.Obj(aName);
		o.AddComponent<SpriteRenderer>();
		o.AddComponent<PVAudioSource>();
		Body(o, true);
		Trigger<BoxCollider2D>(o);
		return o;
	}

	// ---- coins, chest, Nates, backgrounds ----

	static void RegisterWorld() {
		R("Prefabs/Coin", () => {
			GameObject o = Build.Obj("Coin");
			o.AddComponent<SpriteRenderer>();
			o.AddComponent<Coin>();
			return o;
		});
		// The chest is enabled by GameManager once it has slid in; tapping it opens it.
		R("Prefabs/EndLevelChest", () => {
			GameObject o = Build.Obj("EndLevelChest");
			o.AddComponent<SpriteRenderer>();
			o.AddComponent<Animator>().AddParameter("Open");
			o.AddComponent<PVAudioSource>();
			o.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
			o.AddComponent<EndLevelChest>().enabled = false;
			return o;
		});
		R("Prefabs/Nates/Nate", () => {
			GameObject o = Build.UI("Nate");
			Animator tAnim = Build.UI("Character", o.transform).AddComponent<Animator>();
			foreach (string t in new[] { "Speak01", "Speak02", "Happy", "Sad" }) {
				tAnim.AddParameter(t);
			}
			return o;
		});
		R("Prefabs/Backgrounds/Gas", () => {
			GameObject o = Build.Obj("Gas");
			Child(o, "Particles").AddComponent<ParticleSystem>();
			return o;
		});
		R("Prefabs/Backgrounds/Stars", () => {
			GameObject o = Build.Obj("Stars");
			o.AddComponent<ParticleSystem>();
			return o;
		});
		R("Prefabs/Backgrounds/Junk", () => {
			GameObject o = Build.Obj("Junk");
			o.AddComponent<SpriteRenderer>();
			return o;
		});
		// Overlay, base (the orbit centre) and glow, in that order; the root's colour is the tint.
		R("Prefabs/Backgrounds/Planet", () => {
			GameObject o = Build.Obj("Planet");
			o.AddComponent<SpriteRenderer>();
			foreach (string tName in new[] { "Overlay", "Base", "Glow" }) {
				Child(o, tName).AddComponent<SpriteRenderer>();
			}
			o.AddComponent<BGPlanet>();
			return o;
		});
	}

	// ---- helpers ----

	static void R(string aPath, Func<GameObject> aBuild) {
		EngineHost.RegisterPrefab(aPath, aBuild);
	}

	static GameObject P(string aPath) {
		return EngineHost.GetPrefab(aPath);
	}

	static GameObject Child(GameObject aParent, string aName, float aX = 0, float aY = 0) {
		GameObject tChild = Build.Obj(aName, aParent.transform);
		tChild.transform.localPosition = new Vector3(aX, aY, 0);
		return tChild;
	}

	static T Trigger<T>(GameObject aObj) where T : Collider2D {
		T tCollider = aObj.AddComponent<T>();
		tCollider.isTrigger = true;
		return tCollider;
	}

	/// <summary>
	/// A body that floats (no gravity); kinematic ones only move where the code puts them.
	/// </summary>
	static Rigidbody2D Body(GameObject aObj, bool aKinematic) {
		Rigidbody2D tBody = aObj.GetComponent<Rigidbody2D>() ?? aObj.AddComponent<Rigidbody2D>();
		tBody.gravityScale = 0;
		tBody.isKinematic = aKinematic;
		return tBody;
	}

	/// <summary>
	/// A straight ramp from aFrom at 0 to aTo at 1.
	/// </summary>
	static AnimationCurve Ease(float aFrom, float aTo) {
		return AnimationCurve.Linear(0, aFrom, 1, aTo);
	}

	static void Size(GameObject aObj, float aSize) {
		aObj.GetComponent<BoxCollider2D>().size = new Vector2(aSize, aSize);
		aObj.transform.Find("Hitbox").GetComponent<BoxCollider2D>().size = new Vector2(aSize, aSize);
	}
}
