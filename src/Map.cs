/*
 * Builds the world map screen each time it is enabled and tears it down when disabled. OnEnable
 * writes the in-game date, parks the ship icon on the current location and scrolls to it, then
 * clones template label, background, particle and cargo-icon objects onto every visible location;
 * OnDisable destroys those clones. The static helpers all search the static locations array, which
 * InitLocations fills from objects tagged "Location", to find locations by area and to pick
 * distances, mission spots and towns. OnEnable sets instance before InitLocations runs, because
 * InitLocations and GetDistanceInMiles read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Map : MonoBehaviour
{
	/// <summary>
	/// Attaches the ship icon to the location, then waits one frame before scrolling. The scroll
	/// target is the location's position relative to the map's own position.
	/// </summary>
	public virtual IEnumerator ScrollInit(Location l)
	{
		Vector3 pos = l.Pos();
		myShipIcon.parent = l.transform;
		myShipIcon.localPosition = new Vector3(0, 0, -0.2f);
		myShipIcon.gameObject.SetActive(true);
		yield return null;
		scroll.ScrollTo(pos.x - transform.position.x, pos.y - transform.position.y);
		yield break;
	}
	public Map()
	{
		mileMul = 50.6f;
		monthText = new string[]{ "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII" };
	}
	
	public virtual void OnEnable()
	{
		instance = this;
		Ship.SetImmune(true);
		InitLocations();
		// Uses 30-day months and 360-day years. For example, an offset day of 400 gives a year one
		// past the base, month index (400/30)%12 = 1 ("II"), and day 400%30+1 = 11.
		int day = Player.day + 78;
		int year = 1768 + day / 360;
		int month = (day / 30) % 12;
		day = day % 30 + 1;
		text.text = day + " " + monthText[month] + " " + year + "\n" + Player.hour + ":00";
		Location loc = GetLocation(Player.area);
		if (loc) {
			StartCoroutine(ScrollInit(loc));
		}
		// Only map parts with an index up to Player.maxMap are shown.
		for (int i = 0; i < mapPart.Length; i++) {
			mapPart[i].SetActive((i <= Player.maxMap));
		}
		// texts and particles are indexed in parallel with locations, so OnDisable can find every
		// clone. Slots for skipped locations stay null.
		texts = new GameObject[locations.Length];
		particles = new GameObject[locations.Length];
		// Templates are switched on so the clones come out active. They are switched off again
		// once the loop ends.
		textLocation.SetActive(true);
		textLocationBkg.SetActive(true);
		cargoIcon.SetActive(true);
		foreach (GameObject pp in particlePrefab) {
			pp.SetActive(true);
		}
		// Label offsets, padding and icon placement are all multiplied by this value, so the
		// labels track the scroll zoom.
		float textScale = scroll.transform.localScale.x * 0.6f;
		for (int i = 0; i < locations.Length; i++) {
			loc = locations[i];
			var localPos = loc.transform.localPosition;
			localPos.z = -0.2f;
			loc.transform.localPosition = localPos;
			if (!locations[i].renderer.enabled) {
				continue;
			}
			// A mission location outside the player's area gets only a marker particle, with no
			// label.
			if (loc.area != Player.area && loc.type == eLoc.mission) {
				if (loc.renderer.enabled) {
					particles[i] = (GameObject)Instantiate(particlePrefab[0], loc.transform.position + new Vector3(0, 0, 0.5f), Quaternion.identity);
					particles[i].transform.parent = loc.transform;
				}
				continue;
			}
			//text
			string label = loc.GetName();
			// The base under siege and the area just past Player.maxBaseArea get the second
			// particle prefab. Only the siege case adds the siege line to the label.
			if (loc.area == Player.special.GetBaseUnderSiege() || loc.area == Player.maxBaseArea + 1) {
				if (loc.area == Player.special.GetBaseUnderSiege())
					label += "\n" + Trl.Get("tSiege");
				particles[i] = (GameObject)Instantiate(particlePrefab[1], loc.transform.position + new Vector3(0, 0, 0.5f), Quaternion.identity);
				particles[i].transform.parent = loc.transform;
			}
			texts[i] = (GameObject)Instantiate(textLocation, loc.transform.position - new Vector3(0, 0.26f, 0.5f) * textScale, Quaternion.identity);
			texts[i].transform.localScale = new Vector3(textScale, textScale, textScale);
			texts[i].transform.parent = loc.transform;
			//location info in text
			//passenger
			if (Player.passenger != null && Player.passenger.Has() && Player.passenger.area == loc.area)
				label += Player.passenger.GetLocationText();
			//ship info
			int ships = Player.GetNumberOfShipsInArea(loc.area);
			if (ships > 0)
				label += "\n" + Trl.Get("tShips") + ": " + ships;
			((TextMesh)texts[i].GetComponent(typeof(TextMesh))).text = label;
			//bkg
			Vector3 size = texts[i].renderer.bounds.size + new Vector3(0.2f, 0.1f, 0.1f) * textScale;
			GameObject bkg = (GameObject)Instantiate(textLocationBkg, texts[i].transform.position + new Vector3(0, -size.y / 2 + 0.05f * textScale, 0.5f), Quaternion.identity);
			// Colours are checked in order and the first match wins. Red is used for the next base
			// area, a sieged base, or an area the player cannot sail to. White is used for the
			// current area or a base. Green, plus a particle, marks the passenger's destination.
			// White is used for missions. All other locations stay light blue.
			Color textColor = new Color(0.5f, 0.8f, 1);
			if (loc.area == Player.maxBaseArea + 1) {
				textColor = new Color(1, 0.35f, 0.35f, 1);
			} else if (loc.area == Player.special.GetBaseUnderSiege()) {
				textColor = new Color(1, 0.35f, 0.35f, 1);
			} else if (loc.area == Player.area || loc.type == eLoc.@base) {
				textColor = Color.white;
			} else if (!Player.CanSailTo(loc.area, loc.party)) {
				textColor = new Color(1, 0.35f, 0.35f, 1);
			} else if (Player.passenger != null && Player.passenger.Has() && Player.passenger.area == loc.area) {
				textColor = new Color(0.5f, 1, 0.5f, 1);
				particles[i] = (GameObject)Instantiate(particlePrefab[2], loc.transform.position + new Vector3(0, 0, 0.5f), Quaternion.identity);
				particles[i].transform.parent = loc.transform;
			} else if (loc.type == eLoc.mission) {
				textColor = Color.white;
			}
			((TextMesh)texts[i].GetComponent(typeof(TextMesh))).color = textColor;
			bkg.transform.localScale = size;
			// Parenting the background and cargo icon under the label lets OnDisable remove them
			// just by destroying the label.
			bkg.transform.parent = texts[i].transform;
			//cargo
			if (loc.type != eLoc.town)
				continue;
			// Only towns show a cargo icon. An expensive cargo gets a red tint and sits left of
			// the location. Otherwise a cheap cargo gets a green tint and sits on the right.
			// eCargo.num means the town has none.
			float cargoOffset = 0;
			Material cargoBonus = null;
			Color cargoColor = new Color(1, 0.7f, 0.7f, 1);
			if (loc.GetExpensiveCargo() != eCargo.num) {
				cargoOffset = -0.44f * textScale;
				cargoBonus = Cargo.GetIcon(loc.GetExpensiveCargo());
			} else if (loc.GetCheapCargo() != eCargo.num) {
				cargoOffset = 0.44f * textScale;
				cargoBonus = Cargo.GetIcon(loc.GetCheapCargo());
				cargoColor = new Color(0.7f, 1, 0.7f, 1);
			}
			if (cargoBonus != null) {
				GameObject cargo = (GameObject)Instantiate(cargoIcon, loc.transform.position + new Vector3(cargoOffset, 0.41f * textScale, 0), Quaternion.identity);
				cargo.transform.localScale = cargo.transform.localScale * textScale;
				cargo.renderer.material = cargoBonus;
				cargo.renderer.material.SetColor("_Color", cargoColor);
				cargo.transform.transform.parent = texts[i].transform;
			}
		}
		textLocation.SetActive(false);
		textLocationBkg.SetActive(false);
		cargoIcon.SetActive(false);
		foreach (GameObject pp in particlePrefab) {
			pp.SetActive(false);
		}
	}
	
	public virtual void OnDisable()
	{
		// Clones are destroyed only if they still exist. Labels take their background and
		// cargo-icon children with them.
		foreach (GameObject particle in particles) {
			if (particle)
				Destroy(particle);
		}
		particles = null;
		foreach (GameObject t in texts) {
			if (t)
				Destroy(t);
		}
		texts = null;
		// Undoes the SetImmune(true) call made in OnEnable.
		Ship.SetImmune(false);
	}
	
	public virtual void SetSail()
	{
		Player.attackTown = false;
		Player.StartTrip();
	}
	
	public virtual void AttackTown()
	{
		Player.attackTown = true;
		Player.StartTrip();
	}
	
	public virtual void StartMulti()
	{
		Player.attackTown = false;
		Player.StartMulti();
	}
	
	/// <summary>
	/// Runs its body only while initialized is false. It activates the map and every map part
	/// before searching for tagged objects, because that search only returns active objects.
	/// </summary>
	public static void InitLocations()
	{
		if (instance.initialized) {
			return;
		}
		instance.gameObject.SetActive(true);
		for (int i = 0; i < instance.mapPart.Length; i++) {
			instance.mapPart[i].SetActive(true);
		}
		GameObject[] found = GameObject.FindGameObjectsWithTag("Location");
		locations = new Location[found.Length];
		for (int i = 0; i < locations.Length; i++) {
			locations[i] = (Location)found[i].GetComponent(typeof(Location));
		}
	}
	
	/// <summary>
	/// Returns the first location whose In accepts the area, skipping destroyed entries. It returns
	/// null before InitLocations has run.
	/// </summary>
	public static Location GetLocation(int area)
	{
		if (locations == null)
			return null;
		for (int i = 0; i < locations.Length; i++) {
			if (locations[i] && locations[i].In(area))
				return locations[i];
		}
		return null;
	}
	
	public static string GetLocationName(int area)
	{
		if (locations == null)
			return string.Empty;
		for (int i = 0; i < locations.Length; i++) {
			if (locations[i] && locations[i].In(area))
				return locations[i].GetName();
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Scales the map-space distance by mileMul and divides by the scroll's x scale, then
	/// truncates. Two locations 2 units apart at scale 1 come out as (int)(2*50.6) = 101. If either
	/// area has no location, the result is 0.
	/// </summary>
	public static int GetDistanceInMiles(int a1, int a2)
	{
		Location loc1 = GetLocation(a1);
		Location loc2 = GetLocation(a2);
		if (loc1 && loc2)
			return (int)((loc1.Pos() - loc2.Pos()).magnitude * instance.mileMul / instance.scroll.transform.localScale.x);
		return 0;
	}
	
	/// <summary>
	/// Collects areas of mission locations whose parent is active, that hold no player mission, and
	/// that are strictly closer than dist miles. Returns null when there are none, otherwise an
	/// array trimmed to the match count.
	/// </summary>
	public static int[] GetFreeMissionLocationAround(int area, int dist)
	{
		int[] arr = new int[locations.Length];
		int count = 0;
		for (int i = 0; i < locations.Length; i++) {
			if (locations[i].type != eLoc.mission || !locations[i].transform.parent.gameObject.activeSelf)
				continue;
			if (Player.HasMissionInArea(locations[i].area))
				continue;
			if (GetDistanceInMiles(area, locations[i].area) >= dist)
				continue;
			arr[count] = locations[i].area;
			count++;
		}
		if (count < 1)
			return null;
		int[] res = new int[count];
		for (int i = 0; i < count; i++) {
			res[i] = arr[i];
		}
		return res;
	}
	
	/// <summary>
	/// Picks from active towns other than the given area, leaving out premium towns unless those
	/// are unlocked. The choice is Player.day % count, so it stays the same for a given day. If
	/// nothing qualifies, it logs an error and returns 100.
	/// </summary>
	public static int GetRandomTownExept(int area)
	{
		int[] arr = new int[locations.Length];
		int count = 0;
		for (int i = 0; i < locations.Length; i++) {
			if (locations[i].type != eLoc.town || !locations[i].transform.parent.gameObject.activeSelf)
				continue;
			if (locations[i].area != area) {
				if (locations[i].premium && !Player.special.HasPremiumTowns())
					continue;
				arr[count] = locations[i].area;
				count++;
			}
		}
		if (count < 1) {
			Debug.LogError("Town not found!!!!");
			return 100;
		}
		return arr[Player.day % count];
	}
	
	public static int[] GetFreeMissionLocationBetween(int area1, int area2)
	{
		int[] arr = new int[locations.Length];
		int count = 0;
		var loc1 = GetLocation(area1);
		if (!loc1)
			return null;
		var loc2 = GetLocation(area2);
		if (!loc2)
			return null;
		// Candidates must lie strictly inside the circle whose diameter joins the two locations.
		// It returns null if either location is missing or no mission spot qualifies.
		var center = (loc1.Pos() + loc2.Pos()) / 2;
		var dist = (loc1.Pos() - loc2.Pos()).magnitude / 2;
		for (int i = 0; i < locations.Length; i++) {
			if (locations[i].type != eLoc.mission || !locations[i].transform.parent.gameObject.activeSelf)
				continue;
			if (Player.HasMissionInArea(locations[i].area))
				continue;
			if ((center - locations[i].Pos()).magnitude >= dist)
				continue;
			arr[count] = locations[i].area;
			count++;
		}
		if (count < 1)
			return null;
		int[] res = new int[count];
		for (int i = 0; i < count; i++) {
			res[i] = arr[i];
		}
		return res;
	}
	
	public virtual void UpdateDescription()
	{
		activeLocation.Click();
	}

	/// <summary>
	/// Converts map-space distance to miles in GetDistanceInMiles.
	/// </summary>
	public float mileMul;
	public TextMesh text;
	public GameObject textLocation;
	public GameObject textLocationBkg;
	public GameObject cargoIcon;
	public Transform myShipIcon;
	public Transform muiCamera;
	public MUI_Scroll scroll;
	public GameObject[] particlePrefab;
	public GameObject[] mapPart;
	[NonSerialized]
	public static Map instance;
	public string[] monthText;
	private GameObject[] texts;
	private GameObject[] particles;
	[NonSerialized]
	public static Location[] locations;
	public bool initialized;
	[NonSerialized]
	public static Location activeLocation;
}
