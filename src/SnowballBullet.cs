/*
 * DirectionalBullet subclass whose only addition is a constructor that calls the base.
 */
using UnityEngine;

public class SnowballBullet : DirectionalBullet
{
	public SnowballBullet() : base() {}
}
