/*
 * Fades a floating number out over mStayTime and destroys it, while it drifts up or down at 2
 * units per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeNumber : BaseRecyclable
{
    private CanvasGroup mGroup;
    public bool Reversed;

    [SerializeField]
    private float mStayTime = 0.5f;

    void Awake()
    {
        mGroup = GetComponent<CanvasGroup>();
    }

    protected override void OnRestart()
    {
        mGroup.alpha = 1f;

        Juice.Instance.FadeGroup(mGroup, mStayTime, 0f, true, () => 
        {
            // This guards against the object being destroyed before the fade finishes.
            if (this != null && gameObject != null)
            {
                ObjectManager.Destroy(gameObject);
            }
        });
    }

    void Update()
    {
        transform.position += (!Reversed ? Vector3.up : Vector3.down) * Time.deltaTime * 2f;
    }

    void OnDestroy()
    {
        
    }
}
