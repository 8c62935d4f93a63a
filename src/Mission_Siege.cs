/*
 * Runs a siege mission as one polling coroutine started from Start: each cycle first ends in
 * defeat when the player has no ships left in their area, then ends in victory when no ship is an
 * enemy of the player, and otherwise enables the map only while the nearest ship is more than 275
 * away.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_Siege : MonoBehaviour
{
	public void Awake ()
	{
	}

	public void Start ()
	{
		Debug.Log("Start siege mission");
		StartCoroutine(Idle());
	}

	public IEnumerator Idle ()
	{
		Mission_UI.DisableMap();
		yield return new WaitForSeconds(0.4f);
		while(true) {
			yield return new WaitForSeconds(1.0f);
			
			// Check if our ships are captured or sunk
			if (IngameUI.IsVisible() && Player.GetNumberOfShipsInArea(Player.area) < 1) {
				Message.Hide();
				if (Player.task == 10) StopCoroutine("Tutorial");
				Mission_UI.Defeat();
				yield break;
			}
			
			yield return new WaitForSeconds(0.2f); 
			
			if (IngameUI.IsVisible() && !ShipsManager.IsEnemyShip(eParty.player)) {
				Message.Hide();
				Player.VictorySiege();
				Mission_UI.Victory();
				Mission_UI.EnableMap();
				yield break;
			}
			
			yield return new WaitForSeconds(0.2f);
							
			// Map off if enemies are close
			if (ShipsManager.GetMinShipsDistance() > 275) {
				Mission_UI.EnableMap();
			}	else
				Mission_UI.DisableMap();
		}
	}
}
