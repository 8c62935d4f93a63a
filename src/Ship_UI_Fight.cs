/*
 * Runs a boarding fight between the player's ship and a nearby ship as timed exchanges of crew
 * damage. While idle, Update checks every 0.5 s, outside a base or town and only with player
 * upgrade 24, for a ship to fight and shows the button. StartFight stops both ships, holds AI
 * fire, records their offset and counts falconet shots from upgrades 22 and 23. Each fight tick
 * resolves the player's falconets, then the enemy's, two seconds apart, then alternates normal
 * turns one to two seconds apart. A dead ship or a white flag ends it through EndFightNow.
 */
using UnityEngine;

public class Ship_UI_Fight : MonoBehaviour {

	public TextMesh name1;
	public TextMesh name2;
	public TextMesh crew1;
	public TextMesh crew2;
	public TextMesh state;
	
	public GameObject fightButton;
	public GameObject mainScreen;
	public GameObject fightScreen;

	/// <summary>
	/// Static, so other code can tell whether a fight is running.
	/// </summary>
	[System.NonSerialized] static public bool fight = false;

	int falconet = 0;
	int falconetEnemy = 0;

	bool enemyTurn = false;

	public virtual void Awake () {
		fightButton.SetActive(false);
		fightScreen.SetActive(false);
		// Delays the first search for a ship to fight by five seconds.
		time = Time.time + 5;

		// disable this script
		if(MultiplayerGame.instance)
			Destroy (this);
	}

	Ship aShip;
	Ship myShip;
	float time;
	Vector3 pos;
	Manifest from;
	Manifest to;

	public virtual void Update () {
	
		// aShip has to follow mship
		if(fight)
			aShip.transform.position = myShip.transform.position + pos;

		if(fight && time < Time.time) {
			
			// Integer division: crews 40 and 70 give 1 + 40/15 = 3.
			int power = 1 + Mathf.Min(myShip.manifest.crew, aShip.manifest.crew)/15;

			if(falconet > 0) {
				time = Time.time + 2;
				falconet--;
				aShip.HitCrewDirect (power);
				state.text = Trl.Get ("tFireFalconet") + " " + power;
			} else
			if(falconetEnemy > 0) {
				time = Time.time + 2;
				falconetEnemy--;
				myShip.HitCrewDirect (power);
				state.text = Trl.Get ("tEnemyFireFalconet") + " " + power;
			} else {
				time = Time.time + Random.Range (1f, 2f);
				// Each side adds 1 for ship upgrade 20 and 1 for 21; the player also adds 1 for
				// player upgrade 10 or 9, never both because of the else-if.
				if(enemyTurn) {
					if(aShip.manifest.upgrade.Has (20))
						power ++;
					if(aShip.manifest.upgrade.Has (21))
						power ++;
					state.text = Trl.Get ("tEnemyFire") + " " + power;
					myShip.HitCrewDirect (power);
				} else {
					if(myShip.manifest.upgrade.Has (20))
						power ++;
					if(myShip.manifest.upgrade.Has (21))
						power ++;
					if(Player.upgrade.Has (10))
						power ++;
					else if(Player.upgrade.Has (9))
						power ++;
					state.text = Trl.Get ("tWeFire") + " " + power;
					aShip.HitCrewDirect (power);
				}
				enemyTurn = !enemyTurn;
			}

			UpdateText();
			
			// A white flag on either side ends the fight at once.
			if(aShip.party == eParty.whiteFlag || myShip.party == eParty.whiteFlag)
				EndFightNow ();
		}
		
		// look for ship to fight
		if(!fight && time < Time.time) {

			time = Time.time + 0.5f;

			if(Player.IsInBaseOrTown())
				return;

			Ship mship = ShipControl.GetShip();

			if(!Player.upgrade.Has (24))
				return;

			fightButton.SetActive(false);
			if(mship && mship.IsAlive()) {
				aShip = ShipsManager.FindShipToFight (mship);
				if(aShip)
					fightButton.SetActive(true);
			}
		}

		// check if one of ships are destroyed
		if(!fightScreen.activeSelf)
			return;
		
		if(!aShip.IsAlive() || !myShip.IsAlive())
			EndFightNow();

	}

	public virtual void StartFight () {
		
		fightButton.SetActive(false);
		fightScreen.SetActive(true);
		mainScreen.SetActive(false);

		myShip = ShipControl.GetShip();

		ShipAI.holdFire = true;
		// Forces normal game speed for the fight.
		Time.timeScale = 1;
		myShip.Stop();
		aShip.Stop();
		aShip.gameObject.SendMessage("StartFight");
		
		pos = aShip.transform.position - myShip.transform.position;
		state.text = Trl.Get("tAbordage");

		fight = true;

		falconet = 0;
		if(myShip.manifest.upgrade.Has (22)) falconet ++;
		if(myShip.manifest.upgrade.Has (23)) falconet ++;

		falconetEnemy = 0;
		if(aShip.manifest.upgrade.Has (22)) falconetEnemy ++;
		if(aShip.manifest.upgrade.Has (23)) falconetEnemy ++;

		UpdateText();

	}

	public virtual void UpdateText () {
		Manifest m;
		m = myShip.manifest;
		name1.text = Trl.Get("tYourShip") + "\n" + StatusText(m);
		crew1.gameObject.SetActive(true);
		crew1.text = CrewText(m);
		
		m = aShip.manifest;
		crew2.gameObject.SetActive(true);
		crew2.text = CrewText(m);
		name2.text = Trl.Get("tEnemyShip") + "\n" + StatusText(m);
	}
	
	
	/// <summary>
	/// Shows only crew above the ship's minimum, e.g. 25 crew with a minimum of 10 shows 15.
	/// </summary>
	public virtual string CrewText(Manifest m) {
		int min = ShipData.GetMinCrew(m.typeID);
		return "" + (m.crew - min); 
	}
	public virtual string CrewTextEnemy(Manifest m) {
		int min = ShipData.GetMinCrew(m.typeID);
		return "" + (m.crew - min);
	}
	public virtual string StatusText(Manifest m) {
		return "" + ShipData.GetTypeName(m.typeID);
	}

	public virtual void EndFightNow() {
		ShipAI.holdFire = false;

		if(aShip)
			aShip.gameObject.SendMessage("EndFight");

		if(aShip && myShip) {
			// The player's ship always loses 1 + smaller crew/10 at the end, e.g. crews 40 and 70
			// cost 5.
			int give = 1 + Mathf.Min(myShip.manifest.crew, aShip.manifest.crew)/10;
			myShip.HitCrewDirect (give);
		}

		fightButton.SetActive(false);
		fightScreen.SetActive(false);
		mainScreen.SetActive(true);
		fight = false;
	}
}
