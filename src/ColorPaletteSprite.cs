using UnityEngine;

public class ColorPaletteSprite : MonoBehaviour
{
	public ColorPaletteData colorPalette;			/// A set of colors to use for assigned sprites.
	private SpriteRenderer[] spriteRenderers;		/// SpriteRenderers attached to this object.

	// Use this for initialization
	void Start() 
	{
		UpdateSprite();
	}

	/// <summary>
	/// Updates the attached sprites if specific illetters are found in their gameObject name.
	/// "color" followed by a number: Makes the attached sprite's color match the palette color with that number.
	/// </summary>
	public void UpdateSprite(bool aLerp = false, float aLerpTime = 0)
	{
		//no color palette, no colors, no reason to be called. Probably. Bail.
		if (colorPalette == null || colorPalette.Colors == null || colorPalette.Colors.Length == 0)
		{
			return;
		}

		//get the spriteRenderers to setup the sprite properly
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < spriteRenderers.Length ; i++)
		{
			int index = 0; //index of the color given for sprite assignment;
			string aLowerSpriteName = spriteRenderers[i].gameObject.name.ToLower();
			//Specific Sprite Color Assignment.
			//first if-statement checks if the spriteRenderer's gameObject name contains "Color" or "color"
			//second checks the parse of the index at the end of the gameObject name
			if (aLowerSpriteName.Contains("color")																	    
			    && int.TryParse(System.Text.RegularExpressions.Regex.Match(aLowerSpriteName.Substring(aLowerSpriteName.Length - 3), @"\d+").Value, out index)
			    && index > 0 && index <= colorPalette.Colors.Length)
			{
				if (aLerp)
				{
					Juice.Instance.LerpSpriteColor(spriteRenderers[i], aLerpTime, colorPalette.Colors[index - 1]);
				}
				else
				{
					spriteRenderers[i].color = colorPalette.Colors[index - 1];
				}
			}
		}

	}

	/// <summary>
	/// Gets or sets the color palette.
	/// </summary>
	/// <value>The color palette.</value>
	public ColorPaletteData ColorPalette
	{
		get { return colorPalette; }
		// Assigning a palette recolours right away, with no lerp.
		set { colorPalette = value; UpdateSprite(); }
	}
}
