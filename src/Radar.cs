/*
 * Draws a compass-style radar for the controlled ship. Each frame it turns the ship arrow, the
 * wind pointer and two dead-angle markers, and rotates the whole radar with the camera's yaw. One
 * second after start, and every 5.3 seconds after that, StartShips destroys the old icons and
 * creates one per ship from ShipsManager. icons and ships are parallel arrays, so icons[a] always
 * tracks ships[a]. Every other ship is placed at radius 0.4 in its direction from the player's
 * ship.
 */
using UnityEngine;

public class Radar : MonoBehaviour {

	/// <summary>
	/// Prefab indices used: 0 player, 1 white flag or smugglers, 2 other, 3 cargo mode. The
	/// templates are deactivated in Start.
	/// </summary>
	public GameObject[] prefab;
	
	public Ship[] ships;
	
	public Transform ship;
	public Transform wind;
	public Transform[] deadAngle;
	
	public Transform[] icons;
	
	public float time;

	public void Start () {
	
		for(var a=0; a<prefab.Length; a++) prefab[a].SetActive(false);
		
		time = Time.time + 1;
	}
	
	public void StartShips () {
		
		// remove previous ships
		if (icons != null) for(var a=0; a<icons.Length; a++) if (icons[a]) Destroy(icons[a].gameObject);
		icons = null;
		
		// find new
		ships = ShipsManager.GetShips();
		
		if (ships != null && ships.Length > 0) {
			
			icons = new Transform[ships.Length];
			
			for(var a=0; a<icons.Length; a++) {
				if (!ships[a]) continue;
				
				var pref=2;
				
				// Party is checked first, so a player-party ship in cargo mode still gets prefab
				// 0.
				if (ships[a].party == eParty.player) pref=0;
				else
				if (ships[a].party == eParty.whiteFlag ||
					   ships[a].party == eParty.smugglers) pref=1;
				else
				if (ships[a].mode == eShipMode.cargo) pref=3;
				
				GameObject go = (GameObject)GameObject.Instantiate(prefab[pref], transform.position, Quaternion.identity);
				go.SetActive(true);
				go.transform.parent = transform;
					
				var goPos = go.transform.localPosition;
				// Icons sit at local z -1 relative to the radar.
				goPos.z = -1;
				go.transform.localPosition = goPos;
					
				icons[a] = go.transform;
			}
		}
	}
	
	public void Update() {
		
		// search for new ships
		if (time < Time.time) {
			time = Time.time + 5.3f;  
			
			StartShips();
		}
		
		// update rotations and positions for ships
				
		if (icons != null) {
			
			Ship s = ShipControl.GetShip();
			// Without a controlled ship nothing is updated, not even the rotations.
			if (!s) return;
			
			var shipAngles = ship.localEulerAngles;
			// Yaw is negated and shifted by 90 for the radar's z axis: heading 0 gives -90.
			shipAngles.z = -s.transform.eulerAngles.y - 90;
			ship.localEulerAngles = shipAngles;
			
			var windAngles = wind.localEulerAngles;
			windAngles.z = -Weather.windAngle - 90;
			wind.localEulerAngles = windAngles;
			
			var dead0 = deadAngle[0].localEulerAngles;
			dead0.z = -s.deadAngle;
			deadAngle[0].localEulerAngles = dead0;
			var dead1 = deadAngle[1].localEulerAngles;
			dead1.z = s.deadAngle;
			deadAngle[1].localEulerAngles = dead1;
			 
			var radarAngles = transform.localEulerAngles;
			radarAngles.z = CameraMovement.t.eulerAngles.y;
			transform.localEulerAngles = radarAngles;
			
			var p = s.transform.position;
			
			for(var a=0; a<icons.Length; a++) {
				Transform i = icons[a];
				if (!i) continue;
				
				// remove if ship destoyed
				if (!ships[a]) {
					// The slot keeps the destroyed reference, which then tests false and is
					// skipped on later frames.
					if (icons[a]) Destroy(icons[a].gameObject);
				} else if (ships[a] == s) {
					// hide if player ship
					
					i.gameObject.SetActive(true);
					
					var ownPos = icons[a].localPosition;
					// The own ship's icon is moved out to x 100 instead of being deactivated.
					ownPos.x = 100;
					icons[a].localPosition = ownPos;
					ownPos = icons[a].localPosition;
					ownPos.y = 0;
					icons[a].localPosition = ownPos;
				} else {
				
					i.gameObject.SetActive(true);
					
					Vector3 v = ships[a].transform.position - p;
					// Only the direction is kept, so every other ship sits at 0.4 whatever its
					// range; world z maps to local y.
					v = v.normalized * 0.4f;
				
					var iconPos = icons[a].localPosition;
					iconPos.x = v.x;
					icons[a].localPosition = iconPos;
					iconPos = icons[a].localPosition;
					iconPos.y = v.z;
					icons[a].localPosition = iconPos;
				}
			}
		}
	}
}
