/*
 * Builds one to three parallax background layers under this object according to the game's quality
 * setting, then every frame eases the main camera and each layer toward positions opposite the
 * player's move target, and drifts each layer's contents leftward. LoadBG creates the BGLayer
 * children and hands them their spawn counts and precedence. Update runs the two parallax passes
 * and MoveLayers while mActive is true. ReloadBG and ToggleBG tear the layers down and rebuild
 * them, holding mActive false until a short delay passes.
 */
using UnityEngine;

public class BGController : MonoBehaviour
{
	private float mCameraOrtho;
	[Header("Paralax Speeds", order = 0)]
	[Range(0, 1.0f)]
	[SerializeField]
	private float mCameraParalaxSpeed = 0.4f;

	public float mParallaxStrength = 1;

	[Range(0, 1.0f)]
	[SerializeField] private float mVParalaxSpeed;
	[Range(0, 1.0f)]
	[SerializeField] private float mHParalaxSpeed;

	[Range(1, 6)]
	[SerializeField]
	private int mNumBGLayers = 3;

	[Header("Junk Layers", order = 4)]
	[SerializeField]
	public int mMinJunk = 4;
	[SerializeField]
	public int mMaxJunk = 6;

	[Space(5, order = 5)] 
	[Header("Star Layers", order = 6)]
	[SerializeField]
	public int mMinStars = 3;
	[SerializeField]
	public int mMaxStars = 5;

	[Space(5, order = 7)]
	[Header("Planet Layers", order = 8)]
	[SerializeField]
	public int mMinPlanets;
	[SerializeField]
	public int mMaxPlanets;

	[Space(5, order = 9)] 
	[Header("Gas Layers", order = 10)]
	[SerializeField]
	public int mMinGasses = 4;
	[SerializeField]
	public int mMaxGasses = 6;

	[Space(5, order = 1)]
	[Header("Layer Speeds", order = 2)]
	[Range(0, 0.01f)]
	[SerializeField] private float mJunkSpeed;
	[Range(0, 0.01f)]
	[SerializeField] private float mStarSpeed;
	[Range(0, 0.01f)]
	[SerializeField] private float mGasSpeed;
	[Range(0, 0.01f)]
	[SerializeField] private float mPlanetSpeed;

	[Space(5, order = 3)]
	public static BGController Instance;

	private GameObject[] mBGLayers;

	private bool mDisabled = false;
	private bool mActive = true;

    /// <summary>
    /// Keeps the first instance as Instance; any later copy destroys its own game object.
    /// </summary>
    private void Awake() {
        if(Instance == null) {
            Instance = this;
        }

        else {
            Destroy(gameObject);
        }
    }

    private void Start() {
        // On first run a strength of 1.0 is stored, so the read below always finds a value.
        if(!PlayerPrefs.HasKey("parallax")) {
            PlayerPrefs.SetFloat("parallax", 1.0f);
        }

        mParallaxStrength = PlayerPrefs.GetFloat("parallax");
		LoadBG();
    }

	public void ResetParallaxStrength() {
		mParallaxStrength = PlayerPrefs.GetFloat("parallax");
	}

	public void StopParallax() {
		// Any negative strength makes both parallax passes return at once; ResetParallaxStrength
		// restores the stored value.
		mParallaxStrength = -1;
	}

    private void Update() {
		if(mActive) {
			VerticalParalax();
			HorizontalParalax();

			// The parallax passes still run while time is frozen, but layer contents only drift
			// when the time scale is nonzero.
			if (Time.timeScale != 0) {
				MoveLayers();
			}
		}
    }

	public bool ScrollBG {
		get{ return this.mActive; }
		set{ this.mActive = value; }
	}

	public void SetParallaxStrength(float aStr) {
		mParallaxStrength = aStr;
	}

	private void LoadBG() {
		mCameraOrtho = Camera.main.orthographicSize;
		
		// The quality setting overrides the serialized layer count: Low 1, Medium 2, High 3.
		if(GameManager.Instance.Quality == Quality.Low) {
			mNumBGLayers = 1;
		}
		if(GameManager.Instance.Quality == Quality.Medium) {
			mNumBGLayers = 2;
		}
		if(GameManager.Instance.Quality == Quality.High) {
			mNumBGLayers = 3;
		}

		mBGLayers = new GameObject[mNumBGLayers];

        for(int i = 0; i < mNumBGLayers; i ++) {
            GameObject bgLayer = new GameObject();
			bgLayer.name = "BGLayer_0" + (i + 1);
            bgLayer.transform.parent = this.transform;
            // Counts are copied here, before the layer's own Start runs and reads them while
            // populating.
            bgLayer.AddComponent<BGLayer>();

            BGLayer bg = bgLayer.GetComponent<BGLayer>();
			bg.mMinJunk = mMinJunk;
			bg.mMaxJunk = mMaxJunk;

			bg.mMinGasses = mMinGasses;
			bg.mMaxGasses = mMaxGasses;

			bg.mMinPlanets = mMinPlanets;
			bg.mMaxPlanets = mMaxPlanets;

			bg.mMinStars = mMinStars;
			bg.mMaxStars = mMaxStars;

			// Precedence is 0, 2 and 4 for layers 0, 1 and 2. BGLayer places its planet on
			// precedence 0, 2 or 4 for Low, Medium or High, which is the last layer each setting
			// builds.
			bg.SetPrecedence(Mathf.Max(0, Mathf.CeilToInt(i*2)));

            mBGLayers[i] = bgLayer;
        }
    }

