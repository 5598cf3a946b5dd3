/*
 * Scrolls a layered 2D background made of a row of far panels that wrap around, four decoration
 * layers and a star layer. Objects on the decoration and star layers are cloned from templates,
 * moved each fixed step and destroyed once they pass a left bound. Awake prepares the templates;
 * Start finds the named child layers, builds the far panels and seeds each layer. FixedUpdate then
 * spawns, moves and culls objects, shifts layers vertically with the player's target and wraps the
 * far panels. Every motion scales with mBGSpeed, which SetSpeed and ResetSpeed ease toward a
 * target through a coroutine, and every spawn path writes the shared mSpawnPosition from
 * GameManager.FindSpawnPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BGScrolling : MonoBehaviour {

	/// <summary>
	/// Start replaces this with the child named FarBG, so the Inspector value is not kept.
	/// </summary>
	[SerializeField] private Transform mFarBG;
	
	private Transform mBackBG;
	private Transform mFrontBG;
	private Transform mBackFG;
	private Transform mFrontFG;

	/// <summary>
	/// Far panels laid side by side; index 0 is the existing FarBG child and the rest are copies
	/// made in Start.
	/// </summary>
	private Transform[] mFarBGChildren;

	/// <summary>
	/// Live spawned objects per layer; their counts are checked against the layer maximums, and
	/// entries are removed as objects are destroyed.
	/// </summary>
	private List<GameObject> mStarChildren;
	private List<GameObject> mBackBGChildren;
	private List<GameObject> mFrontBGChildren;
	private List<GameObject> mBackFGChildren;
	private List<GameObject> mFrontFGChildren;

	private bool mActive = true;
	
	//properties
	float mCameraOrtho, mPanelWidth, mLastSpawn, mLastSpawn2;

	[SerializeField]private GameObject[] mStarSpawns;
	private GameObject[] mStarSpawnsInstance;

	[SerializeField]private GameObject[] mBackBGSpawns;
	private GameObject[] mBackBGSpawnsInstance;

	/// <summary>
	/// Used as the FrontBG templates exactly as assigned, without the hidden inactive copies Awake
	/// makes for the other layers.
	/// </summary>
	[SerializeField]private GameObject[] mFrontBGSpawnsInstance;

	[SerializeField]private GameObject[] mBackFGSpawns;
	private GameObject[] mBackFGSpawnsInstance;

	[SerializeField]private GameObject[] mFrontFGSpawns;
	private GameObject[] mFrontFGSpawnsInstance;

	/// <summary>
	/// Far panels move mBGSpeed * mBGScrollMultiplier units per second, so 0.5 gives 5 units per
	/// second; Start multiplies this by mDirection and speed changes overwrite it.
	/// </summary>
	[Range(-1,1)][SerializeField]private float mBGSpeed = 1;
	private float mBGScrollMultiplier = 10f;
	/// <summary>
	/// Sets the sign of the speed and the side on which far panels are laid out and wrapped; Start
	/// forces it to 1 whenever a GameManager exists.
	/// </summary>
	[SerializeField]private int mDirection = 1;
	
	[SerializeField, Range(10, 50)] private float mSpawnOffset;
	[SerializeField, Range(2, 10)]  private float mSpawnInterval;

	private float mSpawnTimer;

	/// <summary>
	/// Multipliers on the base scroll: at mBGSpeed 1, BackBG objects move 1 * 10 * 1.1 = 11 units
	/// per second.
	/// </summary>
	[SerializeField, Range(1, 10f)] private float mBackBGSpeed = 1.1f;
	[SerializeField, Range(1, 10f)] private float mFrontBGSpeed = 1.2f;
	[SerializeField, Range(1, 10f)] private float mBackFGSpeed = 1.4f;
	[SerializeField, Range(1, 10f)] private float mFrontFGSpeed = 1.6f;

	/// <summary>
	/// Divisors on the vertical shift: a larger value moves the layer less, as traced in
	/// UpdateHorizontalParalax.
	/// </summary>
	[SerializeField, Range(5, 50f)] private float mBackBGParallax = 30f;
	[SerializeField, Range(5, 50f)] private float mFrontBGParallax = 25f;
	[SerializeField, Range(5, 50f)] private float mBackFGParallax = 20f;
	[SerializeField, Range(1, 50f)] private float mFrontFGParallax = 15f;
	
	/// <summary>
	/// Seconds between spawns on each layer, compared against Time.time in DrawBackgroundLayer; 15
	/// means at most one new object every 15 seconds.
	/// </summary>
	[SerializeField, Range(1, 1000)] private float mStarSpawnRates = 1000f;
	[SerializeField, Range(1, 20f)] private float mBackBGSpawnRates = 15f;
	[SerializeField, Range(1, 20f)] private float mFrontBGSpawnRates = 15f;
	[SerializeField, Range(1, 20f)] private float mBackFGSpawnRates = 15f;
	[SerializeField, Range(1, 20f)] private float mFrontFGSpawnRates = 15f;

	/// <summary>
	/// Time.time of each layer's last spawn; Start sets these to the start time, so the first timed
	/// spawn waits a full interval.
	/// </summary>
	private float mStarSpawnTimer;
	private float mBackBGSpawnTimer;
	private float mFrontBGSpawnTimer;
	private float mBackFGSpawnTimer;
	private float mFrontFGSpawnTimer;
	
	/// <summary>
	/// Caps on live objects per layer; timed spawning pauses while a layer's list holds this many.
	/// </summary>
	[SerializeField, Range(1, 10)] private int mMaxStarSpawns = 1;
	[SerializeField, Range(1, 10)] private int mMaxBackBGSpawns = 1;
	[SerializeField, Range(1, 10)] private int mMaxFrontBGSpawns = 1;
	[SerializeField, Range(1, 10)] private int mMaxBackFGSpawns = 1;
	[SerializeField, Range(1, 10)] private int mMaxFrontFGSpawns = 1;

	private Vector2 mSpawnPosition;
	/// <summary>
	/// Speed after Start has applied mDirection, so ResetSpeed returns to a speed with the same
	/// sign.
	/// </summary>
	private float mScrollSpeedStart;
	
	/// <summary>
	/// Number of far panels; a wrapping panel jumps by mPanelWidth times this count.
	/// </summary>
	private int mPaddingPanels = 2;
	/// <summary>
	/// Set in Awake, so the most recently awakened BGScrolling is the one reached through this
	/// field.
	/// </summary>
	public static BGScrolling Instance;

	// ================Internal Functions========================

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		Instance = this;

		// Spawn prefabs are cloned once, hidden and deactivated, and each spawned decoration is
		// cloned from these copies and switched on.
		mStarSpawnsInstance = new GameObject[mStarSpawns.Length];
		for (int i = 0; i < mStarSpawns.Length; i++)
		{
			mStarSpawnsInstance[i] = Instantiate(mStarSpawns[i]) as GameObject;
			mStarSpawnsInstance[i].hideFlags = HideFlags.HideInHierarchy;
			mStarSpawnsInstance[i].SetActive(false);
		}
		
		mBackBGSpawnsInstance = new GameObject[mBackBGSpawns.Length];
		for (int i = 0; i < mBackBGSpawns.Length; i++)
		{
			mBackBGSpawnsInstance[i] = Instantiate(mBackBGSpawns[i]) as GameObject;
			mBackBGSpawnsInstance[i].hideFlags = HideFlags.HideInHierarchy;
			mBackBGSpawnsInstance[i].SetActive(false);
		}
		
		mBackFGSpawnsInstance = new GameObject[mBackFGSpawns.Length];
		for (int i = 0; i < mBackFGSpawns.Length; i++)
		{
			mBackFGSpawnsInstance[i] = Instantiate(mBackFGSpawns[i]) as GameObject;
			mBackFGSpawnsInstance[i].hideFlags = HideFlags.HideInHierarchy;
			mBackFGSpawnsInstance[i].SetActive(false);
		}
		
		mFrontFGSpawnsInstance = new GameObject[mFrontFGSpawns.Length];
		for (int i = 0; i < mFrontFGSpawns.Length; i++)
		{
			mFrontFGSpawnsInstance[i] = Instantiate(mFrontFGSpawns[i]) as GameObject;
			mFrontFGSpawnsInstance[i].hideFlags = HideFlags.HideInHierarchy;
			mFrontFGSpawnsInstance[i].SetActive(false);
		}
	}

//===================================Class Functions======================================


	// Use this for initialization
	void Start () 
	{
		// With a GameManager present the direction is always 1, whatever the Inspector holds.
		if (GameManager.Instance != null)
		{
			mDirection = 1;
		}
		
		mBGSpeed *= mDirection;
		
		mStarSpawnTimer = 0;
		mBackBGSpawnTimer = 0;
		mFrontBGSpawnTimer = 0;
		mBackFGSpawnTimer = 0;
		mFrontFGSpawnTimer = 0;
		
		mStarChildren = new List<GameObject>();
		mBackBGChildren = new List<GameObject>();
		mFrontBGChildren = new List<GameObject>();
		mBackFGChildren = new List<GameObject>();
		mFrontFGChildren = new List<GameObject>();

		mSpawnPosition = new Vector2(0, 0);
		mScrollSpeedStart = mBGSpeed;

		// Layers are found by exact child name, and these names also serve as sorting layer names
		// and as the keys in SetupLayerProperties.
		mFarBG = transform.FindChild("FarBG");
		mBackBG = transform.FindChild("BackBG");
		mFrontBG = transform.FindChild("FrontBG");
		mBackFG = transform.FindChild("BackFG");
		mFrontFG = transform.FindChild("FrontFG");

		//initialize the far background
		mFarBGChildren = new Transform[mPaddingPanels];
		
		// The first panel's sprite width sets the spacing of every panel and the wrap distance.
		Transform firstChild = mFarBG.GetChild(0);
		mPanelWidth = firstChild.GetComponent<SpriteRenderer>().bounds.size.x;
		mFarBGChildren[0] = firstChild;
		
		for (int i = 1; i < mPaddingPanels; i ++)
		{
			mFarBGChildren[i] = (Instantiate(firstChild.gameObject, firstChild.transform.position, Quaternion.identity) as GameObject).transform;
			mFarBGChildren[i].gameObject.name = "Panel " + (i).ToString();
			mFarBGChildren[i].parent = mFarBG;
			// Copies are placed one panel width apart, opposite the scroll direction; with
			// direction 1 and width 20, panel 1 sits at 20 units left of panel 0.
			mFarBGChildren[i].position = new Vector3(firstChild.transform.position.x -(i)*mPanelWidth*mDirection, firstChild.position.y, firstChild.position.z);
		}
		
	
		
        mCameraOrtho = Camera.main.orthographicSize;

        mStarSpawnTimer = mBackBGSpawnTimer = mFrontBGSpawnTimer = mBackFGSpawnTimer = mFrontFGSpawnTimer = Time.time;
		InitializeBackground();
		
	}
	
	void FixedUpdate()
	{
		if (mActive)
		{
			//Far BG Manual Controls
			//Moves the layers
			for (int i = 0; i < mFarBGChildren.Length; i ++)
			{
				Transform ChildBG = mFarBGChildren[i];

				// A panel that has moved one width past the origin in the scroll direction is sent
				// back by the width of the whole strip; with two panels of width 20 and direction
				// 1, a panel at x 20 jumps to -20.
				if((mDirection == -1 && ChildBG.position.x <= mDirection* mPanelWidth) ||
					(mDirection == 1 && ChildBG.position.x >= mDirection*mPanelWidth)) //backPanel
				{					
					ChildBG.position = new Vector3(ChildBG.position.x - mPanelWidth*mFarBGChildren.Length*mDirection, ChildBG.position.y, ChildBG.position.z);
					ChildBG.localScale = new Vector3(0.7f, ChildBG.localScale.y, ChildBG.localScale.z);
				}
		   		// Each fixed step moves a panel fixedDeltaTime * mBGSpeed * 10; at 0.02 s and
		   		// speed 1 that is 0.2 units.
		   		ChildBG.position += Vector3.right*Time.fixedDeltaTime*mBGSpeed*mBGScrollMultiplier;
				
			}

			// Int Random.Range excludes 3, so this yields 0, 1 or 2. The star parent and speed
			// factor therefore come from BackBG, FrontBG or BackFG, and are redrawn every step, so
			// the factor applied to existing stars changes from step to step.
			int rand = Random.Range(0, 3);
			Transform SpawnCloudBoth = null;
			float factor = 0;
			switch(rand)
			{
			case 0:
				SpawnCloudBoth = mBackBG;
				factor = mBackBGSpeed;
				break;
			case 1:
				SpawnCloudBoth = mFrontBG;
				factor = mFrontBGSpeed;
				break;
			case 2:
				SpawnCloudBoth = mBackFG;
				factor = mBackFGSpeed;
				break;
			case 3:
				SpawnCloudBoth = mFrontFG;
				factor = mFrontFGSpeed;
				break;
			}
			//Star Layer
			DrawBackgroundLayer(SpawnCloudBoth, mStarChildren, mStarSpawnsInstance,mMaxStarSpawns, mStarSpawnRates, factor, true, ref mStarSpawnTimer);

			//BackBG Layer
			DrawBackgroundLayer(mBackBG, mBackBGChildren, mBackBGSpawnsInstance, mMaxBackBGSpawns, mBackBGSpawnRates, mBackBGSpeed, true, ref mBackBGSpawnTimer);

			//FrontBG Layer
			DrawBackgroundLayer(mFrontBG, mFrontBGChildren, mFrontBGSpawnsInstance, mMaxFrontBGSpawns , mFrontBGSpawnRates, mFrontBGSpeed, true, ref mFrontBGSpawnTimer);

			//BackFG Layer
			DrawBackgroundLayer(mBackFG, mBackFGChildren, mBackFGSpawnsInstance, mMaxBackFGSpawns, mBackFGSpawnRates, mBackFGSpeed, true, ref mBackFGSpawnTimer);

			//FrontFG Layer
			DrawBackgroundLayer(mFrontFG, mFrontFGChildren, mFrontFGSpawnsInstance, mMaxFrontFGSpawns, mFrontFGSpawnRates, mFrontFGSpeed, true, ref mFrontFGSpawnTimer);

			//Calculate the CameraY

			UpdateHorizontalParalax(mBackBG, mBackBGParallax);
			UpdateHorizontalParalax(mFrontBG, mFrontBGParallax);
			UpdateHorizontalParalax(mBackFG, mBackFGParallax);
			UpdateHorizontalParalax(mFrontFG, mFrontFGParallax);
			
			UpdateFarBackground();
		}
	}

	private void UpdateFarBackground()
	{
		for (int i = 0; i < mFarBGChildren.Length; i++)
		{
			// Panels left of the point FindSpawnPos gives for factors -3.25 are moved to the point
			// it gives for 40; this check runs after the wrap and move in FixedUpdate.
			if (mFarBGChildren[i].transform.position.x < GameManager.Instance.FindSpawnPos(-3.25f,
				-3.25f, 0, 0).x)
			{
				mFarBGChildren[i].transform.position = GameManager.Instance.FindSpawnPos(40f, 40f, 0f, 0f);
			}
		}
	}

	private void InitializeBackground()
	{
		// Random.Range with ints excludes the upper bound; at a small maximum the bounds cross and
		// the draw can pass it, so each start count is capped at its layer's maximum.
		int rand1 = Mathf.Min(Random.Range (2, mMaxStarSpawns-2), mMaxStarSpawns);
		int rand2 = Mathf.Min(Random.Range (2, mMaxBackBGSpawns-2), mMaxBackBGSpawns);
		int rand3 = Mathf.Min(Random.Range (2, mMaxFrontBGSpawns-2), mMaxFrontBGSpawns);
		int rand4 = Mathf.Min(Random.Range (2, mMaxBackFGSpawns-2), mMaxBackFGSpawns);
		int rand5 = Mathf.Min(Random.Range (2, mMaxFrontFGSpawns-2), mMaxFrontFGSpawns);

		// Each starting star goes to a layer drawn the same way as in FixedUpdate and is placed
		// through the non-centred spawn overload.
		for(int i=0; i<rand1; i++)
		{
			int SpawnAtLayer = Random.Range(0, 3);
			Transform SpawnCloudBoth = null;
	
			switch(SpawnAtLayer)
			{
			case 0:
				SpawnCloudBoth = mBackBG;
				break;
			case 1:
				SpawnCloudBoth = mFrontBG;
				break;
			case 2:
				SpawnCloudBoth = mBackFG;
				break;
			case 3:
				SpawnCloudBoth = mFrontFG;
				break;
			}
			
			DrawLayerObject(mStarSpawnsInstance, mStarChildren, SpawnCloudBoth, false);
		}

		// Seeded objects count toward each layer's maximum, so a layer seeded up to its cap spawns
		// nothing new until one of its objects is culled.
		InitHelper(mBackBGSpawnsInstance, mBackBGChildren, mBackBG, rand2);
		InitHelper(mFrontBGSpawnsInstance, mFrontBGChildren, mFrontBG, rand3);
		InitHelper(mBackFGSpawnsInstance, mBackFGChildren, mBackFG, rand4);
		InitHelper(mFrontFGSpawnsInstance, mFrontFGChildren, mFrontFG, rand5);
	}

	private void InitHelper(GameObject[] aBGSpawns, List<GameObject> aBGChildrenLayer, Transform aBGParent, int numObjects)
	{
		for(int i=0; i < numObjects; i++)
		{
			DrawLayerObject(aBGSpawns, aBGChildrenLayer, aBGParent, false);
		}
	}

	/// <summary>
	/// While false, FixedUpdate does no spawning, moving, culling, parallax or panel wrapping, but
	/// a running speed coroutine still changes mBGSpeed.
	/// </summary>
	public bool ActiveScrolling
	{
		get
		{
			return mActive;
		}

		set
		{
			mActive = value;
		}
	}
	
	bool alteringSpeed = false;
	
	/// <summary>
	/// Any running transition is stopped before the new one begins.
	/// </summary>
	public void ResetSpeed(float aTransitionSpeed = 1, bool aSmooth = true)
	{
		StopAllCoroutines();
		alteringSpeed = false;
		StartCoroutine(CoSetSpeed(1, aTransitionSpeed, aSmooth, true));
	}
	
	/// <summary>
	/// The target is a fraction of the current speed, not the start speed: starting from 1, two
	/// calls with 0.5 end at 0.25.
	/// </summary>
	public void SetSpeed(float aSpeedPercentage, float aTransitionSpeed = 1, bool aSmooth = true)
	{
		StopAllCoroutines();
		alteringSpeed = false;
		StartCoroutine(CoSetSpeed(aSpeedPercentage, aTransitionSpeed, aSmooth));
	}
	
	IEnumerator CoSetSpeed(float aSpeedPercentage, float aTransitionSpeed = 1, bool aSmooth = true, bool aReset = false)
	{
		alteringSpeed = true;
		float newSpeed = mScrollSpeedStart;
		
		if (!aReset)
		{
			newSpeed = aSpeedPercentage * mBGSpeed;
		}
		
		if (!aSmooth)
		{
			mBGSpeed = newSpeed;
			yield break;
		}
		
		// Lerp only approaches its target, so once inside 0.1 the speed is set to the target.
		while (Mathf.Abs(mBGSpeed - newSpeed) > 0.1f)
		{
			// Clearing alteringSpeed ends the loop without the final snap, leaving the speed
			// partway to its target.
			if (!alteringSpeed)
			{
				yield break;
			}
			// Each fixed step covers 0.1 * aTransitionSpeed of the remaining gap; going from 1
			// toward 0.25 at transition speed 1, the first step gives 0.925. Mathf.Lerp clamps its
			// factor, so a transition speed of 10 or more reaches the target in one step.
			mBGSpeed = Mathf.Lerp(mBGSpeed, newSpeed, 0.1f*aTransitionSpeed);
			yield return new WaitForFixedUpdate();
		}
		mBGSpeed = newSpeed;
	}

	private void UpdateHorizontalParalax(Transform aBGLayer, float aBGParallaxSpeed)
	{
		// The player's move target y is clamped to the camera's half height, so it stays within
		// plus or minus mCameraOrtho.
		float cameraY = Mathf.Clamp(Player.Instance.PlayerInput.MoveTarget().y, -mCameraOrtho, mCameraOrtho);

		if (aBGLayer != null)
			{
				// The layer's y eases toward -cameraY / (orthoSize * parallax): with size 5,
				// cameraY 5 and parallax 30 the target is about -0.033, so the shift stays within
				// 1/parallax. The blend factor is deltaTime times the player's speed, clamped to 1
				// by Lerp, and because the blend works on Vector2 values the layer's z becomes 0.
				Vector3 targetPosition = Vector2.Lerp(aBGLayer.position, new Vector2(
					aBGLayer.position.x, -1* cameraY/(mCameraOrtho*aBGParallaxSpeed)), Time.deltaTime * Player.Instance.PlayerMovement.mSpeed);
				aBGLayer.transform.position = targetPosition;
			}
	}
	
	private void DrawBackgroundLayer(Transform aBGTransform,
	                                 List<GameObject> layerBGChildren, 
	                                 GameObject[] layerBGSpawns, 
	                                 int layerMaxBGSpawns, 
	                                 float layerBGSpawnRate, 
	                                 float layerBGSpeed, 
	                                 bool drawAtCenter, 
	                                 ref float layerSpawnTimer)
	{

		 mSpawnPosition = GameManager.Instance.FindSpawnPos(1.5f, 1.7f, -1, 1);
		
		 // The layer's timer restarts at each spawn, so the next waits a full spawn rate.
		 if(Time.time - layerSpawnTimer >= layerBGSpawnRate && layerBGChildren.Count < layerMaxBGSpawns)
		 {
			 // Timed spawns use the centred overload, which picks a random template.
			 DrawLayerObject(layerBGSpawns, layerBGChildren, aBGTransform, true);
			 layerSpawnTimer = Time.time;	 
		 }
		
		// Runs backward, so removing a child leaves the ones still to move at their indices.
		for(int i=layerBGChildren.Count-1; i>=0; i--)
		{
			GameObject go = layerBGChildren[i];
			
			go.transform.position += Vector3.right * Time.fixedDeltaTime*mBGSpeed *mBGScrollMultiplier*layerBGSpeed;

			// Objects tagged StarSystem are culled against the bound for factor -3.0 instead of
			// -1.5.
			if(go.tag == "StarSystem")
			{
				if (go.transform.position.x < GameManager.Instance.FindSpawnPos(-3.0f, -3.0f, 0, 0).x)
				{
					// Destroy takes effect at the end of the frame, so the object is still there
					// to be removed from the list afterward.
					Destroy(go);
					layerBGChildren.Remove(go);
				}
			}
			else if(go.transform.position.x < GameManager.Instance.FindSpawnPos(-1.5f, -1.5f, 0, 0).x)
			{
				Destroy(go);
				layerBGChildren.Remove(go);
			}
		}
		
	}

	/// <summary>
	/// Scales every object in a layer list according to the parent's name, from 0.4 for BackBG up
	/// to 1.0 for FrontFG; any other name changes nothing. It runs after each add, so earlier
	/// objects are set again too.
	/// </summary>
	void SetupLayerProperties(Transform aBGTransform, List<GameObject> layerBGChildren)
	{
		switch(aBGTransform.name)
		{
			case("BackBG"):
			for(int i=0; i<layerBGChildren.Count; i++)
			{
				var go = layerBGChildren[i];
				if (go.tag == "StarSystem")
				{
					// This break leaves only the for loop, so scaling stops at the first
					// StarSystem object and later entries keep their scale; the switch's own break
					// follows.
					break;
				}
				go.transform.localScale = Vector3.one*0.4f;
			}
				break;
			
			case("FrontBG"):
			for(int i=0; i<layerBGChildren.Count; i++)
			{
				var go = layerBGChildren[i];
				if (go.tag == "StarSystem")
				{
					break;
				}
				go.transform.localScale = Vector3.one*0.6f;
			}
				break;
			case("BackFG"):
			for(int i=0; i<layerBGChildren.Count; i++)
			{
				var go = layerBGChildren[i];
				if (go.tag == "StarSystem")
				{
					break;
				}
				go.transform.localScale = Vector3.one*0.8f;
			}
				break;
			case("FrontFG"):
			for(int i=0; i<layerBGChildren.Count; i++)
			{
				var go = layerBGChildren[i];
				if (go.tag == "StarSystem")
				{
					Debug.Log("Setting Up Layer Properties Detected a Star System. Aborting");
					break; 
				}
				go.transform.localScale = Vector3.one*1.0f;
			}
				break;
		}
	}
	
	private void DrawLayerObject(GameObject[] aBGSpawns, List<GameObject> aBGChildrenLayer, Transform aBGParent, bool aCenterScreen)
	{	
		// With an int upper bound, Random.Range returns 0 to Length - 1, so any template can be
		// picked.
		int spawnObject = Random.Range(0, aBGSpawns.Length);
		
		// Centred spawns take their position from FindSpawnPos(1.3, 1.3, -1.3, 1.3), while
		// start-up seeding uses (-1, 1, -1, 1).
		if(aCenterScreen)
		{
			mSpawnPosition = GameManager.Instance.FindSpawnPos(1.3f, 1.3f, -1.3f, 1.3f);
		}
		else
		{
			mSpawnPosition = GameManager.Instance.FindSpawnPos(-1, 1, -1, 1);
		}

		DrawLayerObject(aBGSpawns, aBGChildrenLayer, aBGParent, spawnObject, mSpawnPosition);
	}
	
	private void DrawLayerObject(GameObject[] aBGSpawns, List<GameObject> aBGChildrenLayer, Transform aBGParent, bool aCenterScreen, int aSpecifiedObject)
	{	
		// The position always comes from FindSpawnPos(1.5, 1.7, -0.8, 0.8); only the template
		// index comes from the caller.
		mSpawnPosition = GameManager.Instance.FindSpawnPos(1.5f, 1.7f, -0.8f, 0.8f);
		DrawLayerObject(aBGSpawns, aBGChildrenLayer, aBGParent, aSpecifiedObject, mSpawnPosition);
	}

	private void DrawLayerObject(GameObject[] aBGSpawns, List<GameObject> aBGChildrenLayer, Transform aBGParent, Vector2 aSpawnPosition)
	{
		int spawnObject = Random.Range(0, aBGSpawns.Length);
		DrawLayerObject(aBGSpawns, aBGChildrenLayer, aBGParent, spawnObject, aSpawnPosition);
	}
	
	private void DrawLayerObject(GameObject[] aBGSpawns, List<GameObject> aBGChildrenLayer, Transform aBGParent, int aSpecifiedObject, Vector2 aSpawnPosition)
	{
		// An index past the last template falls back to template 0 with a warning; with three
		// templates, index 5 draws template 0.
		if(aBGSpawns.Length -1 < aSpecifiedObject)
		{
			aSpecifiedObject = 0;
			Debug.LogWarning("Specified Object Could Not Be Drawn, Default Object Selected: " + aBGSpawns[aSpecifiedObject].name);
		}
		
		if (aBGSpawns[aSpecifiedObject] != null)
		{
			GameObject BGSpawn = Instantiate(aBGSpawns[aSpecifiedObject], aSpawnPosition, Quaternion.identity) as GameObject;
			// The templates made in Awake are inactive, so each clone is switched on here.
			BGSpawn.SetActive(true);
			// The sorting layer is taken from the parent's name, so each parent name must match a
			// sorting layer.
			CheckIfParticleSystem(BGSpawn, aBGParent);
			BGSpawn.transform.parent = aBGParent;
			
			// Only the clone's root takes the parent's layer; its children keep their own.
			BGSpawn.layer = aBGParent.gameObject.layer;
			
			aBGChildrenLayer.Add(BGSpawn);
			SetupLayerProperties(aBGParent, aBGChildrenLayer);
		}
		else
		{
			Debug.LogWarning("Error spawning object. Null!");
		}
	}

	//Particle Systems have custom renderers and are assigned to the scenelayer on available on prefab
	//Gets the particle system component, and set it to the right sorting layer
	void CheckIfParticleSystem(GameObject aSpawnObject, Transform aBGParent)
	{
		// Only the first ParticleSystem found on the object or its children gets the sorting
		// layer; an object without one must have a Renderer on its root.
		if(aSpawnObject.GetComponentInChildren<ParticleSystem>() != null)
		{
			if (aSpawnObject.GetComponentInChildren<ParticleSystem>().GetComponent<Renderer>().sortingLayerName != aBGParent.name)
			{
				aSpawnObject.GetComponentInChildren<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = aBGParent.name;	
			}
			return;
		}
		aSpawnObject.GetComponent<Renderer>().sortingLayerName = aBGParent.name;
	}
}
