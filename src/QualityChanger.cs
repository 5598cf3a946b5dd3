/*
 * Turns two groups of Inspector-assigned objects on or off to match GameManager's quality setting,
 * once in Start and again whenever UpdateQuality is called. If either group wrongly lists this
 * changer's own object, the changer deactivates itself and logs a warning.
 */
using UnityEngine;

public class QualityChanger : MonoBehaviour {

    #region Obj references
    [SerializeField]
    GameObject[] mMedQuaityThings;

    [SerializeField]
    GameObject[] mHighQuaityThings;
    #endregion
    void Start()
    {
        UpdateQuality();
    }

    public void UpdateQuality()
    {
        for (var i = 0; i < mMedQuaityThings.Length; i++)
        {
            if (mMedQuaityThings[i] != null)
            {
                // With Low, the medium group turns off. With Medium or High, it turns on. The high
                // group below turns on only for High, so Medium shows only the medium group.
                mMedQuaityThings[i].SetActive((GameManager.Instance.Quality == Quality.Low) ? false : true);
            }

            // This check runs even when the entry is null, so a null entry only skips the
            // SetActive call.
            if (mMedQuaityThings[i] == gameObject)
            {
                gameObject.SetActive(false);
                Debug.LogWarning("Error: You've gone done and FUCKIN' set the quality changer things wrong, dude...");
            }
        }

        for (var i = 0; i < mHighQuaityThings.Length; i++)
        {
            if (mHighQuaityThings[i] != null)
            {
                mHighQuaityThings[i].SetActive((GameManager.Instance.Quality == Quality.High) ? true : false);
            }

            if (mHighQuaityThings[i] == gameObject)
            {
                gameObject.SetActive(false);
                Debug.LogWarning("Error: You've gone done and FUCKIN' set the quality changer things wrong, dude...");
            }
        }
    }
}
