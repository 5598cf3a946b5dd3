using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's tween and timer singleton, one per scene. Every delay and tween is one entry in a
/// single list, ticked in Update: a delay runs its callback after its time, a tween moves its
/// target from the value it has when the tween is started to the given value (or by the given
/// amount) along the curve (null = linear), then runs its callback. Time 0 finishes on the next
/// tick, and nothing started in a frame is ticked before the next frame.
/// Entries run on game time (Time.deltaTime) unless noted. Where a fade or colour tween takes an
/// aScaled flag, false runs it on real time (Time.unscaledDeltaTime), so the pause and bay menus,
/// which leave it false, still fade while Time.timeScale is 0; true stops it with the game.
/// A running tween registers its target (see ObjectRegistered). A tween whose target is destroyed,
/// or a delay whose owner is destroyed, ends without its callback.
/// </summary>
public class Juice : MonoBehaviour
{
	public enum MaterialPropertyType { Color, Float }

	public static Juice Instance;

	// One delay or tween. Apply gets the curve-shaped progress each tick (a delay has none). Target
	// is a tween's target or a delay's owner; Watched ends the entry when Target is destroyed.
	class Entry
	{
		public float Elapsed, Duration;
		public AnimationCurve Curve;
		public bool Unscaled, Watched, Loop, Dead;
		public System.Action<float> Apply;
		public Object Target;
		public System.Action Callback;
		public int Frame;
	}

	List<Entry> mEntries = new List<Entry>();
	// Objects registered by RegisterObject; tween targets count while their tweens run.
	HashSet<Object> mRegistered = new HashSet<Object>(System.Collections.Generic.ReferenceEqualityComparer.Instance);

	AnimationCurve mLinear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	AnimationCurve mExponential = ExponentialCurve(false);
	AnimationCurve mInvertedExponential = ExponentialCurve(true);

