/*
 * Plays the object's audio once on Awake when sound is on, with a random pitch between min and
 * max. With more than one clip in screams, it also picks a random clip. The static lastTime is
 * shared by every instance, so any instance waking within delay seconds of the last play stays
 * silent. Volume is scaled by the sound volume slider.
 */
using UnityEngine;

public class RandomPitch : MonoBehaviour {

	public float min = 0.9f;
	public float max = 1.1f;
	
	public float delay = 0.05f;
	
	public static float lastTime = -100;
	
	public AudioClip[] screams;

	public bool debug;

	public void Awake() {
		if (debug) Debug.Log("Awake");
		if (MUI_data.Get(eCheck.sound)) {
			if (debug) Debug.Log("try play");
			if (Time.time >= lastTime + delay) {
				lastTime = Time.time;
				if (screams.Length > 1) {
					// Integer Random.Range excludes the upper bound, so every index is valid.
					audio.clip = screams[Random.Range(0,screams.Length)];
					audio.pitch = Random.Range(min, max);
				} else audio.pitch = Random.Range(min, max);
				audio.volume = audio.volume * MUI_data.GetFloat(eSlider.soundVolume);
				if (debug) Debug.Log("Play "+audio.volume);
				audio.Play();
			}
		}
	}
}
