/*
 * Measures frame rate over a timed window. SampleFPS resets the counters and enables sampling.
 * Update then adds one smoothed reading each unpaused frame. When the window ends, the callback
 * gets the mean of those readings.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour 
{
    float deltaTime = 0.0f;
    
    int i;
    float avgCounter;
    float avg = 0;

    [SerializeField]
    private Text mText;

    private bool mActive = false;

    public static FPS Instance;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if(HUD.Instance.IsPaused || !mActive)
        {
            return;
        }

        // Exponential smoothing moves a tenth of the way toward each new frame time; at a steady
        // 60 fps it settles near 0.0167 s, or about 60 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        i++;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        avgCounter += fps;
        // avg is the plain mean of all per-frame fps readings since the last reset.
        avg = (avgCounter) / i;

        if (mText != null)
        {
            string text = string.Format("{0:0.} fps \n{1:0.} avg \n{2:0.0} ms ", fps, avg, msec);
            mText.text = text;
        }
    }

    public void GrabFPS()
    {

    }

    public void SampleFPS(float aTotalTime = 2.5f, System.Action<float> aCallback = null)
    {
        deltaTime = 0;
        i = 0;
        avgCounter = 0;
        avg = 0;
        // Paused frames are skipped, so they add nothing to the sample.
        mActive = true;
        Juice.Instance.Delay(aTotalTime, () => 
        {
            mActive = false;

            if(aCallback != null)
            {
                // If no frame was sampled, the callback gets the 0 set by the reset.
                aCallback(avg);
            }
        });
    }
}
