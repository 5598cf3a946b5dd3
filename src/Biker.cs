/*
 * Enemy that, after the base startup runs, turns shooting on, aims at the player and sets
 * mMovementSalt to zero.
 */
using UnityEngine;

public class Biker : CombatEnemy 
{
	[SerializeField]
	private ColorPaletteData mEasyColor;

	[SerializeField]
	private ColorPaletteData mMedColor;

	[SerializeField]
	private ColorPaletteData mHardColor;

	protected override void Start()
	{
		base.Start();
		
		mShootingActive = true;
		mShootAtPlayer = true;
		mMovementSalt = 0;
	}
}
