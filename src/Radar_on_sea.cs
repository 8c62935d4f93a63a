/*
 * Keeps world-space markers around the controlled ship that point toward every other ship and
 * toward a fort, each placed 20 units out toward its target. The object follows the controlled
 * ship each frame. One second after start, and every 5.3 seconds after that, the icons are rebuilt
 * from ShipsManager, or this object is destroyed once the player is in a base or town. The fort
 * icon is created from the object named Fort and removed when the fort is no longer alive.
 */
using UnityEngine;

public class Radar_on_sea : MonoBehaviour {

	/// <summary>
	/// Index 4 is the fort icon; ship indices come from the ship's radarColor or its party's radar
	/// colour.
	/// </summary>
	public GameObject[] prefab;
	
	public Ship[] ships;
	
	public Transform[] icons;
	
	public Transform iconFort;
	public Fort fort;
	
	public float time;

	public void Start () {
	
		for(var a=0; a<prefab.Length; a++) prefab[a].SetActive(false);
		
		time = Time.time + 1;
	}
	
	public void StartShips () {
		
		// ships
		
		// remove previous ships
		if (icons != null) for(var a=0; a<icons.Length; a++) if (icons[a]) Destroy(icons[a].gameObject);
		icons = null;
		
		// find new
		ships = ShipsManager.GetShips();
		
		if (ships != null && ships.Length > 0) {
			icons = new Transform[ships.Length];
			
			for(var a=0; a<icons.Length; a++) {
				if (!ships[a]) continue;
				
				int pref;
				// A non-negative radarColor overrides the party colour and is used directly as the
				// prefab index.
				if (ships[a].radarColor >= 0) pref = ships[a].radarColor;
				else pref = (int)Party.GetRadarColor(ships[a].party);
				
				// Icons are not parented, so they live in world space and are positioned directly.
				GameObject go = (GameObject)GameObject.Instantiate(prefab[pref], transform.position, Quaternion.identity);
				go.SetActive(true);
					
				icons[a] = go.transform;
			}
		}
		
		// fort
		if (!iconFort) {
			var goF = GameObject.Find("Fort");
			if (goF) fort = goF.GetComponent<Fort>();
			
			// create icon
			if (fort) {
				var prefF = 4;
				
				GameObject goF2 = (GameObject)GameObject.Instantiate(prefab[prefF], transform.position, Quaternion.identity);
				goF2.SetActive(true);
					
				iconFort = goF2.transform;
			}
		}
	}
	
	public void Update() {
		
		// search for new ships
		if (time < Time.time) {
			time = Time.time + 5.3f;
			
			if (Player.IsInBaseOrTown()) Destroy(gameObject);
			else StartShips();
		}
		
		
		
		// update rotations and positions for ships
				
		if (icons != null) {
			
			Ship s = ShipControl.GetShip();
			// This return also skips the fort update below.
			if (!s) return;
			
			var pos = s.transform.position;
						
			transform.localPosition = pos;
			
			for(var a=0; a<icons.Length; a++) {
				Transform i = icons[a];
				if (!i) continue;
				
				// remove if ship destoyed
				if (!ships[a]) {
					if (icons[a]) Destroy(icons[a].gameObject);
				} else if (ships[a] == s) {
					// hide if player ship
					i.gameObject.SetActive(false);
				} else {
				
					i.gameObject.SetActive(true);
					// Place the icon at the ship, aim it at the target, step 20 units forward,
					// then set x to 90 so it lies flat.
					i.position = pos;
					i.LookAt(ships[a].transform.position);
					i.position = i.position + i.forward * 20;
					
					var iconAngles = i.localEulerAngles;
					iconAngles.x = 90;
					i.localEulerAngles = iconAngles;
				}
				
			}
		}
		
		
		
		// update rotations and positions for fort
		
		if (iconFort) {
			Ship s = ShipControl.GetShip();
			if (!s) return;
			
			Vector3 pos = s.transform.position;
			
			transform.localPosition = pos;
			
			// A dead fort loses its icon and the reference is cleared.
			if (!fort.IsAlive()) {
				Destroy(iconFort.gameObject);
				iconFort = null;
			} else {
					
					Transform ii = iconFort;
					
					ii.gameObject.SetActive(true);
					
					ii.position = pos;
					ii.LookAt(fort.transform.position);
					ii.position = ii.position + ii.forward * 20;
					
					var fortAngles = ii.localEulerAngles;
					fortAngles.x = 90;
					ii.localEulerAngles = fortAngles;
				}
		}
	}
}
