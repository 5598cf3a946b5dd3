/*
 * Asset holding an array of colors that can be read or replaced whole at runtime.
 */
using UnityEngine;

[System.Serializable]
public class ColorPaletteData : ScriptableObject
{
	#region EDITOR PROPERTIES
	[SerializeField]
	private Color[] colors;
	#endregion

	#region PROPERTIES
	public Color[] Colors
	{
		get { return colors; }
		set { colors = value; }
	}
	#endregion
}
