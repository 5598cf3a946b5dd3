/*
 * Loads the game scene asynchronously one second after Start, filling an image with the progress
 * and allowing activation once loading stalls at 0.9.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections;

public class Load : MonoBehaviour
{
    [SerializeField]
    Image fill;
    
	// Use this for initialization
	void Start () {
        Juice.Instance.Delay(1f, new System.Action(() =>
        {
            StartCoroutine(AsynchronousLoad());
        }));
    }

    IEnumerator AsynchronousLoad()
    {
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync((int)Scenes.Game);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            // Dividing by 0.9 maps Unity's pre-activation range 0 to 0.9 onto 0 to 1, so a raw
            // 0.45 shows as half full.
            float progress = Mathf.Clamp01(ao.progress / .9f);
            fill.fillAmount = progress;

            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
