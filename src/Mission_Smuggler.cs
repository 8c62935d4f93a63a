/*
 * Runs a smuggler meeting: one coroutine spawns a stationary smuggler ship near the player and
 * marks it with a circle, another polls for defeat, for the smuggler being damaged and for the
 * player closing in slowly enough to trade, and a third later spawns two hostile patrol ships. The
 * fight and dealDone flags are shared by all three coroutines and MakeDeal, and once either is set
 * no trade can happen. The smuggler's behaviour is changed by sending SetBehaviour to its
 * GameObject.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_Smuggler : MonoBehaviour
{
	private Ship smuggler;
	private Ship myShip;
	private bool dealDone;
	private bool fight;
	/// <summary>
	/// Set only by OtherShip after the patrol spawns; from then Idle also toggles the map and waits
	/// an extra half second each loop.
	/// </summary>
	private bool patrol;
	public GameObject circle;

	public void Awake ()
	{
		// The circle stays hidden until SmugglersShip has placed the smuggler.
		circle.SetActive(false);
	}

	public void Start ()
	{
		GameAnalytics.LogMissionStarted("Smuggler");
		StartCoroutine(SmugglersShip());
		StartCoroutine(Idle());
		StartCoroutine(OtherShip());
		Mission_UI.MessageBox("tMeetSmuggler", false, null);
		Mission_UI.EnableMap();
	}

	public IEnumerator Idle ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.1f);
			while (!IngameUI.IsVisible()) yield return null;

			// Check if our ships are captured or sunk
			if (Player.GetNumberOfManifestsInThisArea() < 1)
			{
				Mission_UI.Defeat();
				GameAnalytics.LogMissionDefeat("smuggler");
				yield break;
			}

			// Our smuggler ship escapes ok
			if (IngameUI.IsVisible() && !fight && smuggler &&
				smuggler.HullCondition(true) + 
				smuggler.HullCondition(false) + 
				smuggler.SailCondition() < 3)
			{
				// Reached once the two hull conditions plus the sail condition add up to less than
				// 3, for example 1, 1 and 0.9 giving 2.9.
				Mission_UI.MessageBox("tSmugglersAttacked", false, null);
				fight = true;
				smuggler.gameObject.SendMessage("SetBehaviour", eAI.escape);
				circle.SetActive(false);
			}
			
			// Try deal
			myShip = ShipControl.GetShip();
			if (IngameUI.IsVisible() && !fight && !dealDone && myShip && smuggler)
			{
				// Squared distance is compared with 50 * 50, so the trade starts within 50 units
				// while the player is below 40 knots.
				if ((smuggler.transform.position - myShip.transform.position).sqrMagnitude < 50 * 50
					&& myShip.GetSpeedKN() < 40)
				{
					MakeDeal();
				}
			}
			
			// Patrol = smugglers are attacked
			if (patrol) 
			{
				// Map off if enemies are close				
				if (ShipsManager.GetMinShipsDistance() > 275) {
					Mission_UI.EnableMap();
				}	else
					Mission_UI.DisableMap();

				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	public void MakeDeal ()
	{
		// Idle checks these flags too, but the guard keeps a second call from paying twice.
		if (fight || dealDone) return;
		
		eCargo cargo = Cargo.GetSmugglerCargo(Player.area);
		int count = myShip.manifest.hold.GetCount(cargo);
		if (count > 0)
		{
			// Every unit is sold at once, for example 5 units at a price of 20 give 100 gold.
			int gold = count * Cargo.SellPriceSmuggler((int)cargo);
			Player.gold += gold;
			// Adding a negative count removes the cargo from the player's hold.
			myShip.manifest.hold.Add(cargo, -count);
			smuggler.manifest.hold.Add(cargo, count);
			string m = Trl.Get("tSmugglerDealDone") + " " + gold + " " + Trl.Get("tcoins");
			Mission_UI.MessageBoxNoTranslate(m, false, null);
			smuggler.gameObject.SendMessage("SetBehaviour", eAI.sailAway);
			dealDone = true;
			GameAnalytics.LogMissionVictory("ship");
		}
		else
		{
			// Arriving without the cargo turns the smuggler into a fleeing target.
			Mission_UI.MessageBox("tSmugglersNotHappy", false, null);
			fight = true;
			smuggler.gameObject.SendMessage("SetBehaviour", eAI.escape);
		}
		circle.SetActive(false);
	}

	public IEnumerator SmugglersShip ()
	{
		yield return null;
		yield return null;
		yield return null;
		
		myShip = ShipControl.GetShip();
		// Spawning waits until the player's ship exists, since its position is the anchor.
		while (!myShip) { yield return null; myShip = ShipControl.GetShip(); }

		int shipType = ShipData.GetCivilShip(Player.maxMap);
		eParty party = eParty.smugglers;

		Manifest manifest = new Manifest();
		manifest.Init(eManifest.ship, shipType);
		Vector3 pos = GetFreeRandomPointAround(myShip.transform.position, 200, 40);
		// The helper returns the input position when every try fails, so an unchanged position
		// means no free spot and no smuggler is spawned.
		if (pos == myShip.transform.position) yield break;
		
		manifest.SpawnShip(pos, 0);
		smuggler = manifest.ship;
		manifest.ship.SetParty(party);
		manifest.ship.gameObject.SendMessage("SetBehaviour", eAI.stay);
		manifest.ship.SetColor(Mission.GetMilitaryColor(party));

		circle.SetActive(true);
		circle.transform.position = pos;
		// Parenting keeps the circle on the smuggler as it moves.
		circle.transform.parent = smuggler.transform;

		Vector3 target = ShipControl.GetShip().transform.position;
		// Wind is set to blow from the smuggler toward the player's ship.
		Weather.SetWindDirection(target - pos);
	}

	public IEnumerator OtherShip ()
	{
		// Random.Range with ints excludes the maximum, so the delay is 60 to 135 seconds.
		yield return new WaitForSeconds(15 * Random.Range(4, 10));
		while (!IngameUI.IsVisible()) yield return null;
		
		myShip = ShipControl.GetShip();
		while (!myShip) { yield return null; myShip = ShipControl.GetShip(); }
		
		int shipType = ShipData.GetMilitaryShip(Player.maxMap);
		eParty party = Party.GetRandomParty();
		
		Player.AddReputation(-3, party);
		Manifest manifest = new Manifest();
		manifest.Init(eManifest.ship, shipType);
		Vector3 pos = GetFreeRandomPointAround(myShip.transform.position, 400, 60);
		
		manifest.SpawnShip(pos, 0);
		manifest.ship.SetParty(party);
		manifest.ship.gameObject.SendMessage("SetBehaviour", eAI.attack);
		manifest.ship.SetColor(Mission.GetMilitaryColor(party));
		
		// second ship
		pos = GetFreeRandomPointAround(myShip.transform.position, 500, 60);
		// The second ship uses the same type and party, placed at a radius of 500 rather than 400.
		manifest = new Manifest();
		manifest.Init(eManifest.ship, shipType);
		manifest.SpawnShip(pos, 0);
		manifest.ship.SetParty(party);
		manifest.ship.gameObject.SendMessage("SetBehaviour", eAI.attack);
		manifest.ship.SetColor(Mission.GetMilitaryColor(party));
		
		Mission_UI.MessageBox("tSmugglersPatrol", false, null);
		fight = true;
		if (smuggler)
			smuggler.gameObject.SendMessage("SetBehaviour", eAI.escape);
		
		patrol = true;
		circle.SetActive(false);
	}
	
	/// <summary>
	/// Picks up to 100 random points on a circle of searchRadius around pos on the XZ plane and
	/// returns the first with no collider under a sphere of sphereRadius.
	/// </summary>
	public Vector3 GetFreeRandomPointAround (Vector3 pos, float searchRadius, float sphereRadius)
	{
		// Try to get free quest position
		Vector3 bestPos = pos;
		int tries = 100;
		while (tries > 0)
		{
			tries--;
			RaycastHit hit = new RaycastHit();
			Vector3 random = pos + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized * searchRadius;
			// The sphere starts at height 300 and sweeps down 355 units, ending 55 below the water
			// level.
			random.y = 300;
			if (!Physics.SphereCast(random, sphereRadius, -Vector3.up, out hit, 355))
			{
				random.y = 0;
				return random;
			}
		}
		return pos;
	}
}
