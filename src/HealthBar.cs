/*
 * Shows health as a UI image fill; Unity clamps fill amount to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
	[SerializeField]
	private Image healthBar;
    
    public void AdjustHealthBar(float aAmount)
    {
        healthBar.fillAmount = aAmount;
    }
}
