/*
 * Portal starts invisible at zero scale. Open grows it toward full size with a coroutine, then
 * pulls the player to its centre and calls the caller's callback once the move ends. The static
 * Instance always points at the portal that woke up last, so other code reaches only that one.
 * DebugStart runs the same sequence from the Inspector's context menu.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour
{

    #region Members

    public static Portal Instance;

    #endregion

    #region Functions
    void Awake()
    {
        // Zero scale hides the portal until Open grows it.
        transform.localScale = Vector3.zero;
        Instance = this;
    }
    
    void Update()
    {
    }
    
    [ContextMenu("Start")]
    public void DebugStart()
    {
        Open(() => { Debug.Log("DONE!"); });
    }
    
    public void Open(System.Action aCallback = null)
    {
        StartCoroutine(CoScale(transform, Vector3.one,() =>
        {
            SuckUpPlayer(aCallback);
        }));
    }
    
    IEnumerator CoScale(Transform aTransform, Vector3 aEndScale, System.Action aCallback = null)
    {
        while (true)
        {
            // Lerp by 0.1 only approaches the target and never lands on it exactly, so the loop
            // stops within 0.1 instead. For example, going from zero to one on each axis starts
            // about 1.73 away and shrinks by a tenth each frame, so it takes roughly 28 frames to
            // finish.
            if ((aTransform.localScale - aEndScale).magnitude < 0.1f)
            {
                if (null != aCallback)
                {
                    aCallback();
                }
                yield break;
            }
            
            transform.localScale = Vector3.Lerp(transform.localScale, aEndScale, 0.1f);
            yield return new WaitForEndOfFrame();
        }
    }
    
    public void SuckUpPlayer(System.Action aCallback = null)
    {
        // Input is switched off before the one-second move, so the player cannot steer against the
        // pull.
        Player.Instance.PlayerInput.Activated = false;
        Player.Instance.PlayerMovement.MoveTo(new Vector2(transform.position.x, transform.position.y), 1.0f, () =>
        {
            if (null != aCallback)
            {
                aCallback();
            }
        });
    }

    #endregion
}
