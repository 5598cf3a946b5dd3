/*
 * Runs a single firework. Start picks random launch and explosion clips and one gradient color for
 * both particle systems, plays the launch sound and trail, and schedules the object's destruction
 * after 2.5 s. Update accumulates time and, once it reaches the trail's duration, calls
 * TriggerExplosion every frame.
 */
using UnityEngine;

public class Firework : MonoBehaviour 
{
    [SerializeField]
    Gradient mColors;
    [SerializeField]
    ParticleSystem mTrail, mExplosion;
    [SerializeField]
    AudioClip[] mLaunchSounds;
    [SerializeField]
    AudioClip[] mExplodeSounds;
    AudioClip mExplode;
    AudioClip mLaunch;

    PVAudioSource mPVAudio;
    float mTrailDuration, mExplosionTimer;
    bool mExploded;

	// Use this for initialization
	void Start () 
    {
        mExplode = mExplodeSounds[Random.Range(0, mExplodeSounds.Length)];
        mLaunch = mLaunchSounds[Random.Range(0, mLaunchSounds.Length)];
        mPVAudio = GetComponent<PVAudioSource>();
        mPVAudio.SetVolume();
        mPVAudio.AudioSource.PlayOneShot(mLaunch);
        Color color = mColors.Evaluate(Random.Range(0.0f, 1.0f));
        // The trail's duration acts as the fuse; if it is 2.5 s or more, the object is destroyed
        // before it can explode.
        mTrailDuration = mTrail.duration;
        mTrail.startColor = color;
        mExplosion.startColor = color;

        // Stopping any explosion already playing makes it appear only after the trail finishes.
        if(mExplosion.isPlaying)
            mExplosion.Stop();
        if(mTrail.isStopped)
            mTrail.Play();

        Juice.Instance.Delay(2.5f, () =>
        {
            Destroy(gameObject);
        }, gameObject);
	}
	
	// Update is called once per frame
	void Update () 
    {
        mExplosionTimer += Time.deltaTime;
        if(mExplosionTimer >= mTrailDuration)
        {
            TriggerExplosion();
        }
	}

    void TriggerExplosion()
    {
        // The explosion plays once: the frame-by-frame calls neither restart a running one nor
        // replay a finished one.
        if(!mExploded && mExplosion.isStopped)
        {
            mExploded = true;
            mPVAudio.AudioSource.PlayOneShot(mExplode);
            mExplosion.Play();
        }
    }
}
