public enum Length { Short, Medium, Long }
public enum MusicAreas { MainMenu, Credits, Bay, InGame, Tutorial, Boss, Rusty }
public enum PerkMountPoint { Fender, Top, BackSide }
public enum Quality { Low, Medium, High }
/// <summary>
/// Unity stores enum fields in scenes and prefabs by integer value, so add new sound effects at the
/// end; inserting or reordering shifts every later assignment.
/// </summary>
public enum SFXTypes { MainMenuPlayGame,
        NonModalButton, ModalButton, ModalOpen, ModalClose, ButtonToggleOn, ButtonToggleOff, TabSelect, InGamePauseOpen, InGamePauseClose, ItemSelect,
        ItemEquip, ItemLocked, PurchaseItem, UpgradeItem, LevelCompleted, RegularShotgunFire, EnemyRegularShotgunFire,
    BulletHitPop01, BulletHitPop02, BulletHitPop03, RegularShotgunHit, AsteroidHit, MissileHit, ModalFail}
public enum SpawnType { Left, Top, Bottom, Right }
/// <summary>
/// The first member has value 0 and is the default for uninitialised fields, so MainMenu is the
/// starting state.
/// </summary>
public enum State { MainMenu, Bay, InGame }
public enum TutorialState { Intro, WaitingForInput, AsteroidWave1, WaitingForMissiles, MissilesFired, RustyIntro, Crash, Nates, NateDialog}
public enum TweenType { Linear, Exponential, InvertedExponential, Quadratic, Bounce, Elastic, Rand, Wobble}
public enum MovementType { Linear, Sin, Kamikaze, Random, Scrollbar, AI, MindControlled }
/// <summary>
/// Custom is last, so new upgrade kinds go before it only if no asset stores these values.
/// </summary>
public enum UpgradeType { DamageIncrease, FireSpeed, BulletSpeed, MoveSpeed,
        CooldownReduction, Accuracy, HealthIncrease, Custom }
