/// <summary>
/// Declares the game's enumerations for screens and states, sound cues, tutorial steps, items,
/// upgrades, factions, movement, tweens, spawning and difficulty, with no logic of their own.
/// Members are numbered from zero in declaration order unless given a value, so inserting or
/// reordering members changes the integer behind every later member.
/// </summary>
public enum Length { Short, Medium, Long }
public enum MusicAreas { MainMenu, Credits, Bay, InGame, Tutorial, Boss, Rusty }
public enum PerkMountPoint { Fender, Top, BackSide }
public enum Quality { Low, Medium, High }
/// <summary>
/// An unset field of this type holds MainMenuPlayGame (0); counting on in order, BulletHitPop01 is
/// 18.
/// </summary>
public enum SFXTypes { MainMenuPlayGame,
        NonModalButton, ModalButton, ModalOpen, ModalClose, ButtonToggleOn, ButtonToggleOff, TabSelect, InGamePauseOpen, InGamePauseClose, ItemSelect,
        ItemEquip, ItemLocked, PurchaseItem, UpgradeItem, LevelCompleted, RegularShotgunFire, EnemyRegularShotgunFire,
    BulletHitPop01, BulletHitPop02, BulletHitPop03, RegularShotgunHit, AsteroidHit, MissileHit, ModalFail, EquipItem_03, UnequipItem_03}
public enum SpawnType { Left, Top, Bottom, Right }
public enum State { MainMenu, Bay, InGame }
public enum TutorialState { Intro, WaitingForInput, AsteroidWave1, WaitingForMissiles, MissilesFired, RustyIntro, Crash, Nates, NateDialog}
public enum TweenType { Linear, Exponential, InvertedExponential, Quadratic, Bounce, Elastic, Rand, Wobble}
public enum MovementType { Linear, Sin, Kamikaze, Random, Scrollbar, AI, MindControlled }
public enum UpgradeType { DamageIncrease, FireSpeed, BulletSpeed, MoveSpeed,
        CooldownReduction, Accuracy, HealthIncrease, Custom }
/// <summary>
/// Player is 0, the default of unset faction fields.
/// </summary>
public enum Faction { Player, Enemies, Bad }
public enum ItemType { Shotgun, Attachment, Perk, Truck }
public enum ItemUseType { None, Active }
public enum HUDItemUseType { Attachment, Perk }
public enum Difficulty { Easy, Medium, Hard }
public enum EnemySpawnPattern { None, LeftRight, LeftRight2, LeftRightUniform, LeftRightUniform2, UpDown, ScatteredFromPosition }
/// <summary>
/// None is 0, so an unset field means no damage.
/// </summary>
public enum DamageAmount { None, Small, Medium, Large, Custom }
public enum BGType { Junk, Stars, Planet, Gas }
public enum LaserType { Straight, Targeted }
public enum AttachmentMountPoint { Top }
public enum AudioType { SoundEffect }
/// <summary>
/// The scenes by build index.
/// </summary>
public enum Scenes { Splash, MainMenu, Loading, Game }
/// <summary>
/// The only named value is 100, and any other integer cast to this type has no name.
/// </summary>
public enum TutorialSteps { Tute_Completed = 100 }
