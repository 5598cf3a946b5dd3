/*
 * Base asset for items: ID, prefab, icons, cost and description, plus attachment attributes such
 * as use type, cooldown, level, activation sound and upgrade values. Subclasses override Type, and
 * this base reports Shotgun; only ActivateSound and PowerupIcon have setters.
 */
using UnityEngine;

public class ItemData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	protected int itemID;
	
	[SerializeField]
	protected GameObject prefab;

	[SerializeField]
	protected Sprite icon;

	[SerializeField]
	protected Sprite iconColored;

	[SerializeField]
	protected int cost;

	[SerializeField, Tooltip("Adds the item description"), TextArea(5, 10)]
	protected string desc;
	
	[Header("Attachment Item Attributes")]
	[SerializeField]
	protected ItemUseType useType;

	/// <summary>
	/// Inspector sliders keep both the cooldown and the level between 0 and 30.
	/// </summary>
	[Tooltip("How long the player must wait between uses")]
	[SerializeField, Range(0, 30)]
	protected float cooldown;

	[Range(0, 30)]
	[SerializeField]
	protected int level;

	[SerializeField]
	protected AudioClip activateSound;

	[SerializeField]
	protected UpgradeValues[] upgradeValues;

	[SerializeField]
	protected Sprite powerupIcon;
	#endregion
	
	#region PROPERTIES
	/// <summary>
	/// Returns the asset's Unity object name, not a serialized field.
	/// </summary>
	public string Name
	{
		get { return name; }
	}

	public int ItemID
	{
		get { return itemID; }
	}

	public GameObject Prefab
	{
		get { return prefab; }
	}
	
	public Sprite Icon
	{
		get { return icon; }
	}

	public Sprite IconColored
	{
		get { return iconColored; }
	}

	public int Cost
	{
		get { return cost; }
	}

	public string Description
	{
		get { return desc; }
	}

	/// <summary>
	/// Virtual; subclasses such as PerkData and TruckData override it with their own category.
	/// </summary>
	public virtual ItemType Type
	{
		get { return ItemType.Shotgun; }
	}
	
	public ItemUseType UseType
	{
		get { return useType; }
	}

	public float Cooldown
	{
		get { return cooldown; }
	}

	public int Level
	{
		get { return level; }
	}
	
	public AudioClip ActivateSound
	{
		get { return activateSound; }
		set { activateSound = value; }
	}
	
	public UpgradeValues[] UpgradeValues
	{
		get { return upgradeValues; }
	}

	public Sprite PowerupIcon
	{
		get { return powerupIcon; }
		set { powerupIcon = value; }
	}
	#endregion
}
