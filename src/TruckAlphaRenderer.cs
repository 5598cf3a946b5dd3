/*
 * Renders the truck's phased "magic" look. Enabling it turns on a separate player camera and mesh,
 * and drops the Player layer from the main camera. Disabling it fades the material back and then
 * restores the main camera's layer. The first instance to wake becomes Instance.
 */
using UnityEngine;

public class TruckAlphaRenderer : MonoBehaviour 
{
    [SerializeField]
    private Camera playerCamera;

    private Material thisMat;
    private MeshRenderer rend;

    private Color originalColor;
    private float originalWaveSpeed;

    public static TruckAlphaRenderer Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        rend = GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material instance. The original colour and
        // wave size are cached so enabling can lerp back to them.
        thisMat = GetComponent<MeshRenderer>().material;
        originalWaveSpeed = thisMat.GetFloat("_WaveSizeX");
        originalColor = thisMat.GetColor("_Color");

    }

    [ContextMenu("Enable Magic")]
    public void EnableMagic(System.Action aCallback = null)
    {
        playerCamera.enabled = true;
        rend.enabled = true;

        // Clearing the Player layer bit stops the main camera drawing the player, so only this
        // effect shows it.
        Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << LayerMask.NameToLayer("Player"));

        // Starts from white with no wave, then lerps to the originals over 1 s.
        thisMat.SetFloat("_WaveSizeX", 0f);
        thisMat.SetColor("_Color", Color.white);

        Juice.Instance.LerpMaterialProptery(thisMat, 1f, Juice.MaterialPropertyType.Color, "_Color", originalColor, 0f);
        Juice.Instance.LerpMaterialProptery(thisMat, 1f, Juice.MaterialPropertyType.Float, "_WaveSizeX", default(Color), originalWaveSpeed);

        // The callback runs at once, not after the lerp.
        if (aCallback != null)
        {
            aCallback();
        }
    }

    [ContextMenu("Disable Magic")]
    public void DisableMagic(System.Action aCallback = null)
    {
        Juice.Instance.LerpMaterialProptery(thisMat, 2f, Juice.MaterialPropertyType.Color, "_Color", Color.white, 0f);
        // Renderers and the layer are restored only when the 2 s wave lerp ends, and the callback
        // runs after that.
        Juice.Instance.LerpMaterialProptery(thisMat, 2f, Juice.MaterialPropertyType.Float, "_WaveSizeX", default(Color), 0f, true, null, () =>
        {
            playerCamera.enabled = false;
            rend.enabled = false;

            Camera.main.cullingMask = Camera.main.cullingMask | 1 << LayerMask.NameToLayer("Player");

            if (aCallback != null)
            {
                aCallback();
            }
        });
    }

    public void ToggleMagic(bool aValue, System.Action aCallback = null)
    {
        if (aValue)
        {
            EnableMagic(aCallback);
        }
        else
        {
            DisableMagic(aCallback);
        }
    }
}
