/*
 * Fills one background layer with randomly chosen junk, star, gas and planet objects placed on a
 * grid spanning the screen, and recycles them as they drift off the left edge. Start builds the
 * grid of world points, loads the object data from Resources, and lets PopulateLayer spawn objects
 * through the nested LayerGrid. It then groups the spawned objects under four folder objects.
 * BGController supplies the spawn counts and precedence before Start runs and calls the Move
 * methods. Update wraps stars and gases back to the right edge and replaces junk.
 * ObjectExclusionList copies a slice of a BGObject array.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGLayer : MonoBehaviour
{
    private int id;
    private GameObject mStarFolder;
    private GameObject mJunkFolder;
    private GameObject mPlanetsFolder;
    private GameObject mGassesFolder;

    [SerializeField]
	[Header("Junk Layers", order = 0)]
    public int mMinJunk = 4;
    [SerializeField]
    public int mMaxJunk = 6;

    [SerializeField]
	[Header("Star Layers", order = 2)]
	[Space(5, order = 1)]
    public int mMinStars = 3;
    [SerializeField]
    public int mMaxStars = 5;

	[Space(5, order = 5)] 
	[Header("Gas Layers", order = 6)]
	[SerializeField]
	public int mMinGasses = 4;
	[SerializeField]
	public int mMaxGasses = 6;

    [SerializeField]
	[Header("Planet Layers", order = 4)]
	[Space(5, order = 3)]
    public int mMinPlanets = 0;
    [SerializeField]
    public int mMaxPlanets;

	[Range(0, 10)]
	[Space(10, order = 7)]
	[Header("Layer Properties", order = 8)]
	[SerializeField]
	private int mPrecedence = 0;

	/// <summary>
	/// Precedence chooses which data indexes, which junk prefab and scale a layer uses, and which
	/// layer gets the planet.
	/// </summary>
	public void SetPrecedence(int precedence) {
		mPrecedence = precedence;
	}
	
	private BGJunkData[] mJunk;
    private BGStarsData[] mStars;
    private BGPlanetData[] mPlanets;
	private BGGasData[] mGasses;

	/// <summary>
	/// Assigned only in Start; the Move and Reset methods all read its lists.
	/// </summary>
	private LayerGrid mGrid;

	[Tooltip("Determines the radius another object can be placed in relation to the current object")]
	[SerializeField]
	[Range(1, 5)]
	private int mGridRadius = 1;

	/// <summary>
	/// Grid points per world unit across the width.
	/// </summary>
	private float gridSize = 2.0f;

    void Start()
    {
        //load the contents of each file.
		mGassesFolder = new GameObject("Gasses");
        mStarFolder = new GameObject("Stars");
        mJunkFolder = new GameObject("Junk");
        mPlanetsFolder = new GameObject("Planets");

		Vector2[,] locations;
		//we want it to be exactly the width of the camera
		float width = GameManager.Instance.ScreenExtents.x * 2;
		float height = GameManager.Instance.ScreenExtents.y * 2;

		float ratio = width / height;

		// Columns are ceil(width * gridSize) and rows are ceil(height * gridSize * ratio). Screen
		// extents of 8.9 by 5 give a width of 17.8, a height of 10, a ratio of 1.78, 36 columns
		// and 36 rows.
		locations = new Vector2[Mathf.CeilToInt(width * gridSize), Mathf.CeilToInt(height * gridSize * ratio)];

		for(int i = 0; i < Mathf.CeilToInt(width * gridSize); i++) {
			for(int j = 0; j < Mathf.CeilToInt(height * gridSize * ratio); j++) {
				// Column spacing is 1 / gridSize world units and row spacing is 1 / (ratio *
				// gridSize), both starting at the bottom-left corner. In the example x runs from
				// -8.9 to 8.6 and y from -5 to about 4.83.
				Vector2 position = new Vector2(i / gridSize - width / 2, j/ (ratio/1) / gridSize - height / 2);
				locations[i,j] = position;
			}
		}

		mGrid = new LayerGrid(locations, mGridRadius);

        // PopulateLayer indexes these arrays directly: gas and star indexes 0 to 3 for precedence
        // 0 or Low quality, index 4 upward otherwise, and planet index 0.
        mJunk = Resources.LoadAll<BGJunkData>("Data/Backgrounds/BackgroundObjects/Junk");
        mStars = Resources.LoadAll<BGStarsData>("Data/Backgrounds/BackgroundObjects/Stars");
        mPlanets = Resources.LoadAll<BGPlanetData>("Data/Backgrounds/BackgroundObjects/Planets");
		mGasses = Resources.LoadAll<BGGasData>("Data/Backgrounds/BackgroundObjects/Gasses");

        PopulateLayer();

		// Grouping happens after spawning, since the grid lists are only full then.
		AssignObjectsToLists();
    }

    public void PopulateLayer()
    {
        int prev = 0;
		// Each count is drawn once; Random.Range with ints excludes the upper bound.
		int junkCount = Random.Range(mMinJunk, mMaxJunk);
		for(int i = 0; i < junkCount; i++) {
			int rand = Random.Range(0, mJunk.Length);
			
			// Only one redraw is made, so the same junk can still come up twice in a row.
			if(prev == rand) {
				rand = Random.Range(0, mJunk.Length);
			}

			prev = rand;

			mGrid.AddObject(new BGObject(mJunk[rand]), mPrecedence);
		}
		
		// Low quality gets a single gas and a single star, both index 0, and only on precedence 0.
		if(GameManager.Instance.Quality == Quality.Low) {
			if(mPrecedence == 0) {
				mGrid.AddObject(new BGObject(mGasses[0]), mPrecedence);
			}
		}
		else {
			int gasCount = Random.Range(mMinGasses,mMaxGasses);
			for(int i = 0; i < gasCount; i++) {
				// Precedence 0 draws gas indexes 1 to 3 and adds two objects per count near the
				// grid centre. Other precedences draw from index 4 upward and may land anywhere on
				// the grid.
				int rand = Random.Range(4, mGasses.Length);

				if(mPrecedence == 0) {
					mGrid.AddObject(new BGObject(mGasses[Random.Range(1, 4)]), mPrecedence);
					mGrid.AddObject(new BGObject(mGasses[Random.Range(1, 4)]), mPrecedence);
				}
				else {
					mGrid.AddObject(new BGObject(mGasses[rand]), mPrecedence, true);
				}
			}
		}

		if(GameManager.Instance.Quality == Quality.Low) {
			if(mPrecedence == 0) {
				mGrid.AddObject(new BGObject(mStars[0]), mPrecedence);
			}
		}
		else {
			int starCount = Random.Range(mMinStars, mMaxStars);
			for(int i = 0; i < starCount; i++) {
				// Stars follow the same split: indexes 1 to 3 near the centre on precedence 0, and
				// index 4 upward anywhere elsewhere.
				int rand = Random.Range(4, mStars.Length);
				
				if(mPrecedence == 0) {
					rand = Random.Range(1, 4);
					mGrid.AddObject(new BGObject(mStars[rand]), mPrecedence);
				}
				else {
					mGrid.AddObject(new BGObject(mStars[rand]), mPrecedence, true);
				}
			}
		}

		//We want the Low Quality to show planets a bit faster, as it has less layers
		//So even though it is layer 0, we want it to generate the planets like the other
		//settings
		if(GameManager.Instance.Quality == Quality.Low) {
			if(mPrecedence == 0) {
				mGrid.AddObject(new BGObject(mPlanets[0]), mPrecedence);
			}
		}
		else if(GameManager.Instance.Quality == Quality.Medium) {
			if(mPrecedence == 2) {
				mGrid.AddObject(new BGObject(mPlanets[0]), mPrecedence);
			}
		}
		else if(GameManager.Instance.Quality == Quality.High) {
			if(mPrecedence == 4) {
				mGrid.AddObject(new BGObject(mPlanets[0]), mPrecedence);
			}
		}
    }

	public void AssignObjectsToLists() {
		// Every listed object is reparented on each call, so ResetJunk can call this after adding
		// a single piece and the new piece lands in its folder.
		for(int i = 0; i < mGrid.getGasList().Count; i++) {
			mGrid.getGasList()[i].gameObject.transform.parent = mGassesFolder.transform;
		}
		
		for(int i = 0; i < mGrid.getJunkList().Count; i++) {
			mGrid.getJunkList()[i].gameObject.transform.parent = mJunkFolder.transform;
		}
		
		for(int i = 0; i < mGrid.getPlanetList().Count; i++) {
			mGrid.getPlanetList()[i].gameObject.transform.parent = mPlanetsFolder.transform;
		}
		
		for(int i = 0; i < mGrid.getStarList().Count; i++) {
			mGrid.getStarList()[i].gameObject.transform.parent = mStarFolder.transform;
		}


		// The folders are created as root objects in Start and only moved under this layer here.
		mGassesFolder.transform.parent = this.transform;
		mJunkFolder.transform.parent = this.transform;
		mPlanetsFolder.transform.parent = this.transform;
		mStarFolder.transform.parent = this.transform;
	}

    void Update()
    {
        ResetStar();
        ResetJunk();
        ResetGas();
    }

    #region Movement Methods
    public void MoveJunk(float x, float y)
    {
		for(int i = 0; i < mGrid.getJunkList().Count; i ++)
        {
			Vector3 p = mGrid.getJunkList()[i].transform.position;
			// Each move also sets z to 0.
			mGrid.getJunkList()[i].transform.position = new Vector3(p.x + x, p.y + y, 0);
        }
    }

    public void MoveStars(float x, float y)
    {
        for(int i = 0; i < mGrid.getStarList().Count; i++)
        {
			Vector3 p = mGrid.getStarList()[i].transform.position;
			mGrid.getStarList()[i].transform.position = new Vector3(p.x + x, p.y + y, 0);
        }
    }

    public void MoveGasses(float x, float y) {
		for(int i = 0; i < mGrid.getGasList().Count; i++)
		{
			Vector3 p = mGrid.getGasList()[i].transform.position;
			mGrid.getGasList()[i].transform.position = new Vector3(p.x + x, p.y + y, 0);
		}
    }

    public void MovePlanets(float x, float y)
    {
        for(int i = 0; i < mGrid.getPlanetList().Count; i++)
        {
			Vector3 p = mGrid.getPlanetList()[i].transform.position;
			mGrid.getPlanetList()[i].transform.position = new Vector3(p.x + x, p.y + y, 0);
        }
    }
    #endregion

    #region Reset Methods

    public void ResetJunk()
    {
        float ceiling = GameManager.Instance.ScreenExtents.x;
		
        for(int i = 0; i < mGrid.getJunkList().Count; i ++)
        {
			// The sprite's half-width is added, so a piece is recycled only once it is fully past
			// the left edge.
			float size = mGrid.getJunkList()[i].GetComponent<SpriteRenderer>().bounds.extents.x;
            int prev = 0;
			if(mGrid.getJunkList()[i].transform.position.x < -(ceiling + size)) {
				// Off-screen junk is destroyed and replaced by a newly chosen random junk object
				// rather than moved.
				GameObject asd = mGrid.getJunkList()[i];
				mGrid.getJunkList().Remove(mGrid.getJunkList()[i]);
				Destroy(asd);
				// The next junk has moved into index i, so it is checked next.
				i--;

                int rand = Random.Range(0, mJunk.Length);
                if(prev == rand) {
                    rand = Random.Range(0, mJunk.Length);
                }

                prev = rand;
                mGrid.AddObject(new BGObject(mJunk[rand]), mPrecedence);
				float yPos = Random.Range(-GameManager.Instance.ScreenExtents.y,
					GameManager.Instance.ScreenExtents.y);

				// AddObject appends the new piece to the end of the junk list, so the last entry
				// is the one moved to two units past the right edge at a random height.
				mGrid.getJunkList()[mGrid.getJunkList().Count - 1].transform.position = new Vector3(ceiling + 2, yPos, 0);
				AssignObjectsToLists();
            }
		}
    }

    public void ResetGas()
    {
		float ceiling = GameManager.Instance.ScreenExtents.x;

		for(int i = 0; i < mGrid.getGasList().Count; i++)
		{
			// Gas width comes from its particle shape: half the box width for Box, the mesh
			// half-extent for Mesh, otherwise 0.
			ParticleSystem.ShapeModule shape = mGrid.getGasList()[i].GetComponentInChildren<ParticleSystem>().shape;
			string shapeType = shape.shapeType.ToString();
			float size = 0;
			if(shapeType == "Box")
			{
				size = shape.box.x / 2;;
			}

			else if(shapeType == "Mesh") {
				size = shape.mesh.bounds.extents.x;
			}

			if(mGrid.getGasList()[i].transform.position.x < -(ceiling + size)) {
				float yPos = Random.Range(-GameManager.Instance.ScreenExtents.y,
					GameManager.Instance.ScreenExtents.y);

				// Gas reappears at ceiling + 1.5 * size and keeps its z. A box 4 wide with a
				// ceiling of 8.9 gives a size of 2 and x = 11.9.
				mGrid.getGasList()[i].transform.position = new Vector3(ceiling + size + size / 2, yPos, mGrid.getGasList()[i].transform.position.z);
			}
        }
    }

    public void ResetStar()
    {
		float ceiling = GameManager.Instance.ScreenExtents.x;

		for(int i = 0; i < mGrid.getStarList().Count; i++)
		{
			// Unlike gas, a star's ParticleSystem is read from the root object, not a child.
			ParticleSystem.ShapeModule shape = mGrid.getStarList()[i].GetComponent<ParticleSystem>().shape;
			string shapeType = shape.shapeType.ToString();
			float size = 0;
			if(shapeType == "Box")
			{
				size = shape.box.x / 2;;
			}
			
			else if(shapeType == "Mesh") {
				size = shape.mesh.bounds.extents.x;
			}

			if(mGrid.getStarList()[i].transform.position.x < -(ceiling + size)) {
				float yPos = Random.Range(-GameManager.Instance.ScreenExtents.y,
					GameManager.Instance.ScreenExtents.y);

				// Stars reappear at ceiling + size, one half-width closer than gas.
				mGrid.getStarList()[i].transform.position = new Vector3(ceiling + size, yPos, mGrid.getStarList()[i].transform.position.z);
			}
		}
    }

    #endregion

	/// <summary>
	/// Maps grid cells to world points and spawns objects into four lists. AddObject picks a cell
	/// by object type and retries while the cell is occupied, and PlaceObject instantiates and
	/// records the object. Only junk and planets mark cells occupied, so stars and gases may
	/// overlap anything.
	/// </summary>
	public class LayerGrid {
		protected int width;
		protected int height;

		protected int minRadius;

		//Stores what the positions in the grid are in world space
		private Vector2[,] points;

		//Stores what positions in the grid have been occupied or not
		private bool[,] occupied;

		//Since we need the methods of List<GameObject>, just put all the respective 
		//Objects in their respective lists 
		protected List<GameObject> junk;
		protected List<GameObject> stars;
		protected List<GameObject> planets;
		protected List<GameObject> gasses;

		public LayerGrid(Vector2[,] points, int minRadius) {
			this.minRadius = minRadius;
			this.width = points.GetLength(0);
			this.height = points.GetLength(1);
			this.points = points;
			
			occupied = new bool[width, height];
			junk = new List<GameObject>();
			stars = new List<GameObject>();
			planets = new List<GameObject>();
			gasses = new List<GameObject>();
		}
		
		private bool CheckIsOccupied(int x, int y) {

			// Cells past the upper bounds count as free.
			if(x >= width || y >= height)
				return false;

			return occupied[x, y];
		} 
		
		public bool[,] GetOccupiedList() {
			return occupied;
		}
		
		public Vector2[,] GetPointsList() {
			return points;
		}
		
		private void PlaceObject(BGObject bgObject, int precedence, int x, int y) {

			Vector2 position = points[x, y];
			GameObject testPool = null;
			// Each case instantiates a prefab into testPool, passes it to Spawn and keeps what
			// Spawn returns. testPool is destroyed afterwards.
			switch(bgObject.Data.Type) {
				case BGType.Stars:
					testPool = (GameObject) Instantiate(bgObject.RegPrefab);
					GameObject star = bgObject.Spawn(testPool, position, Quaternion.identity, Vector3.one);
					stars.Add(star);
					break;
				case BGType.Junk:
					//Depending on the prec level, determine what object to instantiate
					if(precedence >= 0 && precedence < 4) {
						testPool = (GameObject) Instantiate(bgObject.FarPrefab);
					}
					
					else if(precedence >= 4 && precedence < 7) {
						testPool = (GameObject) Instantiate(bgObject.MidPrefab);
					}
					
					else {
						testPool = (GameObject) Instantiate(bgObject.RegPrefab);
					}

					float scaleRatio = 0.4f;

					//What we do here is multiply the precedence by a discount value,
					//that scales down depeneding on how high our level is
					float scaleValue = Mathf.Max(0, precedence * (1.0f - scaleRatio));
					//Offset it by 0.5, and make sure that the scale stays between 0 and 1
					float newPrec = Mathf.Clamp01(0.5f + scaleValue);
					Vector3 newScale = new Vector3(newPrec, newPrec, newPrec);					
					
					GameObject junkInstance = bgObject.Spawn(testPool, position, Quaternion.identity, newScale);
					
					junk.Add(junkInstance);
					
					Occupy(x, y);

					break;
				case BGType.Planet:
					testPool = (GameObject) Instantiate(bgObject.RegPrefab);
					GameObject planetInstance = bgObject.Spawn(testPool, position, Quaternion.identity, Vector3.one);
					
					planetInstance.transform.GetChild(0).rotation = 
						Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360.0f)));

					planets.Add(planetInstance);
					
					Occupy(x, y);
					
					break;
				case BGType.Gas:

					testPool = (GameObject) Instantiate(bgObject.RegPrefab);
					
					GameObject gas = bgObject.Spawn(testPool, position, Quaternion.identity, Vector3.one);
					
					gasses.Add(gas);
					break;
				default:
					break;
			}

			if(testPool != null) {
				Destroy(testPool);
			}

			// Only a planet placed here is raised, by 10 for itself and each planet placed before
			// it, so later planets draw above earlier ones.
			int layerValue = planets.Count;
			for(int i = planets.Count - 1; i < planets.Count && bgObject.Data.Type == BGType.Planet; i++) {
				SpriteRenderer[] renderArray = planets[i].GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer planetRender in renderArray) {
					planetRender.sortingOrder = planetRender.sortingOrder + (10 * layerValue);
				}
				layerValue++;
			}

		}
		
		//Set all the references in the array to occupied
		private void Occupy(int x, int y) {

			// Marks the block from (x - r, y - r) to (x + r - 1, y + r - 1); a radius of 1 gives
			// four cells. Indexes are clamped, so near the edges the block folds onto border
			// cells.
			for(int i = -minRadius; i < minRadius; i ++) {
				for(int j = -minRadius; j < minRadius; j++) {
					occupied[Mathf.Max(0, Mathf.Min(x + i, width-1)), Mathf.Max(0, Mathf.Min(y + j, height - 1))] = true;
				}
			}
		}
		
		public void AddObject(BGObject bgObject, int precedence, bool overridePositionLocks = false) {
			int x = 0;
			int y = 0;
			switch(bgObject.Data.Type) {
			case BGType.Stars:
				if(overridePositionLocks) {
					// With the override, stars spread over the whole grid; otherwise they fall in
					// an 8 by 8 block around the centre.
					x = Random.Range(0, width);
					y = Random.Range(0, height);
				}
				else {
					x = Random.Range((width/2) - 4, (width/2) + 4);
					y = Random.Range((height/2) - 4, (height/2) + 4);
				}
				break;
			case BGType.Junk:
				x = Random.Range(0, width);
				y = Random.Range(0, height);
				break;
			case BGType.Planet:
				// Planets take one of the two centre columns and one of the first ten rows.
				x = Random.Range((width/2) - 1, (width/2) + 1);
				y = Random.Range(0, 10);
				break;
			case BGType.Gas:
				if(overridePositionLocks) {
					x = Random.Range(0, width);
					y = Random.Range(0, height);
				}
				else {
					x = Random.Range((width/2) - 4, (width/2) + 4);
					y = Random.Range((height/2) - 4, (height/2) + 4);
				}
				break;
			default:
				break;
			}

			//If the location is occupied
			if(CheckIsOccupied(x, y)) {
				AddObject(bgObject, precedence, overridePositionLocks);
			}
			
			//Else, if not occupied, place object
			else {
				PlaceObject(bgObject, precedence, x, y);
			}
		}
		
		public List<GameObject> getStarList() {
			return stars;
		}

		public List<GameObject> getGasList() {
			return gasses;
		}
		
		public List<GameObject> getPlanetList() {
			return planets;
		}
		
		public List<GameObject> getJunkList() {
			return junk;
		}
    }

	public class ObjectExclusionList {
		private BGObject[] objectList;
		
		//List goes from [start, end) or [start, end - 1]
		public ObjectExclusionList(BGObject[] objects, int start, int end) {
			// Copies objects[start] through objects[end - 1]; invalid bounds log a message and
			// leave an empty list.
			if(start > objects.Length || start < 0 || end > objects.Length || end < start) {
				Debug.Log("Could not create exclusion list");
				objectList =  new BGObject[0];
			}
			
			else {
				int isEqual = 0;
				objectList = new BGObject[end-start];
				for(int i = start; i < end; i++) {
					objectList[isEqual] = objects[i];
					isEqual++;
				}
			}
		}
		
		public BGObject[] GetExclusionList() {
			return objectList;
		}

		public BGObject GetExclusionAt(int i) {
			// Out-of-range indexes log a message and return null.
			if(i > objectList.Length - 1 || i < 0) {
			Debug.Log("No element in Exclusion List at Pos: " + i);
				return null;
			}

			return objectList[i];
		}
	}
}
