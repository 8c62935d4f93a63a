/*
 * Switches the sea's rendering with the quality slider. The surface is shown above 0.2, the
 * specular object and high material above 0.5, and the high-detail mesh above 0.8. Update polls
 * the slider each frame and reapplies the settings only when the value differs from the cached
 * static, which WaterWaves reads.
 */
using UnityEngine;
using System;

[Serializable]
public class Quality : MonoBehaviour {

	[NonSerialized]
	public static float quality = -1;
	public GameObject sea;
	public GameObject seaSpecular;
	[NonSerialized]
	public static Color colorWater;
	[NonSerialized]
	public static Color colorWaterNoSurface;
	public Mesh seaMeshLo;
	public Mesh seaMeshHi;
	public Material seaMatLo;
	public Material seaMatHi;

	public void Start() {
		sea.SetActive(true);
		sea.renderer.material = seaMatLo;
		UpdateQuality();
	}

	public void UpdateQuality () {
		
		quality = MUI_data.GetFloat(eSlider.quality);
		
		if (quality > 0.2f) {
			sea.renderer.enabled = true;
			Shader.SetGlobalColor( "_ColorWater", colorWater );
		} else {
			sea.renderer.enabled = false;
			Shader.SetGlobalColor( "_ColorWater", colorWaterNoSurface );
		}
		
		if (WaterWaves()) {
			// The mesh is reassigned only when it differs from the one wanted.
			if ((sea.GetComponent("MeshFilter") as MeshFilter).mesh != seaMeshHi) (sea.GetComponent("MeshFilter") as MeshFilter).mesh = seaMeshHi;
		} else {
			if ((sea.GetComponent("MeshFilter") as MeshFilter).mesh != seaMeshLo) (sea.GetComponent("MeshFilter") as MeshFilter).mesh = seaMeshLo;
		}
		
		if (quality > 0.5f) {
			seaSpecular.SetActive(true);
			sea.renderer.material = seaMatHi;
		} else  {
			seaSpecular.SetActive(false);
			sea.renderer.material = seaMatLo;
		}
	}
	
	/// <summary>
	/// A slider value of exactly 0.8 counts as no waves.
	/// </summary>
	public static bool WaterWaves() {
		return quality > 0.8f;
	}
	
	public void Update() {
		if (quality != MUI_data.GetFloat(eSlider.quality)) UpdateQuality();
	}
}
