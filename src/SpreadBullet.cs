using UnityEngine;

/// <summary>
/// Fires a fan of pellets instead of itself, then removes itself at once.
/// </summary>
public class SpreadBullet : DirectionalBullet {

    [SerializeField]
    GameObject spreadBullet;
    [SerializeField]
    float spreadFactor = 0.4f;
    [SerializeField]
    int numBullets = 4;

    public override void OnFire(Vector2 aPos, Faction aFaction)
    {
        faction = aFaction;
        mActive = true;
        // With numBullets 4, i runs -2 to 1 for four pellets; an odd count drops one because of
        // integer division.
        for (int i = -(numBullets/2); i < (numBullets/2); i++)
        {
            var clone = ObjectManager.Instantiate(spreadBullet, transform.position, Quaternion.identity);
            // Each step moves the aim 0.5 in x and -spreadFactor in y; the half step centres the
            // fan on aPos, at -1.5, -0.5, 0.5 and 1.5 steps for four pellets.
            var temp = new Vector2(aPos.x + (i + 0.5f) * 0.5f, aPos.y + (i + 0.5f) * -spreadFactor);
            clone.GetComponent<Bullet>().OnFire(temp, aFaction);
        }
        ObjectManager.Destroy(gameObject, 0);
    }
}
