using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour
{
    [SerializeField]
    AnimationCurve curve;

    [SerializeField]
    float time;

    [SerializeField]
    Text text;

    // Use this for initialization
    void Awake()
    {
        text = GetComponentInChildren<Text>();
        gameObject.SetActive(false);
    }

    [ContextMenu("Spawn")]
    public void Spawn(string aText)
    {
        gameObject.SetActive(true);
        text.text = aText;

        // Starting at zero scale makes the pop-in grow from nothing every time.
        transform.GetChild(0).localScale = Vector3.zero;

        Juice.Instance.Scale(transform.GetChild(0), Vector3.one, time, curve);
    }

    public void Despawn()
    {
        // Shrinks back to zero (Scale adds to the scale), then hides the object.
        Juice.Instance.Scale(transform.GetChild(0), Vector3.one * -1f, time, curve, delegate
        {
            gameObject.SetActive(false);
        });
    }
}
