/*
 * Drives the on-screen character: Awake loads every character data asset, SwapNate replaces the
 * child visuals with a chosen or random one's prefab, and Interact, Happy and Sad play that data's
 * clips and fire animator triggers. Until the tutorial is completed SwapNate always uses the
 * default data, and the static Instance points at the most recently awakened object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Nate : MonoBehaviour 
{
    private PVAudioSource audioSource;
    private Animator anim;
    public static Nate Instance;
    private NateData mNateData;
    [SerializeField]
    NateData mDefaultNate;

    NateData[] mAllNates;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<PVAudioSource>();
        // Pool of all character data assets that SwapNate picks from at random.
        mAllNates = Resources.LoadAll<NateData>("Data/Nates");
    }

    void Start()
    {
        anim = GetComponentInChildren<Animator>();   
    }

    public void Interact()
    {
        HUD.Instance.NateQuote();
        audioSource.AudioSource.Stop();
        audioSource.SetVolume();
        // rnd selects both the clip and the trigger, so clip index 0 pairs with trigger Speak01
        // and index 2 with Speak03.
        int rnd = UnityEngine.Random.Range(0, mNateData.Speak.Length);
        if (mNateData.Speak != null && mNateData.Speak.Length > 0)
        {
            audioSource.AudioSource.PlayOneShot(mNateData.Speak[rnd]);
        }
        string str = "Speak0" + (rnd + 1).ToString();
        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }
        anim.SetTrigger(str);
    }

    public void Happy()
    {
        audioSource.AudioSource.Stop();
        audioSource.SetVolume();
        if (mNateData.Happy != null)
        {
            audioSource.AudioSource.PlayOneShot(mNateData.Happy);
        }
        anim.SetTrigger("Happy");
    }

    public void Sad()
    {
        audioSource.AudioSource.Stop();
        audioSource.SetVolume();
        if (mNateData.Sad != null)
        {
            audioSource.AudioSource.PlayOneShot(mNateData.Sad);
        }
        anim.SetTrigger("Sad");
    }

    public void SwapNate(NateData aNewNate = null, bool aForceNewNate = false )
    {
        // Until the tutorial is completed, always use the default Nate
        if (PlayerPrefs.GetInt("tutorial_completed") < (int)TutorialSteps.Tute_Completed)
        {
            aNewNate = mDefaultNate;
        }

        if (aNewNate == null)
        {
            // If we don't have one, get a new one
            aNewNate = mNateData;
            // Up to ten random draws try to land on data different from the current one; if every
            // draw matches, the current data is kept.
            for (int i = 0; aNewNate == mNateData && i < 10; ++i)
            {
                aNewNate = mAllNates[UnityEngine.Random.Range(0, mAllNates.Length)];
            }
        }

        mNateData = aNewNate;

        // Old visuals under this transform are removed before the new prefab is parented, and the
        // animator is then re-fetched from the new instance.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        GameObject newNate = Instantiate(aNewNate.Prefab) as GameObject;
        newNate.transform.SetParent(transform);

        // Position and scale are reset after parenting so the prefab sits centred at its own size.
        newNate.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        newNate.GetComponent<RectTransform>().localScale = Vector3.one;

        anim = newNate.GetComponentInChildren<Animator>();
    }

    public NateData CurrentNate
    {
        get { return mNateData; }
    }

    public void DefaultNate()
    {
        SwapNate(mDefaultNate, false);
    }

    public string GetQuote()
    {
        if (mNateData == null)
        {
            // Falls back to the default character when none has been set yet; empty quote lists
            // yield "Howdy!".
            SwapNate(mDefaultNate, false);
        }
        return (mNateData.Quotes.Length == 0 || mNateData.Quotes == null) ? "Howdy!" : mNateData.Quotes[UnityEngine.Random.Range(0, mNateData.Quotes.Length)];
    }
}
