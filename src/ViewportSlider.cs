/*
 * Mirrors a scroll view's vertical position on a slider, inverted so the top gives 0 and the
 * bottom 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewportSlider : MonoBehaviour
{
    [SerializeField]
    Slider slider;

    [SerializeField]
    ScrollRect scrollRect;

    public void AdjustSlider()
    {
        slider.value = 1 - scrollRect.verticalNormalizedPosition;
    }
}
