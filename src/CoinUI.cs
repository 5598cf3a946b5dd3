/*
 * Shows a floating "+N" coin label. OnRestart hides it and reparents it under the HUD's coins
 * panel. After 0.05 s it shows the label, moves it upward while fading it over 0.5 s, and then
 * hands it to ObjectManager.Destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUI : BaseRecyclable
{
    private Text mText;
    private RectTransform mRectTransform;
    private CanvasGroup mCanvasGroup;

    private int mAmount;

    void Awake()
    {
        mRectTransform = GetComponent<RectTransform>();
        mText = transform.GetChild(0).GetComponent<Text>();
        mCanvasGroup = GetComponent<CanvasGroup>();
    }

	void Start () 
	{
	
	}

    protected override void OnRestart()
    {
        mCanvasGroup.alpha = 0f;

        transform.SetParent(HUD.Instance.transform.FindChild("InGamePanel/Coins"));
        // SetParent keeps world scale by default, so the local scale is set back to one after the
        // move.
        transform.localScale = Vector3.one;

        Juice.Instance.Delay(0.05f, () => 
        {
            mRectTransform.anchoredPosition = Vector3.zero;

            mCanvasGroup.alpha = 1f;

            // The rise is a tenth of the screen height; on a 1080-pixel-high screen that is 108
            // units.
            Juice.Instance.MoveTo(transform, 0.5f, transform.position + Vector3.up * Screen.height * 0.1f, false, Juice.Instance.Linear);

            Juice.Instance.FadeGroup(mCanvasGroup, 0.5f, 0f, true, () =>
            {
                ObjectManager.Destroy(gameObject);
            });
        });
    }

    public int Amount
    {
        get { return mAmount; }
        set
        {
            mAmount = value;
            // An Amount of 5 shows "+5".
            mText.text = "+" + Amount;
        }
    }
}
