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
        Juice.Instance.Scale(transform.GetChild(0), Vector3.zero, time, curve);
        // The object is hidden at once, so the shrink tween is not visible.
        gameObject.SetActive(false);
    }
}
