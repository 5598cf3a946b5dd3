/*
 * Builds a chained shield from its child line renderers and edge colliders and slides it across
 * the screen. With ExecuteInEditMode, Update also redraws the segments in the editor. In play,
 * Start sends it to the left edge over 3.5 seconds and triggers Appear at 2.5. At 3 seconds it
 * clears that tween and moves right with the rigidbody.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShieldObject : MonoBehaviour {

    private LineRenderer[]  mLineRenderers;
    private EdgeCollider2D[] mEdgeColliders;

    [SerializeField] private float mSpeed = 1.59f;

    private Rigidbody2D rBody;
    private bool mActive;
    private Vector2 mMoveTarget;
    private Animator mAnim;

	// Use this for initialization
	void Awake() {
        mAnim = GetComponent<Animator>();
        rBody = GetComponent<Rigidbody2D>();
        mLineRenderers = GetComponentsInChildren<LineRenderer>();
        mEdgeColliders = GetComponentsInChildren<EdgeCollider2D>();
	}

	// Use this for initialization
	void Start () {
        MoveToStartPos(new Vector3(-GameManager.Instance.ScreenExtents.x, 0, 0));
	}

    public void MoveToStartPos(Vector3 aPos)
    {
        Juice.Instance.MoveTo(transform, 3.5f, aPos, false, Juice.Instance.Exponential, () =>
        {
            Debug.Log(transform.position);
        });

        Juice.Instance.Delay(3f, () =>
        {
            Juice.Instance.DeregisterObject(transform);
            mActive = true;
        });

        Juice.Instance.Delay(2.5f, () =>
        {
            mAnim.SetTrigger("Appear");
        });
    }

	// Update is called once per frame
	void Update () { 
        UpdateRends();

        if (mActive)
        {
            // Lerping toward a point one unit ahead moves deltaTime × mSpeed units per frame, a
            // steady 1.59 units per second by default.
            mMoveTarget = rBody.position + new Vector2(1, 0);
            rBody.MovePosition(Vector2.Lerp(rBody.position, mMoveTarget, Time.deltaTime * mSpeed));
        }
    }

    [ContextMenu("test")]
    void UpdateRends()
    { 
        if (mLineRenderers == null)
        {
            mLineRenderers = GetComponentsInChildren<LineRenderer>();
        }
       
        // Each renderer draws a segment to the next one, so n renderers give n - 1 segments,
        // sorted 0, 2, 4 and so on; the last is left untouched.
        for (int i = 0; i < mLineRenderers.Length - 1; i++)
        {
            mLineRenderers[i].SetPositions(new Vector3[] { mLineRenderers[i].transform.position, mLineRenderers[i + 1].transform.position});
            mLineRenderers[i].sortingLayerID = SortingLayer.NameToID("Effects");
            mLineRenderers[i].sortingOrder = i * 2;
        }

        if (mEdgeColliders == null)
        {
            mEdgeColliders = GetComponentsInChildren<EdgeCollider2D>();
        }

        for (int i = 0; i < mEdgeColliders.Length - 1; i++)
        {
            // Points are in this collider's local space, from its own origin to the next
            // collider's position.
            mEdgeColliders[i].points = new Vector2[]{ Vector2.zero, mEdgeColliders[i].transform.InverseTransformPoint(mEdgeColliders[i + 1].transform.position)};
        }
    }
}
