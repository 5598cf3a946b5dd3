/*
 * Level-end chest that opens on click, later sends the game to the bay, and removes itself once
 * the state is Bay.
 */
using UnityEngine;

public class EndLevelChest : MonoBehaviour {
	
	Animator anim;

	bool isOpened;

	void Awake () 
	{
		anim = GetComponent<Animator>();
	}
	
	void Update () 
	{
		if(GameManager.Instance.State == State.Bay)
		{
			Destroy(gameObject);
		}
	}

	void OnMouseDown()
	{
		Open();
	}

	void Open()
	{
		// The guard makes repeat clicks do nothing, so only one bay return is scheduled.
		if(!isOpened){
			isOpened = true;
			anim.SetTrigger("Open");
			Juice.Instance.Delay(5, () => GameManager.Instance.SendToBay(false) );
		}
	}

	private void playOneShot(AudioClip aClip)
	{
		GetComponent<PVAudioSource>().SetVolume();
		GetComponent<PVAudioSource>().AudioSource.PlayOneShot(aClip);
	}
}
