/*
 * Builds the lighting and sky of a sea scene before a mission starts. Awake sends the player to
 * the shipyard scene if ShipData is not ready; otherwise it starts a fade with a hint. Start picks
 * an Ambient preset by hour unless ambientType is already set, then pushes its colours into render
 * settings, materials and global shader values. It then places the sun halo and light, generates
 * clouds and asks the cubemap object to render. Two frames later it destroys the sky dome and
 * starts the mission.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One lighting preset. When ambientType comes from the hour, Start can pick any index from 0 to 4,
/// so ambient needs five entries.
/// </summary>
[System.Serializable]
public class Ambient {
	public Color colorLight;
	public Color colorAmbient;
	public Color colorSky;
	public Color colorSkySun;
	public Color colorHorizon;
	public Color colorHorizonSun;
	public Color colorClouds;
	public Color colorWater;
	public Color colorWaterNoSurf;

	public int fogStart = 300;
	public int fogEnd = 900;

	/// <summary>
	/// sunAngleHBase is used for areas below 100, sunAngleHTown for 100 to 199, and sunAngleH for
	/// the rest.
	/// </summary>
	public float sunAngleH = 180;
	public float sunAngleHBase = 180;
	public float sunAngleHTown = 180;

	public float sunAngleV = 40;
	public int specularPower = 128;
	public float specularWave = 1;

}

public class SceneBuilder : MonoBehaviour {

	public Font loadingFont;
	public GameObject cubemap;
	public GameObject skyDome;
	public GameObject sunHalo;
	public Transform sunLight;
	/// <summary>
	/// -1 means Start picks the preset from the hour; any non-negative value is used directly as
	/// the index.
	/// </summary>
	public int ambientType = -1;

	public Ambient[] ambient;

	public Vector2 cloudsGroups = new Vector2(10, 20);
	public Vector2 cloudsNum = new Vector2(10, 20);
	public Vector3 cloudsGroupPos = new Vector3(50, 10, 50);
	public Vector3 cloudsGroupSize = new Vector3(33, 5, 22);

	public Vector2 cloudsSize = new Vector2(5, 22);
	public GameObject cloudsPrefab;
	public GameObject cirrusPrefab;

	public GameObject Map_UI;

	public Renderer specular;

	private GameObject scene;

	[System.NonSerialized]
	public static float sunAngle;

	public void Awake() {
		if (!ShipData.IsReady())
		{
			Application.LoadLevel("shipyard");
			return;
		}

		Fade.In(3);
		// The text uses the previous hint; the next hint is then computed as (area + day + hour)
		// mod 31, giving 0 to 30.
		Fade.SetText(Trl.Get("tHint" + Fade.hint));
		Fade.SetFont(loadingFont);
		Fade.hint = (Player.area + Player.day + Player.hour) % 31;
	}

	public IEnumerator Start() {
		if (!ShipData.IsReady())
			yield break;

		Player.Init();

		// Switching on and off lets Map_UI's components receive their activation calls once, and
		// leaves the object hidden.
		Map_UI.SetActive(true);
		Map_UI.SetActive(false);

		if (ambientType < 0) {
			int hour = Player.hour;
			if (MultiplayerGame.instance)
				hour = MultiplayerGame.instance.GetGameConfig().hour;

			// Hours 23 to 3 give 3, 20 to 22 give 4, 17 to 19 give 1, 4 to 8 give 2, and 9 to 16
			// give 0. Example: hour 18 gives 1.
			if (hour > 22 || hour < 4) ambientType = 3;
			else if (hour > 19) ambientType = 4;
			else if (hour > 16) ambientType = 1;
			else if (hour < 9) ambientType = 2;
			else ambientType = 0;
		}

		var amb = ambient[ambientType];

		RenderSettings.ambientLight = amb.colorAmbient;

		RenderSettings.fog = false;

		specular.material.SetInt("_power", amb.specularPower);
		specular.material.SetFloat("_wave", amb.specularWave);

		// Colors on materials
		var colorW = amb.colorWater;
		colorW.a = 1;
		// Loads Hull_0, Hull_1 and so on until the first missing index, so a gap in the numbering
		// stops the tinting.
		for (int i = 0; ; i++) {
			Material mat = Resources.Load("Materials/Hull_" + i) as Material;
			if (mat == null) break;
			mat.SetColor("_Color", colorW);
		}
		for (int i = 0; ; i++) {
			Material mat = Resources.Load("Materials/Wood_rig_" + i) as Material;
			if (mat == null) break;
			mat.SetColor("_Color", colorW);
		}

		if (Player.area < 100) sunAngle = amb.sunAngleHBase; else if (Player.area < 200) sunAngle = amb.sunAngleHTown; else sunAngle = amb.sunAngleH;
		// The halo is placed 400 units out along the pitch (-sunAngleV) and yaw (sunAngle), then
		// turned to face the cubemap. The light copies that rotation, so it shines from the halo
		// toward the cubemap.
		sunHalo.transform.position = Vector3.zero;
		sunHalo.transform.eulerAngles = new Vector3(-amb.sunAngleV, sunAngle, 0);

		sunHalo.transform.position += sunHalo.transform.forward * 400;
		sunHalo.transform.LookAt(cubemap.transform);

		sunLight.GetComponent<Light>().color = amb.colorLight;
		sunLight.transform.rotation = sunHalo.transform.rotation;
		Weather.sunDir = sunLight.transform.forward;

		Quality.colorWater = amb.colorWater;
		Quality.colorWaterNoSurface = amb.colorWaterNoSurf;

		Shader.SetGlobalColor("_ColorSun", amb.colorLight);
		Shader.SetGlobalColor("_ColorSky", amb.colorSky);
		Shader.SetGlobalColor("_ColorSkySun", amb.colorSkySun);
		Shader.SetGlobalColor("_ColorWater", amb.colorWater);
		Shader.SetGlobalColor("_ColorFog", amb.colorHorizon);
		Shader.SetGlobalColor("_ColorFogSun", amb.colorHorizonSun);

		Shader.SetGlobalFloat("_FogStart", amb.fogStart);
		// Shaders get the fog length, not the end. The defaults 300 and 900 give 600.
		Shader.SetGlobalFloat("_FogLength", amb.fogEnd - amb.fogStart);
		Shader.SetGlobalFloat("_FogHeight", 100);

		Shader.SetGlobalVector("_SunDir", sunLight.transform.forward);

		// Clouds must exist when the cubemap renders just after; GenerateClouds schedules their
		// root for destruction after 0.01 s.
		GenerateClouds();
		cubemap.SendMessage("SetBkgColor", amb.colorHorizon);
		cubemap.SendMessage("RenderCubemap", 0);

		yield return null;
		yield return null;

		Destroy(skyDome);
		if (MultiplayerGame.instance)
			Player.StartMissionMulti();
		else
			Player.StartMission();
	}

	public void GenerateClouds() {
		GameObject cloudRoot = new GameObject();
		Destroy(cloudRoot, 0.01f);

		// Counts are floats, and the loops run while the index is below them. Example: 12.3 gives
		// 13 groups.
		float groups = Random.Range(cloudsGroups.x, cloudsGroups.y);
		float cloudCount;
		GameObject cloud;
		GameObject group = null;
		for (int k = 0; k < groups; k++) {
			// The y range runs from y to y, so every group sits at the same height offset.
			Vector3 groupPos = new Vector3(Random.Range(-cloudsGroupPos.x, cloudsGroupPos.x), Random.Range(cloudsGroupPos.y, cloudsGroupPos.y), Random.Range(-cloudsGroupPos.z, cloudsGroupPos.z));
			group = new GameObject();
			group.transform.position = cubemap.transform.position + groupPos;
			group.transform.parent = cloudRoot.transform;

			cloudCount = Random.Range(cloudsNum.x, cloudsNum.y);
			for (int i = 0; i < cloudCount; i++) {

				cloud = (GameObject)Instantiate(cloudsPrefab, group.transform.position + new Vector3(Random.Range(-cloudsGroupSize.x, cloudsGroupSize.x), Random.Range(-cloudsGroupSize.y, cloudsGroupSize.y), Random.Range(-cloudsGroupSize.z, cloudsGroupSize.z)), Quaternion.identity);
				cloud.transform.LookAt(cubemap.transform);

				cloud.transform.Rotate(0, 0, Random.Range(0, 360));
				// Picks a texture offset on a 0.25 grid: x is 0, 0.25, 0.5 or 0.75; y is 0.25, 0.5
				// or 0.75.
				cloud.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.25f * Random.Range(0, 4), 0.25f * Random.Range(1, 4)));

				// Height within the group box, from 0 to 1, is mapped by sqrt/10 to a brightness
				// of 0.9 to 1.0.
				float brightness = (cloud.transform.position.y + cloudsGroupSize.y - group.transform.position.y) / (cloudsGroupSize.y * 2);
				brightness = 0.9f + Mathf.Sqrt(brightness) / 10;
				// Only clouds within 60° of the sun direction get any alpha, and it is squared.
				// Example: dot 0.75 gives 0.5, then 0.25.
				float lighting = Mathf.Max(0, (Vector3.Dot(sunLight.forward, cloud.transform.forward) - 0.5f) * 2);
				lighting *= lighting;

				cloud.renderer.material.color = ambient[ambientType].colorClouds * brightness;
				Color cloudColor = cloud.renderer.material.color;
				cloudColor.a = lighting;
				cloud.renderer.material.color = cloudColor;

				float size = Random.Range(cloudsSize.x, cloudsSize.y);
				cloud.transform.localScale = new Vector3(size * Random.Range(0.8f, 1.3f), size * Random.Range(0.8f, 1.3f), 0.5f * size);
				cloud.transform.parent = group.transform;
			}
		}

		int range = 700;
		int randomRot = Random.Range(0, 360);
		int cirrusGroups = Random.Range(2, 7);
		for (int i = 0; i < cirrusGroups; i++) {
			Vector3 groupPos = new Vector3(Random.Range(-range, range), 350, Random.Range(-range, range));
			cloud = (GameObject)Instantiate(cirrusPrefab, groupPos, Quaternion.identity);
			cloud.transform.Rotate(-90, 0, 0);
			cloud.transform.Rotate(0, 0, randomRot + Random.Range(0f, 20f));
			cloud.renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0.25f * Random.Range(1, 4)));

			float size = Random.Range(190, 550);
			cloud.transform.localScale = new Vector3(size * 4, size, size);
			// Cirrus clouds join the last cumulus group, so they are destroyed with the cloud
			// root.
			cloud.transform.parent = group.transform;
		}

		Destroy(cloudsPrefab);
		Destroy(cirrusPrefab);
	}
}
