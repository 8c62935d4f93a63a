/*
 * Runs an interception mission. Idle checks for defeat, declares victory when no enemy ships
 * remain and shows or hides the map depending on ship distance. OtherShip may later spawn an
 * attacking military ship. The shared finished flag, set at victory, stops OtherShip from spawning
 * once the mission is over.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_Intercept : MonoBehaviour 
{
private bool finished = false;

public virtual   void  Awake (){
}

public   virtual  void  Start (){
		GameAnalytics.LogMissionStarted ("Intercept");
		StartCoroutine (Idle ());
		StartCoroutine (OtherShip ());
		Mission_UI.DisableMap ();
}

public   virtual  IEnumerator  Idle (){
		
		yield return new WaitForSeconds (1f); 

		// The meeting hint appears only for levels 3 and below.
		if (Player.level <= 3)
			Mission_UI.MessageBox ("tMeetMerchants", false, null); 

		while (true) {
			yield return new WaitForSeconds (1);
			
			if (IngameUI.IsVisible ()) if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				GameAnalytics.LogMissionDefeat ("Intercept");
				yield break;
			}
			
			yield return new WaitForSeconds (0.2f);
			
			if (IngameUI.IsVisible ()) if (!ShipsManager.IsEnemyShip (eParty.player)) {
				Player.Victory ();
				Mission_UI.Victory ();
				GameAnalytics.LogMissionVictory ("Intercept");
				Mission_UI.EnableMap ();
				finished = true;
				yield break;
			}
			
			yield return new WaitForSeconds (0.2f);
			
			// Unlike the other missions, this one also needs IngameUI to be visible before the map
			// is enabled.
			if (IngameUI.IsVisible () && ShipsManager.GetMinShipsDistance () > 275)
				Mission_UI.EnableMap ();
			else Mission_UI.DisableMap ();
			
		}
}

public   virtual  IEnumerator  OtherShip (){

	// A ship only spawns for tasks above 21 at level 3 or higher. The wait is 60 × Random.Range(2,
	// 12), which is 120–660 s because the upper bound is exclusive.
	if (Player.task <= 21 || Player.level<3)
		yield break;

	yield return new WaitForSeconds (60 * Random.Range (2, 12));


	while (!IngameUI.IsVisible())
		yield return null;

	// This check comes after the wait, so a victory reached during the delay cancels the spawn.
	if (finished)
		yield break;

	Ship myShip;
	

	myShip = ShipControl.GetShip();
	if (!myShip)
			yield break;
		

	
	int shipType = ShipData.GetMilitaryShip(Player.maxMap);


	// Unlike Cargo, the party is drawn from all parties, not only pirate ones.
	eParty party = Party.GetRandomParty();
	


	Manifest manifest = new Manifest();
	manifest.Init(eManifest.ship, shipType);
	
	Vector3 pos = GetFreeRandomPointAround(myShip.transform.position, 800, 60);
	 
	
	
	// An unchanged position means all 100 tries hit something, so the spawn is skipped.
	if (pos == myShip.transform.position)
		yield break;

	manifest.SpawnShip(pos, 0);
	manifest.ship.SetParty(party);

	
	manifest.ship.gameObject.SendMessage("SetBehaviour", eAI.attack);
	manifest.ship.SetColor(Mission.GetMilitaryColor(party));
	

	
	Mission_UI.MessageBox("tMilitaryShipApproaching", false, null);  
}

/// <summary>
/// Same search as in Mission_Cargo: a random point 800 units away whose vertical sphere cast from y
/// = 300 finds nothing, or pos itself if none is found.
/// </summary>
public   virtual  Vector3  GetFreeRandomPointAround (Vector3 pos, float searchRadius, float sphereRadius){
	Vector3 result = pos;
	int tryes = 100;
	
	while (tryes > 0) {
		tryes --;
		RaycastHit hit = new RaycastHit ();
				Vector3 searchPos = pos + new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f)).normalized * searchRadius;
				searchPos.y = 300;
				
				if (!Physics.SphereCast (searchPos, sphereRadius, -Vector3.up, out hit, 355))
				{
						searchPos.y = 0;
						return searchPos;
				}
	}
	

	return pos;	
}
}
