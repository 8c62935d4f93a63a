/*
 * Outside a base or town the component removes itself. Otherwise, every 1.7 seconds, if exactly
 * one spawned ship is in this area, that ship's manifest is marked active.
 */
using UnityEngine;

public class ReadyToSailCheck : MonoBehaviour {

	private float time;

	public void Start () {
	
		if (!Player.IsInBaseOrTown()) Destroy(this);
		
		time = Time.time + 1.7f;
	}
	
	public void Update () {
		if (time < Time.time) {
			time = Time.time + 1.7f;
			
			Ship[] ships = Player.GetSpawnedShipsInThisArea();
			
			if (ships.Length == 1) ships[0].manifest.activeShip = true;
		}
	}
}
