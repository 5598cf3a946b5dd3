/*
 * Spawns floating damage numbers over a unit and holds the health bar prefab for other code. The
 * first instance to wake becomes the static Instance. Each number is placed with a small random
 * sideways offset and then kept under this spawner.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageSpawner : MonoBehaviour 
{
    [SerializeField]
    private GameObject text;
    [SerializeField]
    private GameObject healthBarPrefab;
    
    public static DamageSpawner Instance;

    void Awake()
    {
        // Any later spawner leaves Instance as it is.
        if (Instance == null)
        {
            Instance = this;
        }
    }


    public void Activate(Transform aSpawnUnit, int aNum = 0, bool aShields = false)
    {
        GameObject instance = ObjectManager.Instantiate(text, Vector3.zero, Quaternion.identity);
        instance.GetComponentInChildren<Text>().text = "-" + aNum;

        // Shield damage shows as "12 (S)" instead of "-12", at half the font size and in cyan. If
        // a FadeNumber is present, it drifts downward instead of up.
        if (aShields)
        {
            instance.GetComponentInChildren<Text>().text = aNum + " (S)";
            instance.GetComponentInChildren<Text>().fontSize = instance.GetComponentInChildren<Text>().fontSize / 2;
            instance.GetComponentInChildren<Text>().color = Color.cyan;

            if (instance.GetComponentInChildren<FadeNumber>() != null)
            {
                instance.GetComponentInChildren<FadeNumber>().Reversed = true;
            }
        }

        // The text is parented to the unit first, so a zero anchored position puts it on the unit.
        instance.transform.SetParent(aSpawnUnit);

        instance.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        float randomOffSet = Random.Range(-100f, 100f) / 100f;
        // The offset of -1 to 1 is divided by the unit's x scale so it stays the same width in
        // world space; a unit scale of 2 and a roll of 0.5 give 0.25.
        randomOffSet = randomOffSet / aSpawnUnit.localScale.x;

        instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(randomOffSet, 0f);

        // SetParent keeps the world position, so the text stays where it was placed but no longer
        // follows the unit.
        instance.transform.SetParent(transform);
        instance.name = "TextSpawn";
    }

    public GameObject HealthBarPrefab
    {
        get { return healthBarPrefab; }
    }
}
