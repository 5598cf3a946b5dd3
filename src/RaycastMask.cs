/*
 * Restricts UI raycast hits on an Image to its non-transparent pixels. The screen point is
 * converted into the rect's local space, mapped to a texel of the sprite's texture with nine-slice
 * handling for sliced images, and the hit counts only if that texel's alpha is above zero. The
 * texture must be readable; if the read fails the component logs an error and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
 
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _image;
    private Sprite _sprite;
 
    private void Start()
    {
        _image = GetComponent<Image>();
    }
 
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Re-read on every call so a changed sprite is picked up.
        _sprite = _image.sprite;
 
        var rectTransform = (RectTransform)transform;
        Vector2 localPositionInRect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out localPositionInRect);
 
        // Convert local position in Rect to local position in Texture
        var local01 = new Vector2(localPositionInRect.x + rectTransform.pivot.x * rectTransform.rect.width, localPositionInRect.y + rectTransform.pivot.y * rectTransform.rect.height);
        var textureRect = _sprite.textureRect;
        var rect = rectTransform.rect;
 
        var textureX = 0;
        var textureY = 0;
 
        switch (_image.type)
        {
            case Image.Type.Sliced:
                var border = _sprite.border;
                // Sliced images keep the borders at texture scale and stretch only the middle:
                // with 10-pixel borders, a rect 100 wide and a 40-wide texture region, local x 55
                // maps to 10 + 45/80 * 20 = 21.25, floored to 21 past textureRect.x.
                if (local01.x < border.x)
                {
                    textureX = Mathf.FloorToInt(textureRect.x + local01.x);
                }
                else if (local01.x > rect.width - border.z)
                {
                    // The right border is measured back from the right edge, so the rect's last
                    // pixel maps to the region's last texel.
                    textureX = Mathf.FloorToInt(textureRect.x + textureRect.width - (rect.width - local01.x));
                }
                else
                {
                    textureX = Mathf.FloorToInt(textureRect.x + border.x + ((local01.x - border.x)/(rect.width - border.x - border.z)*(textureRect.width - border.x - border.z)));
                }
     
                if (local01.y < border.y)
                {
                    textureY = Mathf.FloorToInt(textureRect.y + local01.y);
                }
                else if (local01.y > rect.height - border.w)
                {
                    textureY = Mathf.FloorToInt(textureRect.y + textureRect.height - (rect.height - local01.y));
                }
                else
                {
                    textureY = Mathf.FloorToInt(textureRect.y + border.y + ((local01.y - border.y)/(rect.height - border.y - border.w)*(textureRect.height - border.y - border.w)));
                }
     
                break;
 
            case Image.Type.Simple:
            default:
                // Simple and every other image type scale the whole rect proportionally onto the
                // sprite's texture region.
                textureX = Mathf.FloorToInt(textureRect.x + textureRect.width*local01.x/rect.width);
                textureY = Mathf.FloorToInt(textureRect.y + textureRect.height*local01.y/rect.height);
                break;
        }
 
        try
        {
            Color color = _sprite.texture.GetPixel(textureX, textureY);
            return color.a > 0f;
        }
        catch (UnityException e)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled' - " + e);
            // Removing the filter means later raycasts no longer call it, so the error is logged
            // once.
            Destroy(this);
            return false;
        }
    }
}
