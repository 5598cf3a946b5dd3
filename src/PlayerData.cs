using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerData : Player
{
    /// <summary>
    /// Last save tree read or written; SaveGame replaces it with a fresh tree each call, so nothing
    /// from a previous load survives a save.
    /// </summary>
    Ferr_JSONValue mPlayerData;

    public Cargo CurrentCargo { get { return mCurrentCargo; } set { mCurrentCargo = value; } }

    [SerializeField]
    Cargo mCurrentCargo;

    /// <summary>
    /// The levels that which the player has completed.
    /// </summary>
    List<LevelData> mCompletedLevels;

    /// <summary>
    /// The dictionary containing the player's currently equipped items.
    /// </summary>
    Dictionary<ItemType, Item> mCurrentItems = new Dictionary<ItemType, Item>();

    /// <summary>
    /// Combat XP per combat level; CombatLevel divides by it, so it must stay nonzero.
    /// </summary>
    int XPToLevel = 100;

    #region Properties

    /// <summary>
    /// Gets and sets the levels that the player has completed.
    /// </summary>
    public List<LevelData> CompletedLevels
    {
        // Created lazily so callers can Add without a null check, even after the setter was given
        // null.
        get
        {
            if (mCompletedLevels == null)
            {
                mCompletedLevels = new List<LevelData>();
            }
            return mCompletedLevels;
        }

        set
        {
            mCompletedLevels = value;
        }
    }

    /// <summary>
    /// Gets the dictionary containing the user's currently equipped items.
    /// </summary>
    public Dictionary<ItemType, Item> CurrentItems { get { return mCurrentItems; } }

    /// <summary>
    /// Equips an item.
    /// </summary>
    public void EquipItem(Item aItem)
    {
        if (aItem == null)
        {
            return;
        }

        // Each slot keeps one item, so equipping replaces whatever that type had before.
        switch (aItem.Data.Type)
        {
            case ItemType.Attachment:
                PlayerData.CooldownReduction = 0f;
                mCurrentItems[ItemType.Attachment] = aItem;
                Player.Instance.PlayerCombat.SwapAttachment(aItem);
                break;
            case ItemType.Shotgun:
                mCurrentItems[ItemType.Shotgun] = aItem;
                Player.Instance.PlayerCombat.SwapGun(aItem);
                break;
            case ItemType.Perk:
                PlayerData.CoinMagnet = 0f;
                PlayerCombat.ShieldLevel = 0f;
                mCurrentItems[ItemType.Perk] = aItem;
                Player.Instance.PlayerCombat.SwapPerk(aItem);
                break;
            case ItemType.Truck:
                mCurrentItems[ItemType.Truck] = aItem;
                Player.Instance.PlayerVisuals.SwapTruck(aItem);
                break;
            default:
                Debug.LogError("Could not find an item in the shop matching " + aItem.Data.Name);
                break;
        }

        // Saving here writes nothing while a load is running, because SaveGame returns early until
        // mLoaded is set.
        HUD.Instance.SetupLoadoutItems();
        SaveGame();
    }

    Dictionary<ItemType, List<Item>> mInventory = new Dictionary<ItemType, List<Item>>();

    /// <summary>
    /// Gets the dictionary containing the items the player owns.
    /// </summary>
    public Dictionary<ItemType, List<Item>> Inventory { get { return mInventory; } }

    #endregion

    #region From Player
    int mSpaceBitCoins;
    int mCurrentSBC;
    int mMoneyBooster;
    float mCoinMagnet;

    public float CooldownReduction = 0.0f;

    bool mLoaded;

    int mHaggleLevel;

    /// <summary>
    /// The number of enemies killed by the player.
    /// </summary>
    int mNumEnemiesKilled;

    float mCombatXP;


    public bool Loaded { get { return mLoaded; } }

    /// <summary>
    /// Checks if the player owns a specified item.
    /// </summary>
    /// <param name="aItem">The specified item to check.</param>
    /// <returns>False if the player does not own the specified item.</returns>
    public bool OwnsItem(Item aItem)
    {
        // Throws KeyNotFoundException if ResetInventory has not yet filled the dictionary for this
        // type; an item counts as owned only when that same instance is in the list.
        List<Item> L = mInventory[aItem.Data.Type];
        for (int i = 0; i < L.Count; ++i)
        {
            if (L[i] == aItem)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets and sets the player's current amount of sbc.
    /// </summary>
    public int Money
    {
        get
        {
            return mSpaceBitCoins;
        }
        set
        {
            // Negative values are ignored, but the HUD refresh still runs with the stored amount.
            if (value >= 0)
            {
                mSpaceBitCoins = value;
            }
            HUD.Instance.UpdateMoney(mSpaceBitCoins);
        }
    }
    public int CurrentMoney
    {
        get
        {
            return mCurrentSBC;
        }
        set
        {
            if (value >= 0)
            {
                mCurrentSBC = value;
            }

            HUD.Instance.Money = mCurrentSBC.ToString();
        }
    }

    /// <summary>
    /// Gets and sets the player's money booster percent; total sbc earned in a level will be increased by this percent.
    /// </summary>
    public int MoneyBooster
    {
        get
        {
            return mMoneyBooster;
        }
        set
        {
            mMoneyBooster = value;
        }
    }

    /// <summary>
    /// Gets and sets the player's coin magnet percent; increases how far coin will be 'attracted' to the player.
    /// </summary>
    public float CoinMagnet
    {
        get
        {
            return mCoinMagnet;
        }
        set
        {
            mCoinMagnet = value;
        }
    }

    /// <summary>
    /// Gets and sets the player's haggle level
    /// </summary>
    public int HaggleLevel
    {
        get
        {
            return mHaggleLevel;
        }
        set
        {
            // Zero and negative values leave the level as it was, so it cannot be set back to zero
            // here.
            if (value > 0)
            {
                mHaggleLevel = value;
            }
        }
    }

    /// <summary>
    /// Gets the number of levels that the player has completed.
    /// </summary>
    public int NumLevelsCompleted { get { return CompletedLevels.Count; } }

    /// <summary>
    /// Gets the percentage of the game the player has completed.
    /// </summary>
    public float PercentComplete { get { return Mathf.Clamp01(NumLevelsCompleted / 48.0f); } }

    /// <summary>
    /// Gets and sets the number of enemies killed by the player.
    /// </summary>
    public int NumEnemiesKilled
    {
        get
        {
            return mNumEnemiesKilled;
        }
        set
        {
            // Only positive values are stored, so the count cannot be reset to zero through the
            // setter.
            if (value > 0)
            {
                mNumEnemiesKilled = value;
            }
        }
    }

    /// <summary>
    /// Resets variables upon the player's respawn.
    /// </summary>
    public void Respawn()
    {
        CooldownReduction = 0.0f;

        if (CurrentCargo != null)
            CurrentCargo.CurrentCargoRemaining = 100.0f;

        CoinMagnet = 0.0f;
    }

    /// <summary>
    /// Gets and sets the player's experience collected.
    /// </summary>
    public float CombatXP
    {
        get
        {
            return mCombatXP;
        }
        set
        {
            mCombatXP = value;
        }
    }

    /// <summary>
    /// Gets the player's combat level.
    /// </summary>
    public int CombatLevel
    {
        get
        {
            // Level begins at 1; with XPToLevel 100, 250 XP gives 1 + 2 = level 3.
            return 1 + (int)(mCombatXP / XPToLevel);
        }
    }
    #endregion

    #region Unity Calls
    void Awake()
    {
    }

    void Start()
    {
        HUD.Instance.Cargo = 100.0f;
        CombatXP = 0;
    }
    #endregion

    #region Data Manipulation

    void ResetInventory()
    {
        mInventory[ItemType.Shotgun] = new List<Item>();
        mInventory[ItemType.Attachment] = new List<Item>();
        mInventory[ItemType.Perk] = new List<Item>();
        mInventory[ItemType.Truck] = new List<Item>();

        mCurrentItems[ItemType.Shotgun] = null;
        mCurrentItems[ItemType.Attachment] = null;
        mCurrentItems[ItemType.Perk] = null;
        mCurrentItems[ItemType.Truck] = null;
    }

    public void ResetSaveData(bool aOnlyItems = false)
    {
        // Also clears every PlayerPrefs key unless aOnlyItems is set; the volume and parallax
        // defaults below then put back any key that is missing.
        Database.Instance.ResetGame();

        if (!aOnlyItems)
        {
            PlayerPrefs.DeleteAll();
        }

        //Default prefs
        if (!PlayerPrefs.HasKey("sfx_volume"))
            PlayerPrefs.SetFloat("sfx_volume", 1);

        if (!PlayerPrefs.HasKey("music_volume"))
            PlayerPrefs.SetFloat("music_volume", 1);

        if (!PlayerPrefs.HasKey("parallax"))
            PlayerPrefs.SetFloat("parallax", 1);

        Music.Instance.SetVolume(-1);
        SFX.Instance.SetVolume();

        HUD.Instance.SetSliders();
    }

    /// <summary>
    /// Loads the player's full collection of saved data.
    /// </summary>
    /// <returns>True once the save data has been loaded.</returns>
    public bool LoadGame()
    {
        // Cleared first so that SaveGame calls made by EquipItem during the load do nothing and
        // cannot overwrite the save halfway.
        mLoaded = false;

        // Empty lists and null slots must exist before loading; both OwnsItem and SaveGame index
        // every item type.
        ResetInventory();

        mPlayerData = Database.Instance.LoadGame();

        List<int> checkList = new List<int>();
        //  Load or instantiate new data
        if (mPlayerData != null) // Load data if exists
        {
            Money = Convert.ToInt32(mPlayerData["money"].data);

            Ferr_JSONValue completedLevels = mPlayerData["levels"];
            Ferr_JSONValue purchasedItems = mPlayerData["items.purchased"];
            Ferr_JSONValue equippedItems = mPlayerData["items.equipped"];

            // Four slots, matching the four IDs SaveGame writes; a longer saved array would throw
            // here.
            int[] equipped = new int[4];
            for (int i = 0; i < equippedItems.Length; ++i)
            {
                equipped[i] = Convert.ToInt32(equippedItems[i].data);
            }

            for (int i = 0; i < purchasedItems.Length; ++i)
            {
                int id = Convert.ToInt32(purchasedItems[i][0].data);
                // Repeated item IDs in the save are skipped, so each item is loaded once.
                if (checkList.Contains(id))
                {
                    continue;
                }
                else
                {
                    checkList.Add(id);
                }

                // Holds up to three upgrade entries, and a longer list throws. Saved values are
                // 1-based, and -1 marks an empty entry; for example, 2 unlocks UpgradeValues[1].
                // Any slot not in the save stays 0, and 0 reads UpgradeValues[-1].
                int[] upgrades = new int[3];
                for (int j = 0; j < purchasedItems[i][1].Length; ++j)
                {
                    upgrades[j] = Convert.ToInt32(purchasedItems[i][1][j].data);
                }

                Item item = Shop.Instance.LoadItemID(id);
                item.UpgradesUnlocked.Clear();

                if (equipped.Contains(id))
                {
                    EquipItem(item);
                }

                foreach (int k in upgrades)
                {
                    if (k != -1)
                    {
                        item.UpgradesUnlocked.Add(item.Data.UpgradeValues[k - 1]);
                    }
                }
            }

            int currentEnv = Convert.ToInt32(mPlayerData["current_env"].data);

            LevelManager.Instance.ChangeEnvironment(LevelManager.Instance.Environments[currentEnv]);

            Player.Instance.PlayerData.CompletedLevels.Clear();
            for (int i = 0; i < completedLevels.Length; ++i)
            {
                int envIndex = Convert.ToInt32(completedLevels[i][0].data);
                for (int j = 0; j < completedLevels[i][1].Length; ++j)
                {
                    int star = Convert.ToInt32(completedLevels[i][1][j].data);

                    // Any rating above zero marks the level completed and available; zero makes it
                    // unavailable and sets TimesCompleted to 0.
                    LevelManager.Instance.Environments[envIndex].Levels[j].TimesCompleted = star > 0 ? 2 : 0;

                    if (star > 0)
                    {
                        Player.Instance.PlayerData.CompletedLevels.Add(LevelManager.Instance.Environments[envIndex].Levels[j].Data);
                    }
                    
                    LevelManager.Instance.Environments[envIndex].Levels[j].Available = star > 0 ? true : false;
                    LevelManager.Instance.Environments[envIndex].Levels[j].BestStarRating = star;
                }
            }

            // The first environment is always open. Completing environment i opens i + 1, and only
            // the first two can open a next one. Set after the levels, whose TimesCompleted setter
            // can complete and open environments from what was in memory.
            LevelManager.Instance.Environments[0].Unlocked = true;

            for (int i = 0; i < mPlayerData["completed_env"].Length; ++i)
            {
                LevelManager.Instance.Environments[i].Complete = (bool)mPlayerData["completed_env"][i].data;

                if (i < 2)
                {
                    LevelManager.Instance.Environments[i + 1].Unlocked = LevelManager.Instance.Environments[i].Complete;
                }
            }

            HUD.Instance.GameCompletion(Player.Instance.PlayerData.PercentComplete);
        }
        else // Instantiate
        {
            // With no save yet, the player gets the starting items and 500 money, and the new
            // game is saved straight away.
            Shop.Instance.GiveStartingItems();

            Money = 500;

            LevelManager.Instance.ChangeEnvironment(LevelManager.Instance.Environments[0]);

            mLoaded = true;
            SaveGame();
        }

        //Default prefs
        if (!PlayerPrefs.HasKey("sfx_volume"))
            PlayerPrefs.SetFloat("sfx_volume", 1);

        if (!PlayerPrefs.HasKey("music_volume"))
            PlayerPrefs.SetFloat("music_volume", 1);

        if (!PlayerPrefs.HasKey("parallax"))
            PlayerPrefs.SetFloat("parallax", 1);


        Music.Instance.SetVolume(-1);
        SFX.Instance.SetVolume();

        HUD.Instance.SetSliders();

        // Saving a loaded game is allowed only after this point.
        mLoaded = true;

        return true;
    }

    /// <summary>
    /// Equips an item the player owns.
    /// </summary>
    /// <param name="aItemData">The item to equip</param>
    public void EquipItem(ItemData aItemData)
    {
        // Only items already in the inventory can be equipped; the match is by ItemData reference.
        for (int i = 0; i < Inventory[aItemData.Type].Count; ++i)
        {
            if (Inventory[aItemData.Type][i].Data == aItemData)
            {
                EquipItem(Inventory[aItemData.Type][i]);
                return;
            }
        }

        Debug.LogError("Tried to equip an item the player doesn't own");
    }

    /// <summary>
    /// Saves the player's full collection of saved data.
    /// </summary>
    /// <returns>False if the save data has not been loaded yet.</returns>
    public bool SaveGame()
    {
        if (!mLoaded)
        {
            return false;
        }

        mPlayerData = new Ferr_JSONValue();

        mPlayerData["money"] = Money;

        List<object[]> items = new List<object[]>();
        // Written in Attachment, Shotgun, Perk, Truck order, with 0 for an empty slot. LoadGame
        // only checks whether an ID is in this list, so the order is not read back.
        object[] equip = new object[]{
            mCurrentItems[ItemType.Attachment] == null ? 0 : mCurrentItems[ItemType.Attachment].Data.ItemID,
            mCurrentItems[ItemType.Shotgun] == null ? 0 : mCurrentItems[ItemType.Shotgun].Data.ItemID,
            mCurrentItems[ItemType.Perk] == null ? 0 : mCurrentItems[ItemType.Perk].Data.ItemID,
            mCurrentItems[ItemType.Truck] == null ? 0 : mCurrentItems[ItemType.Truck].Data.ItemID
        };

        for (int i = 0; i < mInventory[ItemType.Attachment].Count; ++i)
        {
            items.Add(new object[] { mInventory[ItemType.Attachment][i].Data.ItemID, mInventory[ItemType.Attachment][i].SerializedUnlocks() });
        }

        for (int i = 0; i < mInventory[ItemType.Shotgun].Count; ++i)
        {
            items.Add(new object[] { mInventory[ItemType.Shotgun][i].Data.ItemID, mInventory[ItemType.Shotgun][i].SerializedUnlocks() });
        }

        for (int i = 0; i < mInventory[ItemType.Perk].Count; ++i)
        {
            items.Add(new object[] { mInventory[ItemType.Perk][i].Data.ItemID, mInventory[ItemType.Perk][i].SerializedUnlocks() });
        }

        for (int i = 0; i < mInventory[ItemType.Truck].Count; ++i)
        {
            items.Add(new object[] { mInventory[ItemType.Truck][i].Data.ItemID, mInventory[ItemType.Truck][i].SerializedUnlocks() });
        }

        List<object[]> levels = new List<object[]>();

        // Exactly three environments are saved, with indexes 0 to 2, and LoadGame reads them back
        // through the index stored first in each pair.
        levels.Add(new object[] { 0, LevelManager.Instance.SeralizeLevels(0) });
        levels.Add(new object[] { 1, LevelManager.Instance.SeralizeLevels(1) });
        levels.Add(new object[] { 2, LevelManager.Instance.SeralizeLevels(2) });

        mPlayerData["items"] = new Ferr_JSONValue();
        // Written as nested "items" → "purchased"/"equipped"; LoadGame looks these up with the
        // dotted keys "items.purchased" and "items.equipped".
        mPlayerData["items"]["purchased"] = new Ferr_JSONValue(items.ToArray());
        mPlayerData["items"]["equipped"] = new Ferr_JSONValue(equip);
        mPlayerData["levels"] = new Ferr_JSONValue(levels.ToArray());
        mPlayerData["current_env"] = new Ferr_JSONValue(LevelManager.Instance.CurrentEnvironment.Data.EnvironmentID);
        mPlayerData["completed_env"] = new Ferr_JSONValue(
            new object[] {
                LevelManager.Instance.Environments[0].Complete,
                LevelManager.Instance.Environments[1].Complete,
                LevelManager.Instance.Environments[2].Complete
            }
        );

        Database.Instance.SaveGame(mPlayerData);

        return true;
    }
    #endregion
}
