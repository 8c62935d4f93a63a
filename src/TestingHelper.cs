/*
 * Exposes debug values in the inspector and, half a second after start, fills addShip with one
 * entry per ship type, named after that type's prefab. SpawnShip waits half a second, then adds
 * and spawns the ship of the chosen entry and clears its add flag. Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TestingHelper : MonoBehaviour {
	
	public int addGold;
	public int addExp;
	public int setTask;
	public int setMap;
	public int setBase;
	public TestingShipInfo[]  addShip;

	public float hitHull;
	public float hitSails;
	public float hitCrew;
	public int hitGuns;

	public bool resetSavegame;
	
	private bool adding;

	public TestingHelper() {
		setBase = -2;
	}

	public virtual IEnumerator Start(){
		yield return new WaitForSeconds(0.500f);
		
		// Replaces any array set in the inspector.
		addShip = new TestingShipInfo[ShipData.GetShipsCount()];
		for( int i = 0; i < ShipData.GetShipsCount(); i++ ){
			addShip[i] = new TestingShipInfo();
			addShip[i].typeID = ShipData.GetIDByIndex(i); 
			addShip[i].name = ShipData.GetPrefab(addShip[i].typeID).name;
		}
	}
	
	public virtual void Update(){

	}
	

	/// <summary>
	/// i indexes addShip, so it only works after Start has filled the array; adding stays true
	/// during the wait.
	/// </summary>
	public virtual IEnumerator SpawnShip( int i  ){
		adding = true;
		yield return new WaitForSeconds(0.500f);
		Manifest m = Player.AddShip(addShip[i].typeID);
		Player.SpawnNewShip(m);
		addShip[i].add = false;
		adding = false;
	}
	
}

[Serializable]
public class TestingShipInfo
{
	public string name;
	public int typeID;
	public bool add;
}
