/*
 * Wraps an item's data, spawns its prefab tinted with the current truck's color palette, and
 * tracks unlocked upgrades, which it can write out as three upgrade IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item
{
	protected ItemData mData;
	protected GameObject mSpawnedObject;

	private List<UpgradeValues> mUpgradesUnlocked;

	public Item(ItemData aData)
	{
		mData = aData;
	}

	public virtual GameObject Spawn(Vector3 aPos = new Vector3(), Quaternion aRot = new Quaternion(), Vector3 aScale = new Vector3())
	{
		GameObject bb = (GameObject)GameObject.Instantiate(Data.Prefab, aPos, aRot);
		// Only the latest spawn is kept, so Clear removes just that one.
		mSpawnedObject = bb;
		
		ColorPaletteSprite colorPalette = mSpawnedObject.GetComponentInChildren<ColorPaletteSprite>();
		if(colorPalette != null && Player.Instance.PlayerData.CurrentItems[ItemType.Truck] != null)
		{
			colorPalette.colorPalette = ((TruckData)Player.Instance.PlayerData.CurrentItems[ItemType.Truck].Data).TruckColorPalette;
			colorPalette.UpdateSprite();
		}

		return bb;
	}

	public void Clear()
	{
		if(mSpawnedObject != null)
		{
			GameObject.Destroy(mSpawnedObject);
		}
	}

	public virtual ItemData Data {
		get
		{
			return mData;
		}
	}

	public virtual List<UpgradeValues> UpgradesUnlocked
	{
		get
		{
			if(mUpgradesUnlocked == null)
			{
				mUpgradesUnlocked = new List<UpgradeValues>();
			}
			return mUpgradesUnlocked;
		}
		set
		{
			mUpgradesUnlocked = value;
		}
	}

	public object[] SerializedUnlocks()
	{
		object[] unlocks = new object[3];
		for(int i = 0; i < 3; i++)
		{
			// Each of the three slots holds that upgrade's ID, or -1 when empty or null; one
			// unlock with ID 2 gives {2, -1, -1}.
			unlocks[i] = UpgradesUnlocked.Count > i ? UpgradesUnlocked[i] == null ? -1 : UpgradesUnlocked[i].UpgradeID : -1;
		}
		return unlocks;
	}
}
