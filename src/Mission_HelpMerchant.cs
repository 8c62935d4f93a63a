/*
 * Runs an escort mission in one coroutine. It picks the first ship whose party lies strictly
 * between player and pirate1 as the merchant. The loop then checks for defeat, makes the merchant
 * sail away once the player is within 120 units, grants victory when no pirate ships are left, and
 * ends with a message if the merchant is lost. The map is shown only while every ship is more than
 * 275 units away.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_HelpMerchant : MonoBehaviour 
{
public Ship merchantShip;

public virtual void Awake (){
}

public   virtual  void Start (){
		Mission_UI.DisableMap ();
		StartCoroutine (Idle ());
}

public   virtual  IEnumerator  Idle (){
		
		bool sailAway = false;
		
		Ship[] ships = ShipsManager.GetAllShips ();
		Ship merchantShip = null;
		
		for (int i = 0; i < ships.Length; i++) {
			if (ships[i]) if (ships[i].party > eParty.player) if (ships[i].party < eParty.pirate1) {
				merchantShip = ships[i];
				break;
			}
		}
		
		if (!merchantShip)
			Debug.LogError ("Missing merchant ship");
		
		
		while (true) {
			yield return new WaitForSeconds (10);
			
			if (IngameUI.IsVisible ())
				if (Player.GetNumberOfManifestsInThisArea () < 1) {
				Mission_UI.Defeat ();
				yield break;
			}
		
				
			
			
			yield return new WaitForSeconds (0.2f);
			
			// The sailAway flag makes the SetBehaviour message go out only once.
			if (!sailAway) if (merchantShip) if (Vector3.SqrMagnitude (merchantShip.transform.position - ShipControl.GetShip ().transform.position) < 120 * 120) {
				sailAway = true;
				merchantShip.gameObject.SendMessage ("SetBehaviour", eAI.sailAway);
				Debug.Log ("Merchant sail away");
			}
				
			
			if (IngameUI.IsVisible ()) if (ShipsManager.GetNumberShipsOfPartyRange (eParty.pirate1, eParty.pirate9) < 1) {
				// The merchant earns the merchant victory only if it still exists and its party is
				// still in the merchant range; in that case it is also destroyed.
				if (merchantShip && merchantShip.party > eParty.player && merchantShip.party < eParty.pirate1) {
					Player.VictoryMerchant ();
					Destroy (merchantShip.gameObject);
				}
				else Player.Victory ();
				
				Mission_UI.Victory ();
				Mission_UI.EnableMap ();
				yield break;
			}
			
			
			yield return new WaitForSeconds (0.1f);
			
			// The mission ends with a message, and no victory or defeat, if the merchant is gone
			// or its party has left the range.
			if (IngameUI.IsVisible ()) if (!merchantShip || merchantShip.party <= eParty.player || merchantShip.party >= eParty.pirate1) {
				Mission_UI.MessageBox ("tMerchantDestroyed", false, null);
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
