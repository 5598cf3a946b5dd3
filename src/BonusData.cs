/*
 * Editor-set asset describing a bonus by icon, name and integer value; only the value can be
 * changed at runtime, through its setter.
 */
using UnityEngine;

public class BonusData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private Sprite icon;
	
	[SerializeField]
	private string bonusName;
	
	[SerializeField]
	private int bonusValue;
	#endregion

	#region PROPERTIES
	public Sprite Icon
	{
		get { return icon; }
	}

	public string BonusName
	{
		get { return bonusName; }
	}

	public int BonusValue
	{
		get { return bonusValue; }
		set { bonusValue = value; }
	}
	#endregion
}
