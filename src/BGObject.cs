/*
 * Builds a background object from its data. It loads a color palette named after the current
 * environment's data and instantiates hidden, unsaved copies of whichever of the regular, mid and
 * far prefabs exist. It then tints them from the palette by background type. Stars and gas get
 * particle color-over-lifetime gradients built from two distinct random palette entries; junk gets
 * one palette color darkened step by step for mid and far; a planet gets one palette color on a
 * child sprite. Spawn clones an object into the scene, active and saveable, at a given position,
 * rotation and scale.
 */
using UnityEngine;

public class BGObject
{
	protected BGObjectData mData;
	protected ColorPaletteData mColorPalette;
	private GameObject mRegInstance;
	private GameObject mMidInstance;
	private GameObject mFarInstance;

	
	public BGObject(BGObjectData objectData)
	{
		mData = objectData;

		// The path ends with the current environment data's name, so each environment needs a
		// matching ColorPaletteData asset under a Resources folder at this path; Resources.Load
		// returns null when none is found.
		string cpPath = "Data/ColorPalettes/BGPalettes/" + GameManager.Instance.GetComponent<LevelManager>().CurrentEnvironment.Data.name;
		mColorPalette = Resources.Load<ColorPaletteData>(cpPath);
		
		if (objectData.RegPrefab != null)
		{
			// Each instance is kept inactive and marked DontSave, so it acts as a template that is
			// never written with the scene; a missing prefab leaves its field null.
			mRegInstance = GameObject.Instantiate(objectData.RegPrefab) as GameObject;
			mRegInstance.SetActive(false);
			mRegInstance.hideFlags = HideFlags.DontSave;
		}
		if (objectData.MidPrefab != null)
		{
			mMidInstance = GameObject.Instantiate(objectData.MidPrefab) as GameObject;
			mMidInstance.SetActive(false);
			mMidInstance.hideFlags = HideFlags.DontSave;
		}
		if (objectData.FarPrefab != null)
		{
			mFarInstance = GameObject.Instantiate(objectData.FarPrefab) as GameObject;
			mFarInstance.SetActive(false);
			mFarInstance.hideFlags = HideFlags.DontSave;
		}

		// Must run after the instances exist, since setColor writes into them: stars, planet and
		// gas need the regular instance, and junk needs all three.
		setColor();
	}
	
	/// <summary>
	/// The defaults are a zero vector, an all-zero quaternion and a zero scale, so callers pass a
	/// real rotation and scale to get a visible clone.
	/// </summary>
	public virtual GameObject Spawn(GameObject prefab, Vector3 aPos = new Vector3(), Quaternion aRot = new Quaternion(), Vector3 sScale = new Vector3())
	{
		// Activating the clone and clearing hideFlags let it appear and be saved, even when prefab
		// is one of the hidden templates built above.
		GameObject instance = (GameObject)GameObject.Instantiate(prefab, aPos, aRot);
		instance.SetActive(true);
		instance.hideFlags = HideFlags.None;
		instance.transform.localScale = sScale;
		return instance;
	}
	
