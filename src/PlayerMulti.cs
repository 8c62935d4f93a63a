/*
 * Spawns the ships of each remote player when a mission starts, and packs and unpacks per-ship
 * position and event strings between peers. StartMission places each remote player's ship
 * manifests in a grid near a tagged start object. It then recreates the per-party cache, which
 * GetPartyShips fills lazily from ShipsManager. The Get* methods build outgoing packets from the
 * local party's cached ships. The Set* methods route each incoming record to the ship of the given
 * party whose multiplayerID matches. After EndMultiMission, every lookup returns null, so packets
 * are neither built nor applied.
 */
using UnityEngine;
using System;

[Serializable]
public class PartyShips {
	/// <summary>
	/// Ships of one party, held as one slot of the per-party cache.
	/// </summary>
	public Ship[] arr;
}



[Serializable]
public class PlayerMulti : MonoBehaviour {

	[NonSerialized]
	public static PartyShips[] partyShips;
	
	public static void StartMission() {
		
		// Without a multiplayer game nothing is spawned and the cache is not created, so every
		// packet method returns empty or does nothing.
		if (!MultiplayerGame.instance) return;
		
		for(var n=0; n<MultiplayerGame.instance.GetPlayers().Count; n++) {
			
			var m = MultiplayerGame.instance.GetPlayers()[n];
			
			// The local player's ships are skipped; only remote players are spawned here.
			if (m.networkNum == MultiplayerGame.instance.LocalPlayerNum()) continue;
			
			Party.SetPlayer(m.party);
			
			// spawn points for other players
			
			var starts = GameObject.FindGameObjectsWithTag("Start_"+Enum.GetName(typeof(eParty), m.party));
			// The modulo picks one of the tagged starts: randIdx 7 with 3 starts gives index 1.
			var randIdx = MultiplayerGame.instance.Rand(m.networkNum);
			Vector3 pos;
			
			if (starts != null && starts.Length > 0) {
				// store start position
				pos = starts[randIdx % starts.Length].transform.position;
				
				DevConsole.Log("PlayerMulti networkNum="+m.networkNum+" startGO="+starts[randIdx%starts.Length].name+
					       " randIdx="+randIdx+" idx="+(randIdx % starts.Length)+" pos="+pos);
				
			} else pos = Vector3.zero;
			
			// Ships are placed on the y=0 plane whatever the start object's height.
			pos.y = 0;
			
			// q counts ships along z within a row, and row counts rows along x. With maxspawninrow
			// 3, the fourth ship gets q=0, row=1, an offset of (spreadX, 0, 0).
			var q=0;
			var row=0;
			// IDs are numbered from 1 for each remote player, counting only manifests of ship
			// type.
			var localMultiID = 1;
			var spread = Player.spawnspread;
			// A base or town uses its own spacing values in both directions.
			if (Player.IsInBaseOrTown()) spread = Player.spawnspreadport;
			var spreadX = Player.spawnspreadX;
			if (Player.IsInBaseOrTown()) spreadX = Player.spawnspreadportX;

			// spawn ships
			
			for (var i = 0; i < m.selectedShips.Count; i++) {
				var manifest = new Manifest();
								
				manifest.LoadFromString(m.selectedShips[i].save);

				// Non-ship manifests take neither an ID nor a grid slot.
				if (manifest.type == eManifest.ship) {
				
					manifest.multiplayerID = localMultiID++;
					
					var posS = pos + new Vector3(row * spreadX, 0, q * spread);
					
					DevConsole.Log("PlayerMulti spawnShip typeID="+manifest.typeID+" posS="+posS+" multiID="+
					               manifest.multiplayerID);
					
					manifest.SpawnShip(posS, 30f);
					
					// If spawning yields no ship, the grid slot is still consumed below.
					if (manifest.ship) {
					
						manifest.ship.InitMultiplayer(true);
						
						DevConsole.Log("m.ship party = "+m.party);
						
						manifest.ship.SetParty(m.party);
						manifest.ship.gameObject.SendMessage("SetBehaviour", eAI.escape);
						
						// Debug option: puts 100 of each of the four shot types into the
						// manifest's hold.
						if (MultiplayerConfig.addDebugAmmo) {
							manifest.hold.Add(eCargo.ball, 100);
							manifest.hold.Add(eCargo.chainball, 100);
							manifest.hold.Add(eCargo.crewball, 100);
							manifest.hold.Add(eCargo.explball, 100);
						}
					}
					
					++q;
					
					if (q >= Player.maxspawninrow) {
						q = 0;
						++row;
					}
				}
			}
		}
		
		// The cache is recreated after spawning, so the first lookup per party sees the newly
		// spawned ships; eParty.num slots must cover every eParty value used as an index.
		partyShips = new PartyShips[(int)eParty.num];
	}
	
