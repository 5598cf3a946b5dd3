/*
 * Shop loads every purchasable item in four categories (shotguns, attachments, perks and trucks)
 * from Resources in Awake. It sorts each category by Level and wraps the entries as Item objects,
 * kept in per-category lists and in a dictionary keyed by ItemType. Buying, upgrading, handing out
 * starting items and restoring saved items all change the money and inventory of
 * Player.Instance.PlayerData, so that player must exist before any of these calls. Debug fields in
 * the Inspector let Start give the player everything, then equip and upgrade chosen items. The
 * static Instance points at the shop that woke up last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shop : MonoBehaviour
{

    #region Static Instance
    public static Shop Instance;
    #endregion

    #region Item Data

    /// <summary>
    /// Holds the same list objects as the four fields below. Only LoadItemID reads through it, and
    /// the other methods use the fields directly.
    /// </summary>
    private Dictionary<ItemType, List<Item>> mItems = new Dictionary<ItemType, List<Item>>();

    /// <summary>
    /// After sorting, index 0 of each list holds the lowest Level. GiveStartingItems and the
    /// ForceBuy methods rely on that.
    /// </summary>
    private List<Item> mShotguns;
    private List<Item> mAttachments;
    private List<Item> mPerks;
    private List<Item> mTrucks;
    #endregion

    #region Force Buy

    [SerializeField, Header("Debug Variables")]
    private bool forceBuyAll;
    
    [SerializeField]
    private ShotgunData forceStartingGun;
    
    [SerializeField]
    private AttachmentData forceStartingAttachment;
    
    [SerializeField]
    private PerkData forceStartingPerk;
    
    [SerializeField]
    private TruckData forceStartingTruck;

    /// <summary>
    /// Sets how many of the first three upgrades TestBuyAll buys for each forced item. A value of 0
    /// or less buys none and grants no money, and any value above 3 acts as 3.
    /// </summary>
    [SerializeField]
    private int forceUpgradeLevel;

    #endregion

    //Initialize singleton and all purchaseable equipment
    void Awake()
    {
        Instance = this;
        var itemLists = new List<ItemData[]>();

        // Each array is sorted in place below, and the Item wrappers are built afterwards, so list
        // order follows Level.
        var shotgunData = Resources.LoadAll<ItemData>("Data/Items/Shotguns/Player");
        var attachmentData = Resources.LoadAll<ItemData>("Data/Items/Attachments");
        var perkData = Resources.LoadAll<ItemData>("Data/Items/Perks");
        var truckData = Resources.LoadAll<ItemData>("Data/Items/Trucks");

        // The arrays go into itemLists by reference, so the sorting loop reorders shotgunData and
        // the others directly.
        itemLists.Add(shotgunData);
        itemLists.Add(attachmentData);
        itemLists.Add(perkData);
        itemLists.Add(truckData);

        // Set our item by lists 
        foreach (var itemList in itemLists)
        {
            // Each swap of an out-of-order pair restarts the scan at zero, and the scan ends after
            // a full pass with no swaps. For example, levels [3,1,2] become [1,3,2] and restart,
            // then [1,2,3] and restart, then a clean pass ends it. Only a strictly greater Level
            // swaps, so equal levels keep their order.
            for (int i = 0; i < itemList.Length; i++)
            {
                if (i + 1 < itemList.Length && itemList[i].Level > itemList[i + 1].Level)
                {
                    // move the element after down one
                    var tempData = itemList[i];
                    itemList[i] = itemList[i + 1];
                    itemList[i + 1] = tempData;

                    // we have to start over at zero
                    i = -1;
                }

                else if (i + 1 < itemList.Length && itemList[i].Level == itemList[i + 1].Level)
                {
                    // Equal levels sit next to each other once sorted. This check runs on every
                    // pass that reaches the pair before a restart, so the same pair can be
                    // reported more than once.
                    Debug.LogWarning("Multiple items of type " + itemList[i].Type.ToString() + " have the same level! This is bad! Items in question: " + itemList[i].Name + " and " + itemList[i + 1].Name);
                }

            }
        }
        
        // Built after sorting, so index order in these lists matches Level order.
        mShotguns = new List<Item>();
        for (int i = 0; i < shotgunData.Length; i++)
        {
            mShotguns.Add(new Item(shotgunData[i]));
        }

        mAttachments = new List<Item>();
        for (int i = 0; i < attachmentData.Length; i++)
        {
            mAttachments.Add(new Item(attachmentData[i]));
        }

        mPerks = new List<Item>();
        for (int i = 0; i < perkData.Length; i++)
        {
            mPerks.Add(new Item(perkData[i]));
        }

        mTrucks = new List<Item>();
        for (int i = 0; i < truckData.Length; i++)
        {
            mTrucks.Add(new Item(truckData[i]));
        }

        // Initilize the items dictionary
        mItems.Add(ItemType.Attachment, mAttachments);
        mItems.Add(ItemType.Shotgun, mShotguns);
        mItems.Add(ItemType.Perk , mPerks);
        mItems.Add(ItemType.Truck, mTrucks);
    }



    //Try to run a buy all command if we're in debug mode
    void Start()
    {
        // Runs in Start, after Awake has filled the lists that TestBuyAll copies.
        if (forceBuyAll)
        {
            TestBuyAll();
        }
    }
    // Adds the starting items to the players inventory
    public void GiveStartingItems()
    {
        // Check to see if a player already owns that item, if not... give it to 'em
        if(!Player.Instance.PlayerData.Inventory[ItemType.Truck].Contains(mTrucks[0]))
        {
            // Each category is checked before adding, so calling this again on a save that already
            // owns the first items does not duplicate them. No perk is given. An empty category
            // list makes the [0] index throw.
            Player.Instance.PlayerData.Inventory[ItemType.Truck].Add(mTrucks[0]);
        }

        if (!Player.Instance.PlayerData.Inventory[ItemType.Shotgun].Contains(mShotguns[0]))
        {
            Player.Instance.PlayerData.Inventory[ItemType.Shotgun].Add(mShotguns[0]);
        }

        if (!Player.Instance.PlayerData.Inventory[ItemType.Attachment].Contains(mAttachments[0]))
        {
            Player.Instance.PlayerData.Inventory[ItemType.Attachment].Add(mAttachments[0]);
        }
        
        
        // 'Equip' the items that the players getting
        Player.Instance.PlayerData.EquipItem(mTrucks[0]);
        // Equipping happens whether or not the item was just added.
        Player.Instance.PlayerData.EquipItem(mShotguns[0]);
        Player.Instance.PlayerData.EquipItem(mAttachments[0]);
    }

    // Get all items that we're selling of a certain type
    public List<Item> GetItems(ItemType aType)
    {
        // Returns the shop's own list, not a copy, so changes by the caller alter the stock. A
        // type with no case returns null.
        switch (aType)
        {
            case ItemType.Shotgun:
                return mShotguns;
            case ItemType.Attachment:
                return mAttachments;
            case ItemType.Perk:
                return mPerks;
            case ItemType.Truck:
                return mTrucks;
        }
        return null;
    }
    
    /// <summary>
    /// Skipped when forceBuyAll is set, because TestBuyAll has already given everything. It equips
    /// the first owned shotgun, which may not be the one BuyItem handled, and does so even when
    /// BuyItem returned null.
    /// </summary>
    public void ForceBuyShotgun()
    {
        if (!forceBuyAll)
        {
            BuyItem(mShotguns[0]);
            Player.Instance.PlayerData.EquipItem(Player.Instance.PlayerData.Inventory[ItemType.Shotgun][0]);
        }
    }

    public void ForceBuyMissiles()
    {
        if (!forceBuyAll)
        {
            BuyItem(mAttachments[0]);
            Player.Instance.PlayerData.EquipItem(Player.Instance.PlayerData.Inventory[ItemType.Attachment][0]);
        }
    }

    /// <summary>
    /// Start calls this with aOverride false, so it runs even with forceBuyAll set. A call with
    /// aOverride true returns early only when forceBuyAll is set.
    /// </summary>
    public void TestBuyAll(bool aOverride = false)
    {
        if (aOverride && forceBuyAll)
            return; 

        if (forceUpgradeLevel > 0)
        {
            // The top-up lets the BuyUpgrade calls below pass their money check.
            Player.Instance.PlayerData.Money += 100000;
        }

        // Fresh lists replace the inventory, so earlier ownership is dropped before every shop
        // item is added.
        Player.Instance.PlayerData.Inventory[ItemType.Truck] = new List<Item>();
        Player.Instance.PlayerData.Inventory[ItemType.Shotgun] = new List<Item>();
        Player.Instance.PlayerData.Inventory[ItemType.Attachment] = new List<Item>();
        Player.Instance.PlayerData.Inventory[ItemType.Perk] = new List<Item>();

        Player.Instance.PlayerData.Inventory[ItemType.Truck].AddRange(mTrucks);
        Player.Instance.PlayerData.Inventory[ItemType.Shotgun].AddRange(mShotguns);
        Player.Instance.PlayerData.Inventory[ItemType.Attachment].AddRange(mAttachments);
        Player.Instance.PlayerData.Inventory[ItemType.Perk].AddRange(mPerks);
        
        if (forceStartingTruck != null)
        {
            Player.Instance.PlayerData.EquipItem(forceStartingTruck);
        }
        
        if (forceStartingGun != null)
        {
            Player.Instance.PlayerData.EquipItem(forceStartingGun);
            
            if (forceUpgradeLevel > 0)
            {
                // Upgrades go to whatever EquipItem made current for the category. Each BuyUpgrade
                // saves the game. For example, forceUpgradeLevel 2 buys UpgradeValues[0] and [1].
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun], forceStartingGun.UpgradeValues[0]);
            }
            if (forceUpgradeLevel > 1)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun], forceStartingGun.UpgradeValues[1]);
            }
            if (forceUpgradeLevel > 2)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Shotgun], forceStartingGun.UpgradeValues[2]);
            }
        }
        
        if (forceStartingAttachment != null)
        {
            Player.Instance.PlayerData.EquipItem(forceStartingAttachment);

            if (forceUpgradeLevel > 0)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Attachment], forceStartingAttachment.UpgradeValues[0]);
            }
            if (forceUpgradeLevel > 1)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Attachment], forceStartingAttachment.UpgradeValues[1]);
            }
            if (forceUpgradeLevel > 2)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Attachment], forceStartingAttachment.UpgradeValues[2]);
            }
        }
        
        if (forceStartingPerk != null)
        {
            Player.Instance.PlayerData.EquipItem(forceStartingPerk);

            if (forceUpgradeLevel > 0)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Perk], forceStartingPerk.UpgradeValues[0]);
            }
            if (forceUpgradeLevel > 1)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Perk], forceStartingPerk.UpgradeValues[1]);
            }
            if (forceUpgradeLevel > 2)
            {
                BuyUpgrade(Player.Instance.PlayerData.CurrentItems[ItemType.Perk], forceStartingPerk.UpgradeValues[2]);
            }
        }
        // Refreshes the HUD after the equipment has changed.
        HUD.Instance.SetInGameItems();
    }

    //Load an item from PlayerPrefs based on the item's data's itemID
    //Used when the player starts the game. No good reason to use it anywhere else.
    public Item LoadItemID(int aItemID)
    {
        
        // Categories are searched in the order shotgun, attachment, perk, truck, and the first
        // match by ItemID wins. An already-owned shotgun is not returned: the warning is logged
        // and the search goes on, so the call ends in null unless a later category has the same
        // ID.
        for (int i = 0; i < mItems[ItemType.Shotgun].Count; i++)
        {
            if (mItems[ItemType.Shotgun][i].Data.ItemID == aItemID)
            {
                // Each category is checked for duplicates, so an item loaded twice is owned once.
                if (!Player.Instance.PlayerData.Inventory[mItems[ItemType.Shotgun][i].Data.Type].Contains(mItems[ItemType.Shotgun][i]))
                {
                    Player.Instance.PlayerData.Inventory[ItemType.Shotgun].Add(mItems[ItemType.Shotgun][i]);
                    return mItems[ItemType.Shotgun][i];
                }
                else
                {
                    Debug.LogWarning("Loading a dupe, yo");
                }
            }
        }
        for (int i = 0; i < mItems[ItemType.Attachment].Count; i++)
        {
            if (mItems[ItemType.Attachment][i].Data.ItemID == aItemID)
            {
                if (!Player.Instance.PlayerData.Inventory[ItemType.Attachment].Contains(mItems[ItemType.Attachment][i]))
                {
                    Player.Instance.PlayerData.Inventory[ItemType.Attachment].Add(mItems[ItemType.Attachment][i]);
                }
                // Unlike the shotgun branch, an attachment that is already owned is still
                // returned.
                return mItems[ItemType.Attachment][i];
            }
        }
        for (int i = 0; i < mItems[ItemType.Perk].Count; i++)
        {
            if (mItems[ItemType.Perk][i].Data.ItemID == aItemID)
            {
                if (!Player.Instance.PlayerData.Inventory[ItemType.Perk].Contains(mItems[ItemType.Perk][i]))
                {
                    Player.Instance.PlayerData.Inventory[ItemType.Perk].Add(mItems[ItemType.Perk][i]);
                }
                return mItems[ItemType.Perk][i];
            }
        }
        for (int i = 0; i < mItems[ItemType.Truck].Count; i++)
        {
            if (mItems[ItemType.Truck][i].Data.ItemID == aItemID)
            {
                if (!Player.Instance.PlayerData.Inventory[ItemType.Truck].Contains(mItems[ItemType.Truck][i]))
                {
                    Player.Instance.PlayerData.Inventory[ItemType.Truck].Add(mItems[ItemType.Truck][i]);
                }
                return mItems[ItemType.Truck][i];
            }
        }
        
        // Null means no category holds this ID.
        return null;
    }

    //Takes a passed in item and adds it to the player's inventory and then removes the appropriate amount of money if they can buy it.
    public Item BuyItem(Item aItem)
    {
        // The purchase is refused only when the player cannot afford it and is outside the
        // tutorial. In the tutorial, money can go negative: 50 money and a cost of 200 leaves
        // -150.
        if (!CanBuyItem(aItem) && !Tutorial.Instance.InTutorial)
        {
            Debug.LogError("Player doesn't have enough money to buy " + aItem.Data.Name);
            return null;
        }
        bool itemFound = false;

        // Checks that the item is one the shop lists for its own type, using List.Contains, which
        // relies on Item's equality.
        switch (aItem.Data.Type)
        {
            case ItemType.Attachment:
                itemFound = mAttachments.Contains(aItem);
                break;
            case ItemType.Shotgun:
                itemFound = mShotguns.Contains(aItem);
                break;
            case ItemType.Perk:
                itemFound = mPerks.Contains(aItem);
                break;
            case ItemType.Truck:
                itemFound = mTrucks.Contains(aItem);
                break;
            default:
                Debug.LogError("Could not find an item in the shop matching " + aItem.Data.Name);
                break;
        }

        // We found the item
        if (itemFound)
        {
            // An item the player already owns is not charged or equipped again and falls through
            // to return null.
            if (!Player.Instance.PlayerData.Inventory[aItem.Data.Type].Contains(aItem))
            {
                // Buying charges the cost, adds the item and equips it, but does not save, unlike
                // BuyUpgrade.
                Player.Instance.PlayerData.Money -= aItem.Data.Cost;
                Player.Instance.PlayerData.Inventory[aItem.Data.Type].Add(aItem);
                Player.Instance.PlayerData.EquipItem(aItem);
                return aItem;
            }
            else
            {
                //the player already owns that item
            }
        }
        else
        {
            Debug.LogError("Can't buy this item, it doesn't exist!");
        }

        // Null when nothing was bought.
        return null;
    }

    //Takes a passed in item and a passed in upgrade object and removes the appropriate amount of money if the player can buy it
    //adds the upgrade to the item in question and saves the player prefs. (This gets called alot, so we're saving each time)

    //Returns a boolean whether the upgrade was bought or not
    public bool BuyUpgrade(Item aItem, UpgradeValues aUpgrade)
    {
        // Only money is checked here, with no tutorial exception. Money equal to the cost is
        // enough.
        if(Player.Instance.PlayerData.Money >= aUpgrade.Cost)
        {
            Player.Instance.PlayerData.Money -= aUpgrade.Cost;
            aItem.UpgradesUnlocked.Add(aUpgrade);
            // Saves after each upgrade.
            Player.Instance.PlayerData.SaveGame();
            return true;
        }
        return false;
    }

    //Tells whether a client can buy a certain upgrade and returns a bool about it.
    public bool CanBuyUpgrade(Item aItem, UpgradeValues aUpgrade)
    {
        // aItem is not used. Only the upgrade's cost against current money decides the result.
        return (Player.Instance.PlayerData.Money >= aUpgrade.Cost);

    }

    //Checks to see if the passed in item is purchasable based on the player's money amount
    public bool CanBuyItem(Item aItem)
    {
        // Money equal to the cost counts as affordable: 100 money and a cost of 100 returns true.
        return (Player.Instance.PlayerData.Money >= aItem.Data.Cost);
    }

    

    //Gets a list of items that are on sale currently. Returns it.
    public List<Item> ItemsAvailible()
    {
        // Builds a new list on each call, in the order attachments, shotguns, perks, trucks. It
        // keeps only items the player does not own and can afford now.
        List<Item> tAvailibleItems = new List<Item>();

        foreach (var item in mAttachments)
        {
            if (!Player.Instance.PlayerData.OwnsItem(item) && CanBuyItem(item))
                tAvailibleItems.Add(item);
        }

        foreach (var item in mShotguns)
        {
            if (!Player.Instance.PlayerData.OwnsItem(item) && CanBuyItem(item))
                tAvailibleItems.Add(item);
        }

        foreach (var item in mPerks)
        {
            if (!Player.Instance.PlayerData.OwnsItem(item) && CanBuyItem(item))
                tAvailibleItems.Add(item);
        }

        foreach (var item in mTrucks)
        {
            if (!Player.Instance.PlayerData.OwnsItem(item) && CanBuyItem(item))
                tAvailibleItems.Add(item);
        }

        return tAvailibleItems;
    }
}