    private void VerticalParalax() {
		if(mParallaxStrength < 0)
			return;

        // The camera's target y is -playerPosH * mVParalaxSpeed * mParallaxStrength /
        // (mCameraOrtho * mCameraParalaxSpeed). With ortho 5, speed 0.5, strength 1, camera speed
        // 0.4 and the target clamped at 5, the camera eases toward y = -1.25.
        float playerPosH = Mathf.Clamp(Player.Instance.PlayerInput.MoveTarget().y, -mCameraOrtho, mCameraOrtho);

        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,new Vector3(Camera.main.transform.position.x,
            (-1 * playerPosH) / (mCameraOrtho * (1/(mVParalaxSpeed * mParallaxStrength)) * mCameraParalaxSpeed),
             Camera.main.transform.position.z), Time.deltaTime * Player.Instance.PlayerMovement.mSpeed * mCameraParalaxSpeed);

        // The layer divisor uses (i + 4 - layer count) * 0.5, so with three layers and the same
        // numbers layer 0 heads for y = -1 and layer 2 for about -0.33; higher indexes move less.
        for(int i = 0; i < mNumBGLayers; i ++)
        {
			Vector3 bgPos = Vector3.Lerp(mBGLayers[i].transform.position,new Vector3(mBGLayers[i].transform.position.x, (-1 * playerPosH) / 
				(mCameraOrtho * (1 / (mVParalaxSpeed * mParallaxStrength)) * (i + (4 - mNumBGLayers)) * 0.5f), mBGLayers[i].transform.position.z), Time.deltaTime * Player.Instance.PlayerMovement.mSpeed / 2);

            mBGLayers[i].transform.position = bgPos;
        }
    }

    private void HorizontalParalax() {
		if(mParallaxStrength < 0)
			return;
		
        float playerPosV = Mathf.Clamp(Player.Instance.PlayerInput.MoveTarget().x, -mCameraOrtho, mCameraOrtho);

        // The horizontal target x is -playerPosV * mHParalaxSpeed * mParallaxStrength /
        // (mCameraOrtho * 0.5), and each layer's divisor is further multiplied by (i + 1).
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(
            (-1 * playerPosV) / (mCameraOrtho * (1/ (mHParalaxSpeed * mParallaxStrength)) * 0.5f),
             Camera.main.transform.position.y, Camera.main.transform.position.z), Time.deltaTime * Player.Instance.PlayerMovement.mSpeed / 2);

        for(int i = 0; i < mNumBGLayers; i ++)
        {
			Vector3 bgPos = Vector3.Lerp(mBGLayers[i].transform.position,new Vector3((-1 * playerPosV) / 
				(mCameraOrtho * (1 / (mHParalaxSpeed * mParallaxStrength)) * (i + 1)), mBGLayers[i].transform.position.y, mBGLayers[i].transform.position.z), Time.deltaTime * Player.Instance.PlayerMovement.mSpeed / 2);

            mBGLayers[i].transform.position = bgPos;
        }
    }

    private void MoveLayers() {
        // Drift speed is scaled by (i + 1), so the third layer moves three times as far per frame
        // as the first.
        for(int i = 0; i < mNumBGLayers; i ++)
        {
			mBGLayers[i].GetComponent<BGLayer>().MoveJunk(-mJunkSpeed * (i + 1), 0);
			mBGLayers[i].GetComponent<BGLayer>().MoveGasses(- mGasSpeed * (i + 1), 0);
            mBGLayers[i].GetComponent<BGLayer>().MovePlanets(-mPlanetSpeed * (i + 1), 0);
            mBGLayers[i].GetComponent<BGLayer>().MoveStars(-mStarSpeed * (i + 1), 0);
		}
    }

	public void ReloadBG() {
		// mActive stays false until the delay passes, so Update does not drive the new layers in
		// the frame they are created; each BGLayer builds its grid in its own Start.
		mActive = false;

		for(int i = 0; i < mBGLayers.Length; i++) {
			Destroy(mBGLayers[i]);
		}
			
		LoadBG();

		Juice.Instance.Delay(0.010f, () => { 
			mActive = true;
		});
	}

	public void ToggleBG() {
		mDisabled = !mDisabled;
		if(mDisabled) {
			mActive = false;
			for(int i = 0; i < mBGLayers.Length; i++) {
				Destroy(mBGLayers[i]);
			}

			// This also destroys any other children of this object, not only the tracked layers.
			for(int i = 0; i < this.gameObject.transform.childCount; i++) {
				Destroy(this.gameObject.transform.GetChild(i).gameObject);
			}
		}

		else {
			LoadBG();
			Juice.Instance.Delay(0.010f, () => { 
				mActive = true;
			});
		}
	}
}
