// Stand-in for the Unity engine (UnityEngine): audio sources and clips; they keep their values and play nothing.
namespace UnityEngine {

	public class AudioClip : Object {
		public float length;
		public AudioClip() { name = ""; }
	}

	// "playing" lasts the clip's length in game time (forever for a looping source or a clip of length 0); before any Play/Stop a source with playOnAwake and a clip counts as playing
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true;
		bool m_Touched, m_Playing; float m_Start, m_Time;
		public bool isPlaying {
			get {
				if (!m_Touched) return playOnAwake && clip != null;
				if (!m_Playing) return false;
				if (!loop && clip != null && clip.length > 0 && Time.time - m_Start >= clip.length / System.Math.Max(System.Math.Abs(pitch), 0.01f)) m_Playing = false;
				return m_Playing;
			}
		}
		public void Play() { m_Touched = m_Playing = true; m_Start = Time.time; }
		public void Stop() { m_Touched = true; m_Playing = false; m_Time = 0; }
	}

}
