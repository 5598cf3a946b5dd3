using UnityEngine;


//What Music can be played 
public class Music : MonoBehaviour {

	[SerializeField]
	AudioClip mainMenuMusic; //Main Menu music background track (See enumerator)
	[SerializeField]
	AudioClip creditsMusic; //Credits music background track
	[SerializeField]
	AudioClip bayMenuMusic; //Bay music background track
	[SerializeField]
	AudioClip[] inGameMusic; //Randomized in game music audio clips
	[SerializeField]
	AudioClip mTutorialMusic; //Tutorial music track
	[SerializeField]
	AudioClip mBossMusic; //Boss music track

	[SerializeField]
	AudioClip mRustyMusic;

	AudioSource mSource; //The source that makes the sounds

	public static Music Instance; //Make this class a singleton becuase music only plays once!

	[SerializeField, Range(0f,1f)]
	float mVolumeMix = 1f;
	float mVolume = 1;


	void Awake () {
		Instance = this;

		mSource = GetComponent<AudioSource>();
		// A missing volume key reads as 0, so music is silent until a volume is saved.
		mVolume = mSource.volume = PlayerPrefs.GetFloat("music_volume") * mVolumeMix;
		mSource.volume = mVolume;
	}
	
	public void SwitchMusic (MusicAreas aArea) {
		mSource.Stop();
		mSource.loop = true;
		switch(aArea) { //Switch by what ever area (Enumerator above)
		case MusicAreas.MainMenu: //Switch to main menu
			mSource.clip = mainMenuMusic;
			break;
		case MusicAreas.Credits:
			mSource.clip = creditsMusic;
			mSource.loop = false;
			break;
		case MusicAreas.Bay: //Switch to bay
			mSource.clip = bayMenuMusic;
			break;
		case MusicAreas.InGame: 
			// Needs at least one in-game clip, or Range(0,0) returns 0 and the index fails.
			mSource.clip = inGameMusic[UnityEngine.Random.Range(0, inGameMusic.Length)];
			break;
		case MusicAreas.Tutorial: //Switch to tutorial
			mSource.clip = mTutorialMusic;
			break;
		case MusicAreas.Boss:
			mSource.clip = mBossMusic;
			break;
		case MusicAreas.Rusty:
			mSource.clip = mRustyMusic;
			break;
		default:
			break;
		}

		mVolume = mSource.volume = PlayerPrefs.GetFloat("music_volume") * mVolumeMix;

		if (aArea == MusicAreas.InGame) {
			// In-game music fades in from silence over one second, to the mixed volume.
			mSource.volume = 0;
			Juice.Instance.FadeVolume(mSource, 1f, mVolume);
		}

		mSource.Play();
	}

	public void StopMusic () {
		mSource.Stop();
	}

	public void Pause (bool aPause) {
		if(aPause)
			mSource.Pause ();
		else
			mSource.UnPause();
	}

	public void SetVolume (float aVol = -1) {
		// Passing -1 reloads the saved volume instead of setting it.
		mVolume = mSource.volume = (aVol == -1 ? PlayerPrefs.GetFloat("music_volume") : aVol) * mVolumeMix;
	}

	public void Fade (float aTime, float aVolume, System.Action aCallback = null) {
		Juice.Instance.FadeVolume(mSource, aTime, aVolume, Juice.Instance.Linear, aCallback);
	}
}
