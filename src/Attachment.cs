/*
 * Builds an item from ItemData and chooses a mount point on the player by item type. Spawning then
 * parents the prefab to that mount at its origin.
 */
using UnityEngine;
using System;


public class Attachment : Item, IUpgradable
{

    private Transform attachPos;
    /// <summary>
    /// This initializer runs before the constructor body, so Player.Instance must already exist
    /// whenever an Attachment is constructed.
    /// </summary>
    private Transform player = Player.Instance.transform;

    public Attachment(ItemData aData)
        : base(aData)
    {
        // Attachment items mount on "TopAttach" and Perk items on "RightAttach". Any other type
        // sits on the player root.
        switch (mData.Type)
        {
            case ItemType.Attachment:
                attachPos = player.FindChild("TopAttach").transform;
                break;
            case ItemType.Perk:
                attachPos = player.FindChild("RightAttach").transform;
                break;
            default:
                attachPos = player;
                break;
        }
    }

    public override GameObject Spawn(Vector3 aPos = default(Vector3), Quaternion aRot = default(Quaternion),
    Vector3 aScale = default(Vector3))
    {
        GameObject thisObject = (GameObject)GameObject.Instantiate(Data.Prefab, aPos, aRot);
        // Parenting comes before zeroing localPosition, so the object ends at the mount point
        // whatever aPos was.
        thisObject.transform.parent = attachPos;
        thisObject.transform.localPosition = Vector3.zero;
        mSpawnedObject = thisObject;

        return thisObject;
    }

    public void ApplyUpgrade(UpgradeValues aUpgrade) { }
}
