/*
 * Pulses an Image between two colours. The sine is mapped to a weight from 0 to 1, giving one full
 * cycle every 2π seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlowSprite : MonoBehaviour 
{
    [SerializeField]
    private Color lerpColor1;
    [SerializeField]
    private Color lerpColor2;

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            GetComponent<Image>().color = Color.Lerp(lerpColor1, lerpColor2, 0.5f * (1f + Mathf.Sin(Time.time)));
        }
    }
}
