/*
 * Sells mission rumours and turns them into generated missions. MissionManager rolls up to five
 * rumour prices the first time it is enabled on a new in-game day, shows up to three priced ones
 * on buttons, and Rummors(b) charges for the mission behind button b and generates it, swapping
 * the list window for the result window. MissionManagerNew may generate missions on its own a few
 * frames after start. Its static Rummors maps a slot number to a mission kind, and AddMission uses
 * it to buy a random mission for 10 gold.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class MissionManager : MonoBehaviour
{
	public TextMesh[] buttons;
	public TextMesh[] bText;

	public GameObject[] window;
	public TextMesh text;
	public TextMesh result;
	public GameObject newMissionText;

	/// <summary>
	/// Price per rumour slot 0 to 4, where zero means the slot is not offered; the array outlives
	/// each enable, so a day's rolls and purchases persist.
	/// </summary>
	private int[]  price;
	/// <summary>
	/// Maps each shown button index to the price slot it displays; OnEnable fills it and Rummors
	/// reads it.
	/// </summary>
	private int[]  type;
	public int    lastDay = -1;
	
	public virtual void  OnEnable (){
		newMissionText.SetActive(false);
		int i = 0;		
			
		if(price == null)
			price = new int[5];
		if(type == null)
			type = new int[6];
		// Prices are rerolled only on the first enable of a new day, so a bought rumour (price set
		// to 0) stays gone until the day changes.
		if(Player.day != lastDay)
		{
			if(Player.task < 9)
			{
				price[0] = 2;
				price[1] = 0;
				price[2] = 0;
				price[3] = 0;
				price[4] = 0;
			}
			else
			{
				// From task 9 on, each slot is offered with 1-in-3 odds; for example slot 2 with
				// maxMap 1 costs 2 + 4 + 3 = 9.
				for(i = 0; i < 5; i++)
					if(UnityEngine.Random.Range(0,3) == 0 )
						price[i] = 2 + i*i + Player.maxMap * 3;
					else
						price[i] = 0;				
			}
			lastDay = Player.day;
		}
		
		if(price[0] + price[1] + price[2] + price[3] + price[4] == 0)
			text.text = Trl.Get("tNoRumors");
		else
			text.text = Trl.Get("tRumors");
		window[0].SetActive(true);
		window[1].SetActive(false);
		foreach(TextMesh t in buttons)
		{
			t.transform.parent.gameObject.SetActive(false);
		}
		
		int j = 0;
		// Buttons are filled in slot order and capped at three, so any priced slot after the third
		// is not shown.
		for(i = 0; i < 5 && j < 3 ; i++)
		{
			if(price[i] > 0)
			{
				buttons[j].transform.parent.gameObject.SetActive(true);
				buttons[j].text = string.Empty + price[i] + " " + Trl.Get("tcoins");
				bText[j].text = Trl.Get("tRumors" + i);
				type[j] = i;
				j++;
			}
		}
	}	
	public virtual void  Rummors ( int b ){
		window[1].SetActive(true);
		window[0].SetActive(false);
		if(Player.gold < price[type[b]])
		{
			result.text = Trl.Get("tNoRumorsNoCash");
			return;
		}
		Player.gold -= price[type[b]];
		price[type[b]] = 0;
		Mission m;
		// Slot 0 gives cargo and slot 4 gives smuggler, while slots 1 to 3 map to the kinds right
		// after cargo, so slot 2 gives cargo + 1.
		if(type[b] == 0)
			m = Player.GenerateMission(eMission.cargo);
		else if(type[b] == 4)
			m = Player.GenerateMission(eMission.smuggler);
		else
			m = Player.GenerateMission((eMission)((int)eMission.cargo + type[b] - 1));
		//generadorr bledu awaryjnny
		if(m == null)
		{
			result.text = Trl.Get("tNoRumorsCheat");
			return;
		}
		result.text = Trl.Get("tHadRumors");
		result.text += "\n\n" + m.GetDescription();
	}
}

[Serializable]
public class MissionManagerNew : MonoBehaviour
{
	/// <summary>
	/// After 12 frames this may generate several missions on one day; for example, day 13 at level
	/// 4 gives killPirates, then cargo, then one of three kinds rotated by area, hour and day.
	/// </summary>
	public virtual IEnumerator Start (){
		for(int i = 0; i < 12; i++)
			yield return null;
		if(!Player.IsInBaseOrTown())
			yield break;
		if(Player.GetMissionsNum() > 0)
			yield break;
		if(Player.task < 14) //music - late game
			yield break;
		if(Player.task <= 16) // sharks
			Rummors(0);
		else
		{
			if(Player.level > 3 && Player.day % 4 == 1)
				Rummors(6);
			if(Player.upgrade.Has(26) && Player.day % 3 == 0)
				Rummors(4);
			if(Player.day % 3 == 1)
				Rummors(0);
			if(Player.level > 1 && Player.day % 3 == 2) // kuriers or partrol
				Rummors(5);
			if(Player.level == 1)
				Rummors(1);
			else if(Player.level == 2)
				Rummors(1 + (Player.area + Player.hour + Player.day) % 2);
			else
				Rummors(1 + (Player.area + Player.hour + Player.day) % 3);
		}
	}
	
	public static Mission Rummors(int b)
	{
		if(b == 0) return Player.GenerateMission(eMission.cargo);
		else if(b == 4) return Player.GenerateMission(eMission.smuggler);
		else if(b == 5) return Player.GenerateMission(eMission.helpMerchant);
		else if(b == 6) return Player.GenerateMission(eMission.killPirates);
		else if(b == 7) return Player.GenerateMission(eMission.taxShip);
		else return Player.GenerateMission((eMission)((int)eMission.cargo + b - 1));
	}
	
	public static bool AddMission()
	{
		if(Player.gold < 10)
			return false;
		int type = UnityEngine.Random.Range(0,5);
		// A roll of 4 becomes taxShip (7) with 1-in-3 odds, and otherwise becomes a fresh roll
		// from 0 to 3.
		if(type == 4) { if(UnityEngine.Random.Range(0,3) == 0) type = 7; else type = UnityEngine.Random.Range(0,4); }
		if(type == 7 && Player.level < 4)
			type = 1; //first owner upgrade
		Mission m = Rummors(type);
		// The 10 gold is charged only when a mission was actually generated.
		if(m != null)
		{
			Player.gold -= 10;
			return true;
		}
		return false;
	}
}
