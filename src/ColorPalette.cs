/*
 * Recolors this object's child sprites from one of three serialized color arrays, selected by the
 * colorPalette enum. Start caches the renderers and applies the starting palette. Update lets T
 * step forward and R step back through the palettes, then reapplies the current palette every
 * frame.
 */
using UnityEngine;

public class ColorPaletteTest : MonoBehaviour 
{
    //primary color, contrast color, background image
    [SerializeField] Color[] Colors01; 
    [SerializeField] Color[] Colors02;
    [SerializeField] Color[] Colors03;

    SpriteRenderer[] spriteRenderers;
    enum ColorPalette{ColorPalette01, ColorPalette02, ColorPalette03};
    [SerializeField] ColorPalette colorPalette = 0;

	// Use this for initialization
	void Start () 
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        SetColors(colorPalette);
	}

    void SetColors(ColorPalette cPalette)
    {
        switch(cPalette)
        {
            case ColorPalette.ColorPalette01 : 
                SetSpriteColors(Colors01);
            break;

            case ColorPalette.ColorPalette02: 
                SetSpriteColors(Colors02);
            break;

            case ColorPalette.ColorPalette03: 
                SetSpriteColors(Colors03);
            break;
        }
    }

    void SetSpriteColors(Color[] c)
    {
        // Starts at 1, so the first renderer found is never recolored; that is this object's own
        // renderer, if it has one. Renderer i takes color i-1, so each array needs at least
        // Length-1 entries.
        for(int i = 1; i < spriteRenderers.Length; ++i)
        {
            spriteRenderers[i].color = c[i-1];
        }
    }

    void Update ()
    {
	    if(Input.GetKeyDown(KeyCode.T)) 
        {
            // Wraps forward, for example (2 + 1) % 3 = 0.
            colorPalette = (ColorPalette)(((int) colorPalette + 1) % 3);
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            int palette = (int) colorPalette - 1;
            // Wraps backward: from 0, palette becomes -1, is reset to 5, and 5 % 3 = 2 selects
            // ColorPalette03.
            if(palette < 0) palette = 5;
            colorPalette = (ColorPalette)(palette % 3);
        }


        SetColors(colorPalette);
	}
}