	public static void EndMultiMission() {
		partyShips = null;
	}

	/// <summary>
	/// A filled slot is returned as is, even if ships have since spawned or died. An empty slot is
	/// filled from ShipsManager only when that returns at least one ship, so a party with no ships
	/// is queried again on every call.
	/// </summary>
	public static Ship[] GetPartyShips(eParty party) {
		if (partyShips != null) {
			if (partyShips[(int)party] != null) {
				return partyShips[(int)party].arr;
			} else {
				// get self direct
				Ship[] list = ShipsManager.GetAllShipsOfParty(party);
				if (list == null || list.Length == 0) {
					return null;
				} else {
					partyShips[(int)party] = new PartyShips();
					partyShips[(int)party].arr = list;
					return partyShips[(int)party].arr;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The packet is the record count, then each non-empty ship record, each followed by ';'. Ships
	/// returning A and B give "2;A;B;", and no records give an empty string.
	/// </summary>
	public static string GetPacketPositions() {
		Ship[] list = GetPartyShips(Player.party);
		if (list == null) return String.Empty;
		
		string str = String.Empty;
		var count = 0;
		
		foreach (Ship ship in list) {
			if (ship) {
				var ret = ship.GetPacketPosition();
				if (ret != String.Empty) {
					str += ret+";";
					count++;
				}
			}
		}

		return count >= 1 ? count+";"+str : String.Empty;
	}
	
	/// <summary>
	/// Same framing as GetPacketPositions, built from each ship's event record.
	/// </summary>
	public static string GetPacketEvents() {
		Ship[] list = GetPartyShips(Player.party);
		if (list == null) return String.Empty;
		
		string str = String.Empty;
		var count = 0;
		
		foreach (Ship ship in list) {
			if (ship) {
				var ret = ship.GetPacketEvents();
				if (ret != String.Empty) {
					str += ret+";";
					count++;
				}
			}
		}
		
		return count >= 1 ? count+";"+str : String.Empty;
	}
	
	/// <summary>
	/// Decodes the framing built by GetPacketPositions. The first field is a count, and each
	/// record's first comma-separated field is the multiplayer ID used to find the target ship in
	/// the party's cache. Records with no matching ship are dropped.
	/// </summary>
	public static void SetPacketPosition(eParty party, string packet) {
		if (String.IsNullOrEmpty(packet)) return;
		
		Ship[] ships = GetPartyShips(party);
		if (ships == null) return;
		
		string[] arr = packet.Split(";"[0]);
		int number = int.Parse(arr[0]);
		if (number < 1) return;
		// The trailing ';' leaves an empty last element, so "2;A;B;" splits into 4 parts. The
		// count is clamped to the 3 that follow the header and stays 2.
		if (number > arr.Length - 1) number = arr.Length - 1;
		
		for(var i=0; i<number; i++) {
			if (arr[i+1] != String.Empty) {
				string[] fields = arr[i+1].Split(","[0]);
				if (fields.Length > 0) {
					int multiID = int.Parse(fields[0]);
					
					foreach (Ship ship in ships) {
						if (ship && ship.multiplayerID == multiID) {
							ship.SetPacketPosition(fields);
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors SetPacketPosition for the event records produced by GetPacketEvents.
	/// </summary>
	public static void SetPacketEvents(eParty party, string packet) {
		if (String.IsNullOrEmpty(packet)) return;
		
		Ship[] ships = GetPartyShips(party);
		if (ships == null) return;
		
		string[] arr = packet.Split(";"[0]);
		int number = int.Parse(arr[0]);
		if (number < 1) return;
		if (number > arr.Length - 1) number = arr.Length - 1;
		
		for(var i=0; i<number; i++) {
			if (arr[i+1] != String.Empty) {
				string[] fields = arr[i+1].Split(","[0]);
				if (fields.Length > 0) {
					int multiID = int.Parse(fields[0]);
					
					foreach (Ship ship in ships) {
						if (ship && ship.multiplayerID == multiID) {
							ship.SetPacketEvents(fields);
							break;
						}
					}
				}
			}
		}
	}
}
