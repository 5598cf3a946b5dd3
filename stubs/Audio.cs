// Stand-in for Unity's audio: AudioSource, AudioClip and AudioListener hold their values; no sound is played.
namespace UnityEngine {
	public enum FFTWindow { Rectangular }

	public class AudioClip : Object {
		public AudioClip() { }
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop, m_PlayOnAwake = true;
		bool playing, paused;
		public AudioClip clip { get => m_Clip; set => m_Clip = value; }
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		public bool loop { get => m_Loop; set => m_Loop = value; }
		public bool isPlaying => playing && !paused;
		internal override void EngineAfterClone(Component original) { playing = paused = false; }
		internal override void EngineOnEnable() { if (m_PlayOnAwake && m_Clip != null && !playing) Play(); }
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour {
		public static bool pause { get; set; }
		/// <summary>
		/// Fills the array with zeros, while Unity writes the current output spectrum into it.
		/// </summary>
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
	}
}
