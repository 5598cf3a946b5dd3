using UnityEngine;

/// <summary>
/// Script that activate the drills + the sound effects for the RustyHubble boss.
/// </summary>
public class RustyDrillController : MonoBehaviour{
    [SerializeField] AudioClip mDrillOpen;
    [SerializeField] AudioClip mDrillActive;

    PVAudioSource mAudio;
    Animator mAnim;

    /// <summary>
    /// Sets the AudioSource reference.
    /// </summary>
    void Start()
    {
        mAudio = GetComponent<PVAudioSource>();
    }

    /// <summary>
    /// Called when the drills for the boss are activate.
    /// Plays one shot for the drilling opening and sets another clip for servo work.
    /// </summary>
    public void ActivateDrills()
    {
        mAudio.AudioSource.PlayOneShot(mDrillOpen);
        mAudio.AudioSource.clip = mDrillActive;

        mAudio.Play();
    }

    /// <summary>
    /// Called when the drills for the boss are stopped.
    /// Stops the audioSource and plays another One Shot as it is closing.
    /// </summary>
    public void StopDrills()
    {
        // The boss's Die can call this before Start has run, so a null source has to be allowed.
        if (mAudio != null)
        {
            mAudio.AudioSource.Stop();
            // The opening clip is reused for the closing sound.
            mAudio.AudioSource.PlayOneShot(mDrillOpen);
        }
    }
}
