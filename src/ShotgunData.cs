/*
 * Item asset for a shotgun that reports its Type as Shotgun, the same as its base. It adds a
 * bullet prefab and a muzzle flash prefab, plus a fire rate that the inspector keeps between 0 and
 * 5 and a setter can change.
 */
using UnityEngine;

public class ShotgunData : ItemData
{
	#region EDITOR PROPERTIES
	[SerializeField, Header("Shotgun Item Attributes")]
	protected GameObject bulletPrefab;

	[SerializeField]
	protected GameObject muzzleFlash;
	
	[Range(0f, 5f)]
	[SerializeField]
	protected float fireRate;
	#endregion
	
	
	#region PROPERTIES
	public override ItemType Type
	{
		get { return ItemType.Shotgun; }
	}

	public GameObject BulletPrefab
	{
		get { return bulletPrefab; }
	}
	
	public GameObject MuzzleFlash
	{
		get { return muzzleFlash; }
	}

	public float FireRate
	{
		get { return fireRate; }
		set { fireRate = value; }
	}
	#endregion
}