	/// <summary>Straight line from 0 to 1.</summary>
	public AnimationCurve Linear { get { return mLinear; } }
	/// <summary>Ease-out: fast start, slow end (1 - 2^(-10t), scaled to end at 1).</summary>
	public AnimationCurve Exponential { get { return mExponential; } }
	/// <summary>Ease-in, the mirror of Exponential: slow start, fast end.</summary>
	public AnimationCurve InvertedExponential { get { return mInvertedExponential; } }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Entries added while this runs (by callbacks) wait for the next frame.
		int count = mEntries.Count;
		for (int i = 0; i < count; i++)
		{
			Entry entry = mEntries[i];
			if (entry.Dead || entry.Frame == Time.frameCount)
			{
				continue;
			}
			if (entry.Watched && entry.Target == null)
			{
				entry.Dead = true;
				continue;
			}

			entry.Elapsed += entry.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			// The small margin keeps float sums of frame times (30 x 1/30) from missing the end by a frame.
			bool done = entry.Elapsed >= entry.Duration - 0.0001f;
			float t = (done || entry.Duration <= 0f) ? 1f : entry.Elapsed / entry.Duration;
			if (entry.Apply != null)
			{
				entry.Apply(entry.Curve == null ? t : entry.Curve.Evaluate(t));
			}
			if (!done || entry.Dead)
			{
				continue;
			}
			if (entry.Loop)
			{
				entry.Elapsed = (entry.Duration > 0f) ? entry.Elapsed - entry.Duration : 0f;
				continue;
			}
			entry.Dead = true;
			if (entry.Callback != null)
			{
				entry.Callback();
			}
		}
		mEntries.RemoveAll(aEntry => aEntry.Dead);
	}

	Entry Add(float aTime, Object aTarget, bool aWatched, bool aUnscaled, AnimationCurve aCurve, System.Action<float> aApply, System.Action aCallback)
	{
		Entry entry = new Entry { Duration = aTime, Target = aTarget, Watched = aWatched, Unscaled = aUnscaled, Curve = aCurve,
			Apply = aApply, Callback = aCallback, Frame = Time.frameCount };
		mEntries.Add(entry);
		return entry;
	}

	// Starts a tween on aTarget. aMake reads the start value and returns the per-tick apply; a
	// missing target starts nothing.
	Entry Run(Object aTarget, float aTime, bool aUnscaled, AnimationCurve aCurve, System.Action aCallback, System.Func<System.Action<float>> aMake)
	{
		if (aTarget == null)
		{
			Debug.LogWarning("Juice: a tween was given no target");
			return null;
		}
		return Add(aTime, aTarget, true, aUnscaled, aCurve, aMake(), aCallback);
	}

	static float Lerp(float aFrom, float aTo, float aK) { return aFrom + (aTo - aFrom) * aK; }
	static Color Lerp(Color aFrom, Color aTo, float aK) { return aFrom + (aTo - aFrom) * aK; }

	// A running (or just stopped) tween, not a delay, on aObject.
	static bool IsTweenOn(Entry aEntry, Object aObject) { return aEntry.Apply != null && (object)aEntry.Target == (object)aObject; }

	static AnimationCurve ExponentialCurve(bool aInverted)
	{
		// Keys at these times with exact slopes; the Hermite pieces between them follow the curve closely.
		float[] times = { 0f, 0.05f, 0.1f, 0.2f, 0.3f, 0.45f, 0.6f, 0.8f, 1f };
		float scale = 1f / (1f - Mathf.Pow(2f, -10f));
		Keyframe[] keys = new Keyframe[times.Length];
		for (int i = 0; i < times.Length; i++)
		{
			float x = aInverted ? 1f - times[i] : times[i];
			float value = (1f - Mathf.Pow(2f, -10f * x)) * scale;
			float slope = 10f * 0.6931472f * Mathf.Pow(2f, -10f * x) * scale;
			keys[i] = new Keyframe(times[i], aInverted ? 1f - value : value, slope, slope);
		}
		return new AnimationCurve(keys);
	}

	#region Timers and registration
	/// <summary>
	/// Runs aCallback after aTime seconds of game time (0: on the next frame). Skipped when aOwner
	/// is given and has been destroyed by then.
	/// </summary>
	public void Delay(float aTime, System.Action aCallback, GameObject aOwner = null)
	{
		Add(aTime, aOwner, (object)aOwner != null, false, null, null, aCallback);
	}

	/// <summary>True while aObject was registered or is the target of a running tween.</summary>
	public bool ObjectRegistered(Object aObject)
	{
		if ((object)aObject == null)
		{
			return false;
		}
		if (mRegistered.Contains(aObject))
		{
			return true;
		}
		return mEntries.Exists(aEntry => !aEntry.Dead && IsTweenOn(aEntry, aObject));
	}

	/// <summary>Registers aObject; returns false (and does nothing) when it was already registered.</summary>
	public bool RegisterObject(Object aObject)
	{
		if ((object)aObject == null || ObjectRegistered(aObject))
		{
			return false;
		}
		mRegistered.Add(aObject);
		return true;
	}

	/// <summary>
	/// Stops every tween on aObject (their callbacks do not run) and drops its registration, then
	/// runs aCallback at once.
	/// </summary>
	public void DeregisterObject(Object aObject, System.Action aCallback = null)
	{
		if ((object)aObject != null)
		{
			mRegistered.Remove(aObject);
			foreach (Entry entry in mEntries)
			{
				if (IsTweenOn(entry, aObject))
				{
					entry.Dead = true;
				}
			}
		}
		if (aCallback != null)
		{
			aCallback();
		}
	}
	#endregion

	#region Transforms
	/// <summary>Moves to aPosition: the local position when aLocal, else the world position.</summary>
	public void MoveTo(Transform aTarget, float aTime, Vector3 aPosition, bool aLocal, AnimationCurve aCurve, System.Action aCallback = null)
	{
		Run(aTarget, aTime, false, aCurve, aCallback, () => {
			Vector3 from = aLocal ? aTarget.localPosition : aTarget.position;
			if (aLocal)
			{
				return k => aTarget.localPosition = from + (aPosition - from) * k;
			}
			return k => aTarget.position = from + (aPosition - from) * k;
		});
	}

	/// <summary>Pushes the transform out to aPosition (the callers pass the point it lands on), as MoveTo.</summary>
	public void ApplyForce(Transform aTarget, float aTime, Vector3 aPosition, bool aLocal = false, AnimationCurve aCurve = null, System.Action aCallback = null)
	{
		MoveTo(aTarget, aTime, aPosition, aLocal, aCurve, aCallback);
	}

	/// <summary>Adds aBy to the local scale over the time.</summary>
	public void Scale(Transform aTarget, Vector3 aBy, float aTime, AnimationCurve aCurve = null, System.Action aCallback = null)
	{
		Run(aTarget, aTime, false, aCurve, aCallback, () => {
			Vector3 from = aTarget.localScale;
			return k => aTarget.localScale = from + aBy * k;
		});
	}

	/// <summary>Turns the transform aTurns full turns (x 360 degrees) about its own aAxis.</summary>
	public void Spin(Transform aTarget, float aTime, float aTurns, Vector3 aAxis, AnimationCurve aCurve, bool aScaled = false, System.Action aCallback = null)
	{
		Run(aTarget, aTime, !aScaled, aCurve, aCallback, () => {
			Quaternion from = aTarget.localRotation;
			return k => aTarget.localRotation = from * Quaternion.AngleAxis(aTurns * 360f * k, aAxis);
		});
	}

	/// <summary>Adds aBy to the anchored position over the time.</summary>
	public void Tween(RectTransform aTarget, float aTime, Vector2 aBy, AnimationCurve aCurve, System.Action aCallback)
	{
		Run(aTarget, aTime, false, aCurve, aCallback, () => {
			Vector2 from = aTarget.anchoredPosition;
			return k => aTarget.anchoredPosition = from + aBy * k;
		});
	}
	#endregion

	#region Canvas groups
	public void FadeGroup(CanvasGroup aGroup, float aTime, float aAlpha, bool aScaled = false, System.Action aCallback = null)
	{
		Run(aGroup, aTime, !aScaled, null, aCallback, () => {
			float from = aGroup.alpha;
			return k => aGroup.alpha = Lerp(from, aAlpha, k);
		});
	}

	/// <summary>
	/// One pulse takes aTime: alpha goes from aMinAlpha up to aMaxAlpha and back. With aLoop it
	/// repeats until the group is deregistered. A group that is already tweening is left alone, so
	/// repeated calls do not restart a running pulse.
	/// </summary>
	public void PulseGroup(CanvasGroup aGroup, float aTime, float aMinAlpha, float aMaxAlpha, bool aLoop)
	{
		if (ObjectRegistered(aGroup))
		{
			return;
		}
		Entry entry = Run(aGroup, aTime, false, null, null, () => k => aGroup.alpha = Lerp(aMinAlpha, aMaxAlpha, Mathf.PingPong(k * 2f, 1f)));
		if (entry != null)
		{
			entry.Loop = aLoop;
		}
	}

	/// <summary>aCount times: alpha 1 for aOnTime, then 0 for aOffTime; then aCallback.</summary>
	public void Blink(CanvasGroup aGroup, int aCount, float aOnTime, float aOffTime, System.Action aCallback)
	{
		float period = aOnTime + aOffTime;
		float total = aCount * period;
		Run(aGroup, total, false, null, aCallback, () => k => aGroup.alpha = (k < 1f && (k * total) % period < aOnTime) ? 1f : 0f);
	}
	#endregion

	#region Renderers and materials
	public void FadeSprite(SpriteRenderer aRenderer, float aTime, float aAlpha, bool aScaled = false, System.Action aCallback = null)
	{
		Run(aRenderer, aTime, !aScaled, null, aCallback, () => {
			Color from = aRenderer.color;
			return k => aRenderer.color = new Color(from.r, from.g, from.b, Lerp(from.a, aAlpha, k));
		});
	}

	public void FadeInSprite(SpriteRenderer aRenderer, float aTime, System.Action aCallback = null)
	{
		FadeSprite(aRenderer, aTime, 1f, true, aCallback);
	}

	public void FadeOutSprite(SpriteRenderer aRenderer, float aTime, System.Action aCallback = null)
	{
		FadeSprite(aRenderer, aTime, 0f, true, aCallback);
	}

	public void LerpSpriteColor(SpriteRenderer aRenderer, float aTime, Color aColor, bool aScaled = false, System.Action aCallback = null)
	{
		Run(aRenderer, aTime, !aScaled, null, aCallback, () => {
			Color from = aRenderer.color;
			return k => aRenderer.color = Lerp(from, aColor, k);
		});
	}

	/// <summary>A line renderer's colours cannot be read, so both ends are given: [0] start, [1] end.</summary>
	public void LerpLineRendColor(LineRenderer aLine, float aTime, Color[] aFrom, Color[] aTo, AnimationCurve aCurve, bool aScaled, System.Action aCallback)
	{
		Run(aLine, aTime, !aScaled, aCurve, aCallback, () => k => aLine.SetColors(Lerp(aFrom[0], aTo[0], k), Lerp(aFrom[1], aTo[1], k)));
	}

	/// <summary>Tweens aProperty to aColor (type Color) or to aFloat (type Float); the other value is unused.</summary>
	public void LerpMaterialProptery(Material aMaterial, float aTime, MaterialPropertyType aType, string aProperty, Color aColor, float aFloat,
		bool aScaled = false, AnimationCurve aCurve = null, System.Action aCallback = null)
	{
		Run(aMaterial, aTime, !aScaled, aCurve, aCallback, () => {
			if (aType == MaterialPropertyType.Color)
			{
				Color from = aMaterial.GetColor(aProperty);
				return k => aMaterial.SetColor(aProperty, Lerp(from, aColor, k));
			}
			float fromValue = aMaterial.GetFloat(aProperty);
			return k => aMaterial.SetFloat(aProperty, Lerp(fromValue, aFloat, k));
		});
	}
	#endregion

	#region Audio and UI values
	public void FadeVolume(AudioSource aSource, float aTime, float aVolume, AnimationCurve aCurve = null, System.Action aCallback = null)
	{
		Run(aSource, aTime, false, aCurve, aCallback, () => {
			float from = aSource.volume;
			return k => aSource.volume = Lerp(from, aVolume, k);
		});
	}

	public void FillImage(Image aImage, float aTime, float aFill, AnimationCurve aCurve, System.Action aCallback)
	{
		Run(aImage, aTime, false, aCurve, aCallback, () => {
			float from = aImage.fillAmount;
			return k => aImage.fillAmount = Lerp(from, aFill, k);
		});
	}

	public void MoveSlider(Slider aSlider, float aTime, float aValue, AnimationCurve aCurve)
	{
		Run(aSlider, aTime, false, aCurve, null, () => {
			float from = aSlider.value;
			return k => aSlider.value = Lerp(from, aValue, k);
		});
	}

	/// <summary>Counts the text up (or down) from aFrom to aTo in whole numbers.</summary>
	public void NumberCounter(Text aText, int aFrom, int aTo, float aTime, AnimationCurve aCurve, bool aScaled)
	{
		Run(aText, aTime, !aScaled, aCurve, null, () => k => aText.text = Mathf.RoundToInt(Lerp(aFrom, aTo, k)).ToString());
	}

	/// <summary>Tweens the element's minHeight to aSize.</summary>
	public void ResizeLayoutElement(LayoutElement aElement, float aSize, float aTime, AnimationCurve aCurve)
	{
		Run(aElement, aTime, false, aCurve, null, () => {
			float from = aElement.minHeight;
			return k => aElement.minHeight = Lerp(from, aSize, k);
		});
	}

	/// <summary>Shows aString letter by letter over the time, all of it at the end.</summary>
	public void Typewriter(Text aText, string aString, float aTime, bool aScaled, AnimationCurve aCurve, System.Action aCallback)
	{
		string full = aString ?? string.Empty;
		Run(aText, aTime, !aScaled, aCurve, aCallback, () => k => aText.text = full.Substring(0, Mathf.Clamp((int)(full.Length * k), 0, full.Length)));
	}
	#endregion
}
