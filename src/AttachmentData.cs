/*
 * Item data for attachments: it reports its type as Attachment and exposes the serialized mount
 * point read-only.
 */
using System;
using UnityEngine;

public class AttachmentData : ItemData
{
	[SerializeField]
	private AttachmentMountPoint mountPoint;

	#region Get Set
	public override ItemType Type { get { return ItemType.Attachment; } }

	public AttachmentMountPoint MountPoint {
		get {
			return mountPoint;
		}
	}
	#endregion
}
