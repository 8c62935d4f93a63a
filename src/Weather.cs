/*
 * Holds the global wind direction and angle in static fields, driven by this object's transform.
 * Update turns the transform one degree per second in the direction of change's sign until change
 * reaches zero. Outside base or town, ChangeWind picks a new change every 60 seconds. Update also
 * plays the attached audio only while the observer checkbox is on, with volume scaled by the
 * slider.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Weather : MonoBehaviour
{
	[NonSerialized]
	public static float windAngle;
	[NonSerialized]
	public static UnityEngine.Vector3 windDir = new UnityEngine.Vector3(1, 0, 0);
	[NonSerialized]
	public static UnityEngine.Vector3 sunDir = new UnityEngine.Vector3(1, 0, 0);
	[NonSerialized]
	private static Weather instance;
	private float originalVolume;
	private float change;

	public Weather()
	{
		originalVolume = 1f;
		change = 10f;
	}

	public virtual void Awake()
	{
		instance = this;
		windDir = new UnityEngine.Vector3(1, 0, 0);
		windAngle = 0;
		// This start value gives a two-degree turn after load and overwrites the constructor's 10.
		change = 2f;
		originalVolume = audio.volume;
		windDir = windDir.normalized;
		windDir = transform.forward;
		windAngle = transform.eulerAngles.y;
	}

	public virtual IEnumerator Start()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		if (!Player.IsInBaseOrTown())
			StartCoroutine_Auto(ChangeWind());
	}

	public virtual IEnumerator PrintFrame()
	{
		int frame = 0;
		float time = Time.time;
		for (;;)
		{
			Debug.Log("Frame " + frame + "  time " + (Time.time - time));
			frame++;
			if (frame == 8)
				time = 0;
			yield return null;
		}
	}

	public static void SetWindDirection(UnityEngine.Vector3 newDir)
	{
		// Looking at position minus newDir makes windDir point opposite to newDir.
		instance.transform.LookAt(instance.transform.position - newDir);
		windDir = instance.transform.forward;
		windAngle = instance.transform.eulerAngles.y;
	}

	public virtual IEnumerator ChangeWind()
	{
		if (MultiplayerGame.instance)
		{
			uint holdRand = (uint)MultiplayerGame.instance.Rand();
			for (;;)
			{
				yield return new WaitForSeconds(60f);
				// A seed taken once from MultiplayerGame.instance.Rand() drives a fixed sequence.
				// rand lies in 0..32767 and maps to -15..15 degrees, so 0 gives -15.
				holdRand = (uint)((int)holdRand * 214013L + 2531011L);
				float rand = (int)(holdRand >> 16) & 32767L;
				change = (-0.5f + rand / 32767) * 2 * 15;
			}
		}
		else
		{
			for (;;)
			{
				yield return new WaitForSeconds(60f);
				// The integer overload excludes 15, giving -15..14.
				change = UnityEngine.Random.Range(-15, 15);
			}
		}
	}

	public virtual void Update()
	{
		if (MUI_data.Get(eCheck.observer))
		{
			float sliderVolume = MUI_data.GetFloat(eSlider.observer);
			if (audio.volume != sliderVolume * originalVolume)
				audio.volume = sliderVolume * originalVolume;
			if (!audio.isPlaying)
				audio.Play();
		}
		else if (audio.isPlaying)
			audio.Stop();
		if (change > 0)
		{
			change -= Time.deltaTime;
			if (change <= 0)
				change = 0;
			transform.Rotate(0, Time.deltaTime, 0);
			windDir = transform.forward;
			windAngle = transform.eulerAngles.y;
		}
		else if (change < 0)
		{
			change += Time.deltaTime;
			if (change >= 0)
				change = 0;
			transform.Rotate(0, -Time.deltaTime, 0);
			windDir = transform.forward;
			windAngle = transform.eulerAngles.y;
		}
	}
}
