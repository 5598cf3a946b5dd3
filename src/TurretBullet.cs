/*
 * DirectionalBullet subclass whose only addition is a constructor that calls the base.
 */
using UnityEngine;

public class TurretBullet : DirectionalBullet
{
	public TurretBullet() : base(){}
}
