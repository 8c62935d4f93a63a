// Stand-in for the Unity engine (UnityEngine): audio sources, clips and the listener; they keep their values and play nothing.
namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object {
		public float length; public int samples, channels = 1, frequency = 44100;
		public AudioClip() { name = ""; }
	}

	// "playing" lasts the clip's length in game time (forever for a looping source or a clip of length 0); before any Play/Stop a source with playOnAwake and a clip counts as playing
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1, panLevel = 1, pan, minDistance = 1, maxDistance = 500, dopplerLevel = 1, spread;
		public bool loop, mute, playOnAwake = true, bypassEffects, ignoreListenerVolume, ignoreListenerPause;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		bool m_Touched, m_Playing; float m_Start, m_Time;
		public bool isPlaying {
			get {
				if (!m_Touched) return playOnAwake && clip != null;
				if (!m_Playing) return false;
				if (!loop && clip != null && clip.length > 0 && Time.time - m_Start >= clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f)) m_Playing = false;
				return m_Playing;
			}
		}
		public float time { get { return m_Playing ? Time.time - m_Start : m_Time; } set { m_Time = value; m_Start = Time.time - value; } }
		public void Play() { m_Touched = m_Playing = true; m_Start = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Touched = true; m_Playing = false; m_Time = 0; }
		public void Pause() { m_Touched = true; if (m_Playing) { m_Time = Time.time - m_Start; m_Playing = false; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
		public static bool pause;
	}
}
