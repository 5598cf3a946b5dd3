/*
 * A recyclable blob that hinges itself to the player's BlobMount and calls ForceTakeDamage with 2
 * every second. The player's vertical movement wears its health down, after which it fades out and
 * is destroyed; it is also destroyed at once in the Bay state.
 */
using UnityEngine;
using System.Collections;

public class MiniBlobMonster : BaseRecyclable
{
    private Transform blob;
    private HingeJoint2D connectingHinge;

    [SerializeField]
    private bool active = true;
    private float health = 100;

    protected override void OnRestart()
    {
        foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
        {
            Juice.Instance.FadeInSprite(rend, 0);
        }

        if(blob == null)
            blob = transform.FindChild("Blob");

        if(connectingHinge == null)
            connectingHinge = transform.FindChild("Link 1").GetComponent<HingeJoint2D>();

        connectingHinge.connectedBody = Player.Instance.transform.FindChild("BlobMount").GetComponent<Rigidbody2D>();
        connectingHinge.enabled = true;

        health = 100;
        active = true;

        StartCoroutine(CoSteal());
    }
    protected override void OnRecycleSelf()
    {
        // Stopping the coroutines ends the steal loop, so a recycled instance does not keep
        // hitting the player.
        StopAllCoroutines();
        base.OnRecycleSelf();
    }

    // Use this for initialization
    private void Start()
    {

        // OnRestart sets blob, so null here means that setup has not run yet.
        if (blob == null)
        {
            Restart();
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Health drops by twice the absolute vertical velocity each frame: at velocity 5 it loses
        // 10 per frame and, since it must go below 0, detaches on the 11th frame.
        health -= Mathf.Abs(Player.Instance.PlayerMovement.VerticalVelocity * 2);
        if (health < 0 && active)
        {
            connectingHinge.enabled = false;
            Leave();
        }

		if (GameManager.Instance.State == State.Bay)
		{
			ObjectManager.Destroy(gameObject, 0);
		}

    }

    public void Leave()
    {
        foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
        {
            Juice.Instance.FadeOutSprite(rend, 0.5f);
        }
        // Clearing active stops the steal damage and keeps Update from calling Leave again.
        active = false;

        ObjectManager.Destroy(gameObject, 1);
    }

    private IEnumerator CoSteal()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            if (active)
            {
                Player.Instance.PlayerCombat.ForceTakeDamage(DamageAmount.None, 2);
            }
        }

    }
}
