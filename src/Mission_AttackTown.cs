/*
 * Runs the town attack mission. Idle waits 50 frames and one more second, finds the Fort object
 * and sets the wind along the vector from the fort to the player's ship. It then polls for defeat,
 * or for a dead fort with no enemy ships left. Victory goes through MissionEnd, which waits 5
 * seconds and then until the in-game UI is visible.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Mission_AttackTown : MonoBehaviour
{

	public virtual void Awake (){
	}   	
	
	public virtual void Start (){
		GameAnalytics.LogMissionStarted("AttackTown");
		StartCoroutine(Idle());
	}	
	
	public virtual IEnumerator Idle()
	{	
		Mission_UI.DisableMap();
		int i = 0;
		
		for(i = 0; i < 50; i++)
			yield return null;

		yield return new WaitForSeconds(1);
		GameObject fortGO = GameObject.Find("Fort");
		Fort fort = null;
		if(fortGO)
			fort  = fortGO.GetComponent<Fort>();
		// The victory check needs the fort, so without one the mission logs an error, enables the
		// map and stops polling.
		if(!fort)
		{
			Debug.LogError("Fort not found");
			Mission_UI.EnableMap();
			yield break;
		}
	
		Vector3 pos1 = ShipControl.GetShip().transform.position;
		Vector3 pos2 = fortGO.transform.position;
		Weather.SetWindDirection (pos1 - pos2);
		while(true)
		{
			yield return new WaitForSeconds(1);
			//game ended?
			if(IngameUI.IsVisible() && Player.GetNumberOfManifestsInThisArea() < 1) 
			{			
				Message.Hide();
				// A defeat also clears the town-attack flag.
				Player.attackTown = false;
				Mission_UI.Defeat();
				GameAnalytics.LogMissionDefeat("AttackTown");
				break;
			}
			yield return new WaitForSeconds(0.2f);

			//enter the town
			if(IngameUI.IsVisible() && !ShipsManager.IsEnemyShip(eParty.player) && fort && !fort.IsAlive()) 
			{
				StartCoroutine(MissionEnd());
				break;
			}
			yield return new WaitForSeconds(0.2f);
			if(ShipsManager.GetMinShipsDistance() <= 275) 
				Mission_UI.DisableMap ();
			else
				Mission_UI.EnableMap ();
		}
	}
	
	private IEnumerator MissionEnd()
	{
		yield return new WaitForSeconds(5);
		while(!IngameUI.IsVisible())
			yield return null;
		// At task 27, TaskManager.AttackTown is also called before the victory is recorded.
		if(Player.task == 27)
			TaskManager.AttackTown();
		Message.Hide();
		Player.Victory();
		Mission_UI.Victory();  
		GameAnalytics.LogMissionVictory("AttackTown");
		Mission_UI.EnableMap();
	}
}
