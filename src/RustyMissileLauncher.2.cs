/*
 * Caches the child named "Tip" on Awake.
 */
using UnityEngine;

public partial class RustyMissileLauncher
{
    Transform mTip;

    void Awake()
    {
        mTip = transform.Find("Tip");
    }
}
