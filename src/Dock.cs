/*
 * Brings the player in at level start. SpawnPlayer activates the player with the ship hidden and
 * input and movement off. Chained Juice delays and moves then open the dock, start the level one
 * second later and slide the dock to the dump position. Control returns when the dock arrives
 * there, and the dock then leaves for the hide position and deactivates itself. Start fixes all
 * three positions first, so SpawnPlayer and Show depend on it having run.
 */
using UnityEngine;

[RequireComponent(typeof(PVAudioSource))]
public class Dock : MonoBehaviour
{
    public static Dock Instance;

    [SerializeField]
    Vector3 mShowPos, mDumpPos, mHidePos;

    PVAudioSource mAudio;
    [SerializeField]
    Animator mAnim;


    #region Start
    void Awake()
    {
        mAudio = GetComponent<PVAudioSource>();
        Instance = this;
    }
    void Start()
    {
        // Zeroing first makes mShowPos always the world origin.
        transform.position = Vector3.zero;
        // Sits left of the screen at 1.4 times the horizontal extent; an extent of 10 gives x =
        // -14.
        mDumpPos = new Vector3(GameManager.Instance.ScreenExtents.x * -1.4f, 0.62f, transform.position.z);
        mShowPos = transform.position;
        mHidePos = new Vector3(-25, 0.62f, 0);
        transform.position = mShowPos;

    }
    #endregion

    public void Show()
    {
        gameObject.SetActive(true);
        transform.position = mShowPos;

    }

    [ContextMenu("Spawn")]
    public void SpawnPlayer()
    {
        Player.Instance.gameObject.SetActive(true);
        Player.Instance.transform.FindChild("Ship").gameObject.SetActive(false);
        Player.Instance.PlayerInput.Activated = false;
        Player.Instance.PlayerMovement.CanMove = false;

        gameObject.SetActive(true);
        Juice.Instance.DeregisterObject(transform);

        Juice.Instance.Delay(0.01f, () =>
        {
            transform.position = mShowPos;
            Juice.Instance.Delay(0.25f, () =>
            {
                Player.Instance.PlayerMovement.MoveToStart(true);
                mAudio.Play();
                mAnim.SetTrigger("Open");
                // The level starts one second after the door opens, while the dock is still
                // moving.
                Juice.Instance.Delay(1.0f, () =>
                {
                    LevelManager.Instance.StartLevel();
                });
                Player.Instance.transform.FindChild("Ship").gameObject.SetActive(true);
                Juice.Instance.MoveTo(transform, 3.0f, mDumpPos, false, Juice.Instance.Exponential, () =>
                {
                    // Input and movement come back only when the 3-second move to mDumpPos
                    // completes.
                    Player.Instance.PlayerInput.Activated = true;
                    Player.Instance.PlayerMovement.CanMove = true;

                    Juice.Instance.MoveTo(transform, 4.0f, mHidePos, false, Juice.Instance.Exponential, () =>
                     {
                         gameObject.SetActive(false);
                     });
                });
                // This closing timer runs alongside the 3-second move, so the door closes about
                // when the dock reaches mDumpPos.
                Juice.Instance.Delay(3.0f, () =>
                 {
                     mAnim.SetTrigger("Closed");
                 });
            });
        });
    }
}
