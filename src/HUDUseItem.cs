/*
 * Drives one HUD item slot: it shows the item's icon, fires the item on player input and displays
 * its cooldown. Update polls input only outside the tutorial, while the slot is active and not
 * cooling down. Activate uses the IUsable on the player's current attachment or perk and starts a
 * cooldown only if UseItem succeeds. During the cooldown Update fades the LED from red to green
 * and counts down, then FlashHighlight ends it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDUseItem : MonoBehaviour
{
	private Item mItem;
	[SerializeField]
	private GameObject mTarget;
	[SerializeField]
	private bool mOnCooldown;
	[SerializeField]
	private RectTransform mCooldownNeedle;
	[SerializeField]
	private HUDItemUseType mType;

	[SerializeField]
	private Image mLED;
	[SerializeField]
	private CanvasGroup mLEDGroup;
	[SerializeField]
	private Text mCountdown;
	[SerializeField]
	private CanvasGroup mHighlight;

	private float mLastActivationTime;
	private PVAudioSource mAudio;
	private bool mIsHighlighting;
	private bool mFirstCooldown;

	private bool mActive = true;

	public Item Item
	{
		get
		{
			return mItem;
		}
		set
		{
			mItem = value;
			if (mItem != null)
			{
				GetComponent<Image>().overrideSprite = mItem.Data.Icon;

				mLED.color = Color.green;
				mLEDGroup.alpha = 1f;
				mOnCooldown = false;
				mFirstCooldown = false;
				mCountdown.gameObject.SetActive(false);
				// Puts the last activation far in the past so no timing carries over from the
				// previous item.
				mLastActivationTime = -9999;
			}
		}
	}

	public ItemData ItemData
	{
		get
		{
			return Item.Data;
		}
	}

	private void Awake()
	{
		mAudio = GetComponent<PVAudioSource>();
	}

	private void Start()
	{
		mTarget.SetActive(false);
		mHighlight.alpha = 0f;
		mCountdown.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Tutorial.Instance.InTutorial || !Active)
		{
			return;
		}

		if (mOnCooldown)
		{
			float cooldown = 5f;

			// After StartingCooldown this flag keeps a fixed 5 seconds; otherwise the item
			// cooldown minus the player's reduction is clamped to 1..100, so 8 minus 2 gives 6.
			if (!mFirstCooldown)
			{
				cooldown = Mathf.Clamp(ItemData.Cooldown - Player.Instance.PlayerData.CooldownReduction, 1f, 100f);
			}

			// Fraction of the cooldown elapsed: 3 seconds into a 6 second cooldown gives 0.5, so
			// the text shows 3 and the LED is halfway from red to green.
			float amount = (Time.time - mLastActivationTime) / cooldown;

			mCountdown.text = Mathf.RoundToInt(cooldown - (amount * cooldown * 1f)).ToString();

			mLED.color = Color.Lerp(Color.red, Color.green, amount);
			// FlashHighlight clears mOnCooldown, so this fires once per cooldown.
			if (amount > 1f)
			{
				FlashHighlight();
			}
		}


		if (Item != null && !mOnCooldown)
		{
			if (Item.Data.Type == ItemType.Attachment && Player.Instance.PlayerInput.UseItem1())
			{
				Activate();
			}
			else if (Item.Data.Type == ItemType.Perk && Player.Instance.PlayerInput.UseItem2())
			{
				Activate();
			}
		}
	}

	public bool Active
	{
		get { return mActive; }
		set { mActive = value; }
	}

	private void PlaySoundEffect()
	{
		if (mAudio != null && this.ItemData != null && this.ItemData.ActivateSound != null)
		{
			mAudio.AudioSource.clip = this.ItemData.ActivateSound;
			mAudio.SetVolume();
			mAudio.Play();
		}
	}

	public void FlashHighlight()
	{
		mCountdown.gameObject.SetActive(false);
		mFirstCooldown = false;

		mLEDGroup.alpha = 1f;
		mOnCooldown = false;
		// The guard stops pulses from overlapping; the chain runs four 0.25 second fades, to 1, 0,
		// 1 and finally 0.3.
		if (!mIsHighlighting)
		{
			mIsHighlighting = true;
			Juice.Instance.FadeGroup(mHighlight, 0.25f, 1f, true, delegate
			{
				Juice.Instance.FadeGroup(mHighlight, 0.25f, 0f, true, delegate
				{
					Juice.Instance.FadeGroup(mHighlight, 0.25f, 1f, true, delegate
					{
						Juice.Instance.FadeGroup(mHighlight, 0.25f, 0.3f, true, delegate
						{
							mIsHighlighting = false;
						});
					});
				});
			});
		}
	}

	public void Activate()
	{
		if (this.ItemData.UseType != ItemUseType.None && !mOnCooldown && this.Item != null)
		{
			mTarget.SetActive(false);

			IUsable activated = null;

			if (mType == HUDItemUseType.Attachment && Player.Instance.PlayerCombat.CurrentAttachment != null)
			{
				activated = (IUsable)Player.Instance.PlayerCombat.CurrentAttachment.GetComponent(typeof(IUsable));
			}
			else if (mType == HUDItemUseType.Perk && Player.Instance.PlayerCombat.CurrentPerk != null)
			{
				activated = (IUsable)Player.Instance.PlayerCombat.CurrentPerk.GetComponent(typeof(IUsable));
			}

			// A missing or failed use leaves the slot ready and starts no cooldown or sound.
			if (activated == null || !activated.UseItem(default(Vector2)))
			{
				return;
			}

			DoCooldown();
			PlaySoundEffect();
			mLEDGroup.alpha = 0.25f;
			mLastActivationTime = Time.time;
			Juice.Instance.Delay(mIsHighlighting ? 1f : 0f, delegate
			{
				mHighlight.alpha = 0f;
			}, null);
		}
	}

	private void DoCooldown()
	{
		mCountdown.gameObject.SetActive(true);

		mLED.color = Color.red;
		mOnCooldown = true;
		mLEDGroup.alpha = 0.25f;
		mLastActivationTime = Time.time;
		Juice.Instance.Delay(mIsHighlighting ? 1f : 0f, delegate
		{
			mHighlight.alpha = 0f;
		}, null);
	}

	public void StartingCooldown()
	{
		DoCooldown();
		// Set after DoCooldown so the first cooldown uses the fixed 5 seconds in Update.
		mFirstCooldown = true;
	}
}
