using UnityEngine;

/// <summary>
/// The UI sounds (0 = click / message box), played on this object's AudioSource when the sound
/// check is on, at the sound volume.
/// </summary>
public class MUI_Sound : MonoBehaviour
{
	public AudioClip[] clips;
	
	static MUI_Sound inst;
	
	void Awake()
	{
		inst = this;
	}
	
	public static void Play(int i)
	{
		if (!inst || inst.clips == null || i < 0 || i >= inst.clips.Length) return;
		if (!MUI_data.Get(eCheck.sound)) return;
		AudioSource a = inst.audio;
		if (!a) return;
		a.clip = inst.clips[i];
		a.volume = MUI_data.GetFloat(eSlider.soundVolume);
		a.Play();
	}
}