	public void setColor() {
		switch (Data.Type) {
		case BGType.Stars:
			// Stars use palette entries 10 to 13 with extra random alpha keys. Min and max
			// gradients are built separately, so each particle's color falls between two different
			// random pairs.
			var col = mRegInstance.GetComponent<ParticleSystem>().colorOverLifetime;
			col.enabled = true;
			col.color = new ParticleSystem.MinMaxGradient() {
				mode = ParticleSystemGradientMode.TwoGradients,
				gradientMin = buildGradient(10, 14, true),
				gradientMax = buildGradient(10, 14, true)
			};
			break;
		case BGType.Junk:
			// The int Random.Range excludes its upper bound, so entries 5 to 8 are used. Far is
			// darkened by 0.2 and mid by 0.1 on every channel, alpha included; for example, an
			// alpha of 0.8 becomes 0.6 far and 0.7 mid.
			int cIndex = Random.Range(5,9);

			mFarInstance.GetComponent<SpriteRenderer>().color = new Color(mColorPalette.Colors[cIndex].r-0.2f, mColorPalette.Colors[cIndex].g-0.2f, mColorPalette.Colors[cIndex].b-0.2f, mColorPalette.Colors[cIndex].a-0.2f);
			mMidInstance.GetComponent<SpriteRenderer>().color = new Color(mColorPalette.Colors[cIndex].r-0.1f, mColorPalette.Colors[cIndex].g-0.1f, mColorPalette.Colors[cIndex].b-0.1f, mColorPalette.Colors[cIndex].a-0.1f);
			mRegInstance.GetComponent<SpriteRenderer>().color = new Color(mColorPalette.Colors[cIndex].r, mColorPalette.Colors[cIndex].g, mColorPalette.Colors[cIndex].b, mColorPalette.Colors[cIndex].a);
			break;
		case BGType.Planet:
			// Picks one of palette entries 15 to 18, because the upper bound is exclusive.
			int pIndex = Random.Range(15,19);
			Color chosenColor = new Color(mColorPalette.Colors[pIndex].r, mColorPalette.Colors[pIndex].g, mColorPalette.Colors[pIndex].b, mColorPalette.Colors[pIndex].a);
			mRegInstance.GetComponentInChildren<SpriteRenderer>().color = chosenColor;
			break;
		case BGType.Gas:
			// Gas uses palette entries 0 to 3 and plain alpha keys without variance.
			var col2 = mRegInstance.GetComponentInChildren<ParticleSystem>().colorOverLifetime;
			col2.enabled = true;
			col2.color = new ParticleSystem.MinMaxGradient() {
				mode = ParticleSystemGradientMode.TwoGradients,
				gradientMin = buildGradient(0, 4, false),
				gradientMax = buildGradient(0, 4, false)
			};
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Draws two different palette indices from startRange inclusive to endRange exclusive. The
	/// range must hold at least two entries, or the loop below never ends.
	/// </summary>
	private Gradient buildGradient(int startRange, int endRange, bool includeVariance) {
		int baseColorIndex1 = Random.Range(startRange, endRange);
		int baseColorIndex2 = Random.Range(startRange, endRange);
		while (baseColorIndex1.Equals(baseColorIndex2)) {
			baseColorIndex2 = Random.Range(startRange, endRange);
		}
		Gradient newGrad = new Gradient();
		GradientColorKey key1 = new GradientColorKey(mColorPalette.Colors[baseColorIndex1], 0.0f);
		GradientColorKey key2 = new GradientColorKey(mColorPalette.Colors[baseColorIndex2], 1.0f);
		
		
		// Alpha follows the two entries' own alphas at 0.1 and 0.9 but is pinned to zero at both
		// ends, so particles fade in and out.
		GradientAlphaKey key01 = new GradientAlphaKey(mColorPalette.Colors[baseColorIndex1].a, 0.1f);
		GradientAlphaKey key02 = new GradientAlphaKey(mColorPalette.Colors[baseColorIndex2].a, 0.9f);
		
		float firstA = 0f;
			
		GradientColorKey[] colorKeys = new GradientColorKey[] {key1, key2};
		GradientAlphaKey[] alphaKeys;
		if (includeVariance) {
			
			// With variance, four extra keys take random alphas up to the first color's alpha at
			// random times between 0.1 and 0.9, making the fade flicker. The eight alpha keys in
			// total are the most a Unity Gradient accepts.
			GradientAlphaKey alphaKeyA11 = new GradientAlphaKey(Random.Range(0f, mColorPalette.Colors[baseColorIndex1].a), Random.Range(0.1f, 0.9f));
			GradientAlphaKey alphaKeyA12 = new GradientAlphaKey(Random.Range(0f, mColorPalette.Colors[baseColorIndex1].a), Random.Range(0.1f, 0.9f));
			GradientAlphaKey alphaKeyA13 = new GradientAlphaKey(Random.Range(0f, mColorPalette.Colors[baseColorIndex1].a), Random.Range(0.1f, 0.9f));
			GradientAlphaKey alphaKeyA14 = new GradientAlphaKey(Random.Range(0f, mColorPalette.Colors[baseColorIndex1].a), Random.Range(0.1f, 0.9f));
			
			alphaKeys = new GradientAlphaKey[] {new GradientAlphaKey(firstA, 0.0f), key01, alphaKeyA11, alphaKeyA12, alphaKeyA13, alphaKeyA14, key02, new GradientAlphaKey(0.0f, 1.0f)};
		} else {
			alphaKeys = new GradientAlphaKey[] {new GradientAlphaKey(firstA, 0.0f), key01, key02, new GradientAlphaKey(0.0f, 1.0f)};
		}
		newGrad.colorKeys = colorKeys;
		newGrad.alphaKeys = alphaKeys;
		
		return newGrad;
	}
	
	public virtual BGObjectData Data
	{
		get { return mData; }
	}
	
	/// <summary>
	/// RegPrefab, MidPrefab and FarPrefab return the hidden instances made in the constructor, not
	/// the source prefabs.
	/// </summary>
	public virtual GameObject RegPrefab
	{
		get { return mRegInstance; }
	}
	public virtual GameObject MidPrefab
	{
		get { return mMidInstance; }
	}
	public virtual GameObject FarPrefab
	{
		get { return mFarInstance; }
	}
}
