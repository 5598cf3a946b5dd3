/*
 * Colors a planet's three child sprites from its own starting color and slowly orbits it around
 * its base child. Start reads the root sprite color and gives the overlay a hue shifted 20
 * degrees, the base the original color and the glow a hue shifted 35 to 55 degrees. Start then
 * fixes the orbit radius. Update rotates around the base at a random speed and eases the planet
 * back toward that radius.
 */
using UnityEngine;

public class BGPlanet : MonoBehaviour
{
	private Transform center;
	private float radius;
	private float rotationSpeed;
	Vector3 axis = new Vector3(0,0,1);
	float radiusSpeed = 0.5f;
	
	//Start colored based on environment, because is BG.
	SpriteRenderer mSpriteRend;
	private Color mStartColor;
	private Color mCompColor;
	private SpriteRenderer mOverLay;
	private SpriteRenderer mBase;
	private SpriteRenderer mGlow;

	// Use this for initialization
	void Start ()
	{
		mSpriteRend = GetComponent<SpriteRenderer>();
		mStartColor = mSpriteRend.color;
		mCompColor = ColorPick(mStartColor, 20.0f);
		Color mBaseColor = ColorPick(mStartColor, Random.Range(35.0f, 55.0f));


		// Children are read by index (0 overlay, 1 base, 2 glow), so the prefab's child order
		// matters.
		mOverLay = transform.GetChild(0).GetComponent<SpriteRenderer>();
		mBase = transform.GetChild(1).GetComponent<SpriteRenderer>();
		center = mBase.transform;
		mGlow = transform.GetChild(2).GetComponent<SpriteRenderer>();

		mOverLay.color = mCompColor;
		mBase.color = mStartColor;
		mGlow.color = mBaseColor;
		// Random speed between -3 and 3 degrees per second, so some planets orbit the other way.
		rotationSpeed = Random.Range(-3f, 3f);
		// The orbit keeps the distance the planet starts at from its base.
		radius = Vector3.Distance(transform.position, center.position);
		transform.position = (transform.position - center.position).normalized * radius + center.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.transform.RotateAround (center.position, axis, rotationSpeed * Time.deltaTime);
		Vector3 desiredPosition = (transform.position - center.position).normalized * radius + center.position;
		transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);
	}

	/// <summary>
	/// Same as ColorPick with a fixed 180-degree shift.
	/// </summary>
	public Color ComplementColor(Color c) {
		float h;
		float s;
		float v;
		Color.RGBToHSV (c, out h, out s, out v);
		
		float newHue = h * 360f;
		newHue += 180f;
		newHue %= 360f;
		
		newHue /= 360f;
		h = newHue;
		
		Color complementaryColor = Color.HSVToRGB(h, s, v);
		return complementaryColor;
	}

	/// <summary>
	/// Rotates the hue and keeps saturation and value. For example, hue 0.9 (324°) plus 55° gives
	/// 379 % 360 = 19°, which is hue 0.053.
	/// </summary>
	public Color ColorPick(Color c, float degrees) {
		float h;
		float s;
		float v;
		Color.RGBToHSV (c, out h, out s, out v);
		
		float newHue = h * 360f;
		newHue += degrees%360;
		newHue %= 360f;
		
		newHue /= 360f;
		h = newHue;
		
		Color complementaryColor = Color.HSVToRGB(h, s, v);
		return complementaryColor;
	}

}
