/*
 * Runs a kill-all mission with a single loop that, about every 10.4 s, checks for defeat (no
 * manifests left in the area) and for victory (no enemy ships left). Between these checks it shows
 * the map only while every ship is more than 275 units away.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_KillAll : MonoBehaviour 
{
public virtual   void  Awake (){
}

public   virtual  void  Start (){
		GameAnalytics.LogMissionStarted ("KillAll");
		Mission_UI.DisableMap ();
		StartCoroutine (Idle ());
}

public   virtual  IEnumerator  Idle (){
		
		while (true) {
			yield return new WaitForSeconds (10);
			if (IngameUI.IsVisible ()) if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				GameAnalytics.LogMissionDefeat ("KillAll");
				yield break;
			}
			
			
			yield return new WaitForSeconds (0.2f);
			
			// Victory also re-enables the map, since the loop stops updating it.
			if (IngameUI.IsVisible ()) if (!ShipsManager.IsEnemyShip (eParty.player)) {
				Player.Victory ();
				Mission_UI.Victory ();
				GameAnalytics.LogMissionVictory ("KillAll");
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
