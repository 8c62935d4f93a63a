/*
 * Runs a pirate-hunting mission with the same loop as KillAll: a defeat check, a victory check
 * when no enemy ships remain, and a map toggle based on a 275-unit distance. The only difference
 * is that victory goes through Player.VictoryKillPirates.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_KillPirates : MonoBehaviour 
{
public virtual   void  Awake (){
}

public   virtual  void  Start (){
		GameAnalytics.LogMissionStarted ("KillPirates");
		Mission_UI.DisableMap ();
		StartCoroutine (Idle ());
}

public   virtual  IEnumerator  Idle (){
		
		while (true) {
			// The 10 s wait puts the first check about ten seconds after the mission starts.
			yield return new WaitForSeconds (10);
			
			if (IngameUI.IsVisible ()) if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				GameAnalytics.LogMissionDefeat ("KillPirates");
				yield break;
			}
			
			
			yield return new WaitForSeconds (0.2f);
			
			if (IngameUI.IsVisible ()) if (!ShipsManager.IsEnemyShip (eParty.player)) {
				Player.VictoryKillPirates ();
				Mission_UI.Victory ();
				GameAnalytics.LogMissionVictory ("KillPirates");
				Mission_UI.EnableMap ();
				yield break;
				
			}
			
			yield return new WaitForSeconds (0.2f);
			
			if (ShipsManager.GetMinShipsDistance () > 275)
				Mission_UI.EnableMap ();
			else Mission_UI.DisableMap ();
			
		}
}
}
