/*
 * Runs a pirate-meeting mission: Start shows an intro message box and hides the map, then Idle
 * repeats the same defeat check, victory check and distance-based map toggle as KillAll. The
 * public firstEscape field is not read anywhere in this class.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_MeetPirates : MonoBehaviour 
{
public bool firstEscape = true;

public virtual   void  Awake (){
}

public   virtual  void  Start (){
		GameAnalytics.LogMissionStarted ("MeetPirates");
		Mission_UI.MessageBox ("tMeetPirates", false, null);
		Mission_UI.DisableMap ();
		StartCoroutine (Idle ());
}

public   virtual  IEnumerator  Idle (){

		while (true) {
			yield return new WaitForSeconds (10);
			if (IngameUI.IsVisible ()) if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				GameAnalytics.LogMissionDefeat ("MeetPirates");
				yield break;
			}
			
			
			yield return new WaitForSeconds (0.2f);
			
			// Victory requires that ShipsManager reports no enemy ships for the player's party.
			if (IngameUI.IsVisible ()) if (!ShipsManager.IsEnemyShip (eParty.player)) {
				Player.Victory ();
				Mission_UI.Victory ();
				GameAnalytics.LogMissionVictory ("MeetPirates");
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
