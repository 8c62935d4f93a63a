/*
 * Runs a cargo mission as parallel coroutines launched from Start: Idle shows messages, checks for
 * defeat and grants victory once the white-flag ship has gone; IdleDeath checks for defeat on its
 * own timer; Tutorial replaces Idle's main loop when Player.task is 0; OtherShip may spawn a
 * hostile ship later. All of them read shared static game state (Player, ShipControl,
 * ShipsManager, IngameUI) and keep no fields of their own.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_Cargo : MonoBehaviour 
{

public virtual   void  Awake (){
}

public   virtual  void  Start (){
		GameAnalytics.LogMissionStarted ("Cargo");
		StartCoroutine (Idle ());
		StartCoroutine (IdleDeath ());
}

public   virtual  IEnumerator  Idle (){
		// The stage moves from 0 to 1 when a white-flag ship comes within 100 units, and from 1 to
		// 2 when none is left within 10000, so the warning and the victory each happen once.
		int state = 0;
		yield return new WaitForSeconds (1);
		Message.Show (Trl.Get ("tMsgFindCargo"));
		
		// With task 0 the tutorial takes over and Idle ends here, so the map is not enabled and
		// the victory loop never runs; IdleDeath keeps running.
		if (Player.task == 0) {
			StartCoroutine (Tutorial ());
			yield break;
		}
		
		if (Player.task > 16) StartCoroutine (OtherShip ());
		
		Mission_UI.EnableMap ();
		
		
		while (true) {
			yield return new WaitForSeconds (1);
			if (state == 0) if (ShipsManager.GetWhiteFlagShipInDist (ShipControl.GetShip (), 100)) {
				state = 1;
				Message.Show (Trl.Get ("tMsgBewareOfTraps"));
			}
			
			if (IngameUI.IsVisible ()) {
				
				if (Player.GetNumberOfManifestsInThisArea () < 1) {
					Mission_UI.Defeat ();
					GameAnalytics.LogMissionDefeat ("Cargo");
					yield break;
				}
				
				// The chained checks together mean state == 1: the ship was seen and victory has
				// not been given yet.
				if (state > 0) if (state < 2) if (!ShipsManager.GetWhiteFlagShipInDist (ShipControl.GetShip (), 10000)) {
					Message.Show (Trl.Get ("tMsgSailHome") + "\n" + Trl.Get ("tExperience") + " +5", 5);
					Player.AddExperience (5);
					state++;
					GameAnalytics.LogMissionVictory ("Cargo");
					
					// The task only advances if the player is on task 6 when victory happens.
					if (Player.task == 6) {
						TaskManager.NextTask ();
						TaskManager.OpenWindow ();
					}
				
				}
			}
			
		}
		
		
		
}

/// <summary>
/// Checks for defeat every 1.72 s without looking at IngameUI, so it also works during the
/// tutorial, where Idle has already ended.
/// </summary>
public   virtual  IEnumerator  IdleDeath (){
    

		while (true) {
			yield return new WaitForSeconds (1.72f);
			
			if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				GameAnalytics.LogMissionDefeat ("Cargo");
				yield break;
			}
			
		}
}

/// <summary>
/// Each step polls every 0.5 s and re-shows its text: full sail, then getting within 80 units of a
/// white-flag ship, then starting a boarding, then finishing it with cargo in the hold. The last
/// text keeps being re-shown for as long as the coroutine runs.
/// </summary>
public   virtual  IEnumerator  Tutorial (){
		
		Mission_UI.HideMap ();
		TaskManager.OpenWindow ();
		string text = Trl.Get ("tTutorialCargo1");
		yield return new WaitForSeconds (0.5f);
		
		bool loop = true;
		text = Trl.Get ("tTutorialCargo3");
		while (loop) {
			// subTask is 1 during the sailing step, 2 during the wheel-control step and 0 between
			// steps.
			Player.subTask = 1;
			Message.Show (text);
			
			if (ShipControl.GetShip ()) if (ShipControl.GetShip ().sailState == eSailState.full)
				loop = false;
			
			yield return new WaitForSeconds (0.5f);
		}
		
		Player.subTask = 0;
		
		loop = true;
		if (MUI_data.Get (eCheck.performance_control))
			text = Trl.Get ("tTutorialCargo4acc");
		else {
			text = Trl.Get ("tTutorialCargo4wheel");
			Player.subTask = 2;
		}
		
		
		
		while (loop) {
			Message.Show (text);
			if (ShipsManager.GetWhiteFlagShipInDist (ShipControl.GetShip (), 80))
				loop = false;
			yield return new WaitForSeconds (0.5f);
		}
		
		Player.subTask = 0;
		loop = true;
		
		
		text = Trl.Get ("tTutorialCargo5");
		string boardText = Trl.Get ("tTutorialCargo6");
		
		while (!Ship_UI_Abordage.abordage) {
			if (Ship_UI_Abordage.buttonVisible)
				Message.Show (boardText);
			else
				Message.Show (text);
			yield return new WaitForSeconds (0.5f);
		}
		
		// Waits until boarding is over and the hold weight is nonzero.
		while (Ship_UI_Abordage.abordage || ShipControl.GetShip ().manifest.hold.GetTotalWeight () == 0)
			yield return new WaitForSeconds (0.5f);
		
		TaskManager.SetTask (2);
		TaskManager.OpenWindow ();
		Message.Hide ();
		Mission_UI.ShowMap ();
		
		Mission_UI.EnableMap ();
		text = Trl.Get ("tTutorialCargo7");
		while (true) {
			Message.Show (text);
			yield return new WaitForSeconds (0.5f);
		}
		
		
		
}

public   virtual  IEnumerator  OtherShip (){
		
		
		// The delay is 15 times an integer from Random.Range, whose upper bound is exclusive:
		// level 2 waits 150–285 s, level 3 waits 75–210 s, and higher levels wait 15–135 s.
		if (Player.level < 2)
			yield break;
		if (Player.level == 2)
			yield return new WaitForSeconds (15 * Random.Range (10, 20));
		
		else if (Player.level == 3)
			yield return new WaitForSeconds (15 * Random.Range (5, 15));
		
		else yield return new WaitForSeconds (15 * Random.Range (1, 10));
		
		
		while (!IngameUI.IsVisible ())
			yield return null;
		
		Ship myShip;
		
		
		myShip = ShipControl.GetShip ();
		if (!myShip)
			yield break;
		
		int shipType = ShipData.GetMilitaryShip (Player.maxMap);
		eParty party = Party.GetRandomPirateParty ();
		
		Manifest manifest = new Manifest ();
		manifest.Init (eManifest.ship, shipType);
		
		Vector3 pos = GetFreeRandomPointAround (myShip.transform.position, 800, 60);
		
		// An unchanged position means no free spot was found, so nothing is spawned.
		if (pos == myShip.transform.position)
			yield break;
		
		manifest.SpawnShip (pos, 0);
		manifest.ship.SetParty (party);
		manifest.ship.gameObject.SendMessage ("SetBehaviour", eAI.attack);
		manifest.ship.SetColor (Mission.GetMilitaryColor (party));
		
		Mission_UI.MessageBox ("tPirateShipApproaching", false, null);
		
}

/// <summary>
/// Tries up to 100 random horizontal directions at distance searchRadius. Each try casts a sphere
/// downward from y = 300 for 355 units, down to y = -55. The first try with no hit is returned at y
/// = 0. For example, pos (0,0,0), radius 800 and direction (0.6,0,0.8) gives a cast from
/// (480,300,640) and returns (480,0,640) if nothing is hit.
/// </summary>
public   virtual  Vector3  GetFreeRandomPointAround (Vector3 pos, float searchRadius, float sphereRadius){
		Vector3 result = pos;
		int tryes = 100;
		
		while (tryes > 0) {
			tryes--;
			RaycastHit hit = new RaycastHit ();
			Vector3 searchPos = pos + new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f)).normalized * searchRadius;
			searchPos.y = 300;
			
			if (!Physics.SphereCast (searchPos, sphereRadius, -Vector3.up, out hit, 355)) {
				searchPos.y = 0;
				return searchPos;
			}
		}
		
		return pos;
}
}
