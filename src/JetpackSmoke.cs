/*
 * Recyclable smoke puff that picks a random sprite once in Awake and, on each restart, clears its
 * motion and restores its original color so a faded puff is visible again.
 */
using UnityEngine;

public class JetpackSmoke : BaseRecyclable
{
    [SerializeField] Sprite[] smokeSprites;

    SpriteRenderer spriteObj;
    Color ogColor;

    void Awake() {
        spriteObj = GetComponent<SpriteRenderer>();
        spriteObj.sprite = smokeSprites[Random.Range(0, smokeSprites.Length)];
        ogColor = spriteObj.color;
    }

    protected override void OnRestart() {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(0, 0);
        rb.angularVelocity = 0;
        spriteObj.color = ogColor;
    }
}
