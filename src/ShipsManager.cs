/*
 * Keeps a global table of ships and a list of barrel traps for lookups across the game. Awake
 * creates a 128-slot table and sets inst. Ships join through Add, which fills the first empty slot
 * or grows the table by one, and leave through Remove, which nulls their slot. Start packs the
 * table one second in. The query methods scan the whole table, skip empty slots, and filter by
 * party, aliveness, distance or direction; several ask MultiplayerGame which parties are enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable()]
	public class ShipsManager : MonoBehaviour {

	[System.NonSerialized]
	static public Ship[] ships;
	[System.NonSerialized]
	static public ShipsManager inst;
	[System.NonSerialized]
	static public List<BarrelTrap>barrels;
	
//  Awake
//
	public void Awake () {
		// create ships table
		ships=new Ship[128];
		barrels = new List<BarrelTrap>();

		inst = this;
	}

	///////////////////////////////////////////////////////////////////////////////
	//  Start
	//////////////////////////////////////////////////////////////////////////////

	public   IEnumerator  Start () {
	
		// The wait lets ships register through Add before the table is packed; until then they sit
		// in the fixed 128 slots.
		yield return new WaitForSeconds(1);

		int i,j;
		for(i=0,j=0;j<ships.Length;j++) 
		if(ships[j])i++;

		// With no ships registered, the 128-slot table is kept unchanged.
		if(i<1)yield break; // no active ships

		// create new table
		Ship[]tmp = new Ship[i];
		// Ships are copied in slot order, so the new table has no gaps; for example, ships in
		// slots 0, 5 and 9 end up in slots 0, 1 and 2.
		for(i=0,j=0;j<ships.Length;j++)
		if(ships[j])tmp[i++]=ships[j];
				
		// assign new table
		ships=tmp;
		
	}	
	
///////////////////////////////////////////////////////////////////////////////
//  GetShips
///////////////////////////////////////////////////////////////////////////////
		static public Ship[] GetShips() {
		// Returns the live table itself, so callers see the empty slots left by Remove and must
		// test each entry.
		return(ships);
	}
	
///////////////////////////////////////////////////////////////////////////////
//  SpawnShip
///////////////////////////////////////////////////////////////////////////////
		static public  Ship SpawnShip(int typeID, Vector3 pos, float heading) {
		     
	
		// spawn on top of everything
		pos.y = 0;

		// spawn ship
		GameObject go = (GameObject)Instantiate(ShipData.GetPrefab(typeID), pos, Quaternion.identity);
		// Heading is a rotation in degrees about the vertical axis, applied after the ship is
		// placed at height 0.
		go.transform.Rotate(0, heading, 0);
		go.SetActive(true);

		// return ship component
		return((Ship)go.GetComponent(typeof(Ship)));
	}
	
/////////////////////////////////////////////////////////////////////////////////
// Add
/////////////////////////////////////////////////////////////////////////////////
static public  void Add(Ship ship) {
	
	// The Unity truth test treats a slot holding a destroyed ship as empty, so such slots get
	// reused.
	int i; 
	Ship[] ntbl;		
		
	// look for empty location
	for(i=0; i<ships.Length; i++) 
	if(!ships[i]) {
		// found
		ships[i]=ship;
		return;						
	}
	
	// create one bigger table
	ntbl = new Ship[(ships.Length+1)];				
	
	// copy table and add
	i=0;
	// This path runs only when no slot is empty, so every entry is copied and the new ship lands
	// in the last slot; a full 3-slot table becomes 4 slots with the ship at index 3.
	foreach(Ship ps in ships) 
	if(ps) {
			ntbl[i]=ps;
		i++;
	}
	ntbl[i]=ship;
	
	// assign new table
	ships=ntbl;	
}	
		
/////////////////////////////////////////////////////////////////////////////////
// Remove
/////////////////////////////////////////////////////////////////////////////////
static public  void Remove(Ship ship) {
	
	// ShipControl is told first; then only the first matching slot is cleared, and the table keeps
	// its length.
	ShipControl.RemoveShip(ship);
	for(int i=0; i<ships.Length; i++) 
	if(ships[i]==ship) {
			ships[i]=null;
			break;
	}
}	
		

///////////////////////////////////////////////////////////////////////////////
//  GetAllShips
///////////////////////////////////////////////////////////////////////////////
static public  Ship[] GetAllShips() {
	// Same live table as GetShips, including empty slots.
	return(ships);
}

///////////////////////////////////////////////////////////////////////////////
//  GetAllShipsOfParty
///////////////////////////////////////////////////////////////////////////////
static public  Ship[] GetAllShipsOfParty(eParty party) {
	
	// Returns null, not an empty array, both when the table is missing and when the party has no
	// ships.
	if(ships==null)return(null);		
	
	// count party ships
	int i=0;	
	// Counting first sizes the result exactly, so the copy pass fills it with no empty slots.
	foreach(Ship ps in ships) 
	if(ps && ps.party==party)i++;
	
	// is anyone here?
	if(i<1)return(null);
	
	// create table
	Ship[] tbl = new Ship[i];
	
	// copy table
	i=0;
	foreach(Ship ps in ships) 
	if(ps && ps.party==party) { 
		tbl[i]=ps;
		i++;
	}
	
	return(tbl);
}

///////////////////////////////////////////////////////////////////////////////
//  GetNumberShipsOfPartyRange
///////////////////////////////////////////////////////////////////////////////
static public  int GetNumberShipsOfPartyRange(eParty party1, eParty party2) {

	if(ships==null)return(0);		
	
	// count ships of parties in range
	int i=0;	
	// Both ends are inclusive, and parties are compared by their enum order.
	foreach(Ship ps in ships) 
	if(ps && ps.party>=party1 && ps.party<=party2)i++;
	
	return(i);
}

///////////////////////////////////////////////////////////////////////////////
//  FindNearestShipEnemyParty
///////////////////////////////////////////////////////////////////////////////
static public  Ship FindNearestShipEnemyParty(Ship ship) {
	// Ships farther than 100000 units are never chosen; the result is null if nothing qualifies.
	float dist = 100000;
	Ship nearest = null;
	float tmp;
	
	foreach(Ship ps in ships) 
	if(ps && ps!=ship && ps.party!=ship.party && ps.party!=eParty.whiteFlag) {
		// In a multiplayer game, parties that ArePartiesEnemies rejects are skipped too; otherwise
		// every other non-white-flag party counts as an enemy.
		if(MultiplayerGame.instance && !MultiplayerGame.instance.ArePartiesEnemies(ship.party, ps.party))
			continue;

		// compute distance
		tmp = Vector3.Magnitude(ps.transform.position - ship.transform.position);
		if(dist>tmp) {
			dist=(int)tmp;
			nearest = ps;
		}
	}

	
	return(nearest);
}


///////////////////////////////////////////////////////////////////////////////
//  FindNearestShip
///////////////////////////////////////////////////////////////////////////////
static public  Ship FindNearestShip(Vector3 pos, float range) {
	// Compares squared distances to avoid a square root. The test is strict, so a ship exactly at
	// range is excluded; range 10 gives a limit of 100.
	float dist = range*range;
	Ship nearest = null;
	float tmp;
	
	foreach(Ship ps in ships) 
	if(ps) {
		
		// compute distance
		tmp = Vector3.SqrMagnitude(ps.transform.position - pos);
		if(tmp<dist) {
			dist=tmp;
			nearest = ps;
		}
	}

	
	return(nearest);
}


///////////////////////////////////////////////////////////////////////////////
//  GetMinShipsDistance
///////////////////////////////////////////////////////////////////////////////
static public  float  GetMinShipsDistance() {
	// Only pairs of a player ship and a ship of another non-white-flag party count. The start
	// value is squared, so with no such pair the result is the root of 1000000, that is 1000.
	float minDist=1000000;
	float dist;
	
	// foreach the first ship
	foreach(Ship ps in ships) 
	if(ps && ps.party==eParty.player) {

		// foreach the second ship
		foreach(Ship p2 in ships) 
		if(p2 && p2!=ps && p2.party!=eParty.whiteFlag && ps.party!=p2.party) {
			
			// compute distance
			dist = Vector3.SqrMagnitude(ps.transform.position - p2.transform.position);
			if(minDist>dist)minDist = dist;
		}
	}
	
	// better solution
	minDist = Mathf.Sqrt(minDist);
	
	return(minDist);
}

///////////////////////////////////////////////////////////////////////////////
//  GetWhiteFlagShipInDist
///////////////////////////////////////////////////////////////////////////////
static public  Ship GetWhiteFlagShipInDist(Ship ship, float distance) {
	
	if(!ship)return(null);
	
	// compute squared distance
	float dist = distance*distance;
	Ship sh = null;
	float tmp;
	
	// search	
	foreach(Ship ps in ships) 
	if(ps && ps.party==eParty.whiteFlag) {
		
		// get distance
		tmp = Vector3.SqrMagnitude(ps.transform.position - ship.transform.position);
		// Keeps the nearest white-flag ship strictly inside distance, or null if there is none.
		if(dist>tmp) {
			dist = tmp;
			sh = ps;
		}
	}
	
	return(sh);
}

///////////////////////////////////////////////////////////////////////////////
//  IsEnemyShip
///////////////////////////////////////////////////////////////////////////////
static public  bool IsEnemyShip(eParty party) {
	
	// Stops at the first ship of another non-white-flag party that counts as an enemy, applying
	// the multiplayer filter when a multiplayer game exists.
	foreach(Ship ps in ships) 
	if(ps && ps.party!=party && ps.party!=eParty.whiteFlag) {
		if(MultiplayerGame.instance && !MultiplayerGame.instance.ArePartiesEnemies(party, ps.party))
			continue;
		return(true);
	}

	return(false);
}
		
///////////////////////////////////////////////////////////////////////////////
//  RemovePartyShips
///////////////////////////////////////////////////////////////////////////////
static public  void RemovePartyShips(eParty party) {
	// Matching ships are gathered first; then each one is removed from the table and its game
	// object destroyed.
	List<Ship>lst = new List<Ship>();

	foreach(Ship ps in ships)
	if(ps && ps.party==party)lst.Add(ps);

	int i;	
	for(i=0; i<lst.Count; i++) {
		Remove(lst[i]);
			Destroy(lst[i].gameObject);
	}
}

///////////////////////////////////////////////////////////////////////////////
//  GetNumberOfPartyShips
///////////////////////////////////////////////////////////////////////////////
static public  int GetNumberOfPartyShips(eParty party, bool onlyAlive, bool includeCargo) {
	
	int n=0;
	// A ship counts when it belongs to party, is alive if onlyAlive is set, and is not a cargo
	// type unless includeCargo is set.
	foreach(Ship ps in ships)
	if(ps && ps.party==party)
	if(!onlyAlive  || ps.IsAlive())
	if(includeCargo || !ShipData.IsCargo(ps.manifest.typeID))
		n++;
	
	return(n);
}

///////////////////////////////////////////////////////////////////////////////
//  FindMultiplayerShip
///////////////////////////////////////////////////////////////////////////////
static public  Ship FindMultiplayerShip(eParty party, int multiplayerID) {
	
	// Returns the first ship matching both party and multiplayerID, or null.
	foreach(Ship ps in ships)
	if(ps && ps.party==party && ps.multiplayerID==multiplayerID)
		return ps;
	
	return null;
}

///////////////////////////////////////////////////////////////////////////////
//  FindFortTarget
//
// player position, direction
//	to closest player ship with max angle
///////////////////////////////////////////////////////////////////////////////
static public  Ship FindFortTarget(Vector3 pos, Vector3 dir) {
	
	eParty party = eParty.player;
	// 0.85 is a cosine limit of about 32 degrees off dir, valid as an angle only when dir has unit
	// length. Each accepted ship raises the limit, so the result is the best-aligned player ship
	// within 400 units, not the nearest one.
	float maxAngleCos = 0.85f;
	Ship targetShip = null;
	
	if(ships==null)return(null);
	foreach(Ship ps in ships) 
	if(ps && ps.party==party) {
		
		// get dir to target
		Vector3 vec = ps.transform.position-pos;
		
		// compute angle cosine (between player dir and dir to ship)
		float ang = Vector3.Dot(dir, vec.normalized);
		if(ang>maxAngleCos) {
			if(vec.sqrMagnitude<400*400) {
				maxAngleCos=ang;
				targetShip=ps;
			}
		}
	}

	return(targetShip);
}

///////////////////////////////////////////////////////////////////////////////
//  FindNearestShipInDirection
///////////////////////////////////////////////////////////////////////////////
static public  Ship FindNearestShipInDirection(Ship ship, Vector3 pos, Vector3 dir) {
	
	if(!ship)return(null);
	
	// comapre losest
	float maxAngleCos = -2;
	Ship targetShip = null;	
	foreach(Ship ps in ships)
	if(ps && ps!=ship) {
		
		// get dir to target
		Vector3 vec = (ps.transform.position-pos).normalized;
		
		// compute angle cosine (between player dir and dir to ship)
		float ang = Vector3.Dot(dir, vec);
		if(ang>maxAngleCos) {
			maxAngleCos=ang;
			targetShip=ps;
		}
	}

	return(targetShip);
}

///////////////////////////////////////////////////////////////////////////////
//  FindShipToBoard
//////////////////////////////////////////////////////////////////////////////
	static public  Ship FindShipToBoard(Ship ship, float range) {
		
		if(!ship)return(null);
		
		float dist = range*range; // sqr distance
		Ship sh = null;
		float tmp;
		
		Vector3 pos = ship.transform.position;
		
		
		// Candidates are alive and slower than speed 2. They are either white-flag ships within
		// range, or same-party ships within both range and 50 units. A same-party ship 60 units
		// away gives 3600, which is at least 2500, so it is skipped.
		foreach(Ship ps in ships) 
		if(ps && ps!=ship) {
			
			// only alive ships
			if(ps.party!=eParty.whiteFlag && ps.party!=ship.party) continue;
			if(!ps.IsAlive())continue;
			
			// get distance
			tmp = (ps.transform.position-pos).sqrMagnitude;
			
			// allow boarding same party if dist < 50
			if(ps.party==ship.party && (dist<=tmp || tmp>=50*50))continue;
			if(ps.party!=ship.party && dist<=tmp)continue;
			if(ps.GetSpeed()>=2)continue;
			
			// update closest ship
			dist=tmp; 
			sh=ps;
		}
					
		return(sh);
	}

///////////////////////////////////////////////////////////////////////////////
//  FindShipToFight
//////////////////////////////////////////////////////////////////////////////
	static public  Ship FindShipToFight(Ship ship) {
	
		if(!ship)return(null);
		
		Vector3 pos = ship.transform.position;
		
		
		// Returns the first qualifying ship in table order, not the nearest.
		foreach(Ship ps in ships) 
		if(ps && ps!=ship && ps.IsAlive()) {
			
			// same party -> no battle
			if(ps.party==ship.party || ps.party==eParty.whiteFlag)continue;
			
			// get distance
			float dist = (ps.transform.position-pos).sqrMagnitude;
			// Contact distance is 1.5 times the summed sizeV.x. For values 10 and 6 that gives 24,
			// compared squared as 576.
			float size = (ship.sizeV.x+ps.sizeV.x)*1.5f;
			size*=size;
			if(dist<size) {
				return(ps);
			}
		}
	
		return(null);
	}

///////////////////////////////////////////////////////////////////////////////
//  FindMultiplayerBarrel
///////////////////////////////////////////////////////////////////////////////
static public  BarrelTrap FindMultiplayerBarrel(int barrelMultiplayerID) {
	
	// Returns the first live barrel with that ID, or null.
	for(int i=0; i<barrels.Count; i++)
	if(barrels[i] && barrels[i].GetMultiplayerID()==barrelMultiplayerID)
		return barrels[i];
	
	return null;
}


///////////////////////////////////////////////////////////////////////////////
//  AddBarrel (static)
///////////////////////////////////////////////////////////////////////////////
static public  void AddBarrel(BarrelTrap barrel) {
	barrels.Add(barrel);
}

///////////////////////////////////////////////////////////////////////////////
//  RemoveBarrel (static)
///////////////////////////////////////////////////////////////////////////////
static public  void RemoveBarrel(BarrelTrap barrel) {
	for(int i=0; i<barrels.Count; i++)
	if(barrels[i]==barrel) {
		barrels.RemoveAt(i);
		// Stepping back after RemoveAt rechecks the element shifted into this index, so every copy
		// of the barrel is removed.
		i--;
	}
}
}
