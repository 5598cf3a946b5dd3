/*
 * Drives two effects under the "Effects" child: child 0 is the crash effect and child 1 the
 * triforce effect, and both are hidden at Start. TriggerCrash shows the crash for 2.6 s.
 * TriggerTriforce shows the triforce for 4 s and plays its PVAudioSource after calling SetVolume.
 * Child order under Effects must match this.
 */
using UnityEngine;

public class EndingCrash : MonoBehaviour 
{
    Transform mEffects;
    GameObject mTriforceFX, mCrashFX;
	// Use this for initialization
	void Start () 
    {
        mEffects = transform.FindChild("Effects");
        mCrashFX = mEffects.GetChild(0).gameObject;
        mTriforceFX = mEffects.GetChild(1).gameObject;
        mCrashFX.SetActive(false);
        mTriforceFX.SetActive(false);
	}

    void TriggerCrash()
    {
        mCrashFX.SetActive(true);
        Juice.Instance.Delay(2.6f, () =>
        {
            mCrashFX.SetActive(false);
        });
    }

    void TriggerTriforce()
    {
        mTriforceFX.SetActive(true);
        Juice.Instance.Delay(4.0f, () =>
        {
            mTriforceFX.SetActive(false);
        });

        mTriforceFX.GetComponent<PVAudioSource>().SetVolume();
        mTriforceFX.GetComponent<PVAudioSource>().Play();
    }
}
