/*
 * Runs the base attack mission. Start logs the mission and launches Idle, which polls about every
 * 1.4 seconds for defeat (no manifests left in this area) or victory (no enemy ships against the
 * player), and otherwise toggles the map by ship distance. While task is 10 or lower, Idle also
 * starts Tutorial by name, so that it can later be stopped by the same name. Tutorial steps
 * through prompts, setting Player.subTask from 1 to 4 as the player gets moving, switches to guns,
 * picks a battery direction and uses a cannonball.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Mission_AttackBase : MonoBehaviour
{

	public virtual void Awake (){
	}   	
	
	public virtual void Start (){
		GameAnalytics.LogMissionStarted("AttackBase");
		StartCoroutine(Idle());
	}	
	
	public virtual IEnumerator Idle()
	{			
		Mission_UI.DisableMap();
		yield return new WaitForSeconds(0.4f);
		if(Player.task <= 10)
			StartCoroutine("Tutorial");		
		while(true)
		{
			yield return new WaitForSeconds(1);
			//game ended?
			if(IngameUI.IsVisible() && Player.GetNumberOfManifestsInThisArea() < 1) 
			{			
				Message.Hide();
				// The tutorial runs, and is stopped, while task is 10 or lower.
				if(Player.task <= 10)
					StopCoroutine("Tutorial");
				Mission_UI.Defeat();
				GameAnalytics.LogMissionDefeat("AttackBase");
				break;
			}
			yield return new WaitForSeconds(0.2f);			
			if(IngameUI.IsVisible() && !ShipsManager.IsEnemyShip(eParty.player)) 
			{
				Message.Hide();
				if(Player.task <= 10)
					StopCoroutine("Tutorial");
				Player.Victory();
				Mission_UI.Victory();  
				GameAnalytics.LogMissionVictory("AttackBase");
				Mission_UI.EnableMap();
				break;
			}
			yield return new WaitForSeconds(0.2f);  
			// The map stays disabled while the closest ship is 275 units away or nearer.
			if(ShipsManager.GetMinShipsDistance() <= 275) 
				Mission_UI.DisableMap ();
			else
				Mission_UI.EnableMap ();
		}
	}
	
	public virtual IEnumerator Tutorial()
	{
		MUI_data.Set((int)eCheck.gyroscope, false);
		string text = Trl.Get("tTutorialAttack1" );
		bool loop  =  true;
		Player.subTask = 1;
		while(loop)
		{
			Message.Show(text);
			// Each step shows its prompt again every half second until its condition holds.
			if(ShipControl.GetShip() && ShipControl.GetShip().GetSpeed() > 2) loop = false;
			yield return new WaitForSeconds(0.5f);
		}
		text = Trl.Get("tTutorialAttack2" );
		Player.subTask = 2;
		loop = true;
		while(loop)
		{
			Message.Show(text);
			if(ShipControl.GetShip() && ShipControl.GetShip().mode == eShipMode.guns) loop = false;
			yield return new WaitForSeconds(0.5f);
		}		
		text = Trl.Get("tTutorialAttack3" );
		loop = true;
		Player.subTask = 3;
		while(loop)
		{
			Message.Show(text);
			if(ShipControl.GetBatteryDir() == 1) loop = false;
			yield return new WaitForSeconds(0.5f);
		}
		Player.subTask = 4;
		text = Trl.Get("tTutorialAttack4" );
		loop = true;
		// The ball count is sampled once, so the step ends as soon as the ship holds fewer balls
		// than at this point.
		int ballsCount = ShipControl.GetShip().GetCargoCount((int)eCargo.ball);
		while(loop)
		{
			Message.Show(text);
			if(ballsCount > ShipControl.GetShip().GetCargoCount((int)eCargo.ball)) loop = false;
			yield return new WaitForSeconds(0.5f);
		}
		
		Message.Hide();
		Player.subTask = 0;
		yield return new WaitForSeconds(1);
		text = Trl.Get("tTutorialAttack5" );
		string sideText = Trl.Get("tTutorialAttack6" );
		string fortText = Trl.Get("tTutorialAttack7" );
		loop = true;
		// Cycles the three hints forever; only Idle's StopCoroutine ends it.
		while(loop)
		{			
			Message.Show(text);
			yield return new WaitForSeconds(8);
			Message.Hide();			
			yield return new WaitForSeconds(1);
			Message.Show(sideText);
			yield return new WaitForSeconds(5);
			Message.Show(fortText);
			yield return new WaitForSeconds(5);
			Message.Hide();
			yield return new WaitForSeconds(1);
		}
	}
}
