/*
 * Abstract item whose subclasses supply DoAbility; construction only passes the item data on to
 * Item.
 */
using UnityEngine;

public abstract class BaseAbility : Item
{
	public BaseAbility(ItemData aData) : base(aData) {

	}

	public abstract void DoAbility ();
}
