/*
 * Runs a two-roll dice mini-game for a daily reward. Start fills in the prize table and resets to
 * a single throw button. Throw rolls every die, waits until all report ready and shows each face
 * on its button, so HoldDice can mark dice to keep before Throw2 re-rolls the rest. Claim sums all
 * dice into a DailyReward prize and passes gold to Player. The roll flag stops a second throw
 * coroutine from starting while dice move, and stage, set to 2 by Throw2, ends holding.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DiceGame : MonoBehaviour
{
	/// <summary>
	/// Prize table shown to the player; the sums and amounts listed here match the switch in Claim,
	/// so both must change together.
	/// </summary>
	string tRewardList = "   2   =    2x\n   3   =    1x\n 4 5  =  250\n 6 7  =  100\n 8 9  =  150\n 10   =  200\n 11   =  300\n 12   =  1x";
	
	public Dice[] dice;
	public GameObject[] button;
	public TextMesh text;
	public TextMesh rewardList;
	public GameObject buttonThrow = null;
	public GameObject buttonThrow2 = null;
	public GameObject buttonClaim = null;
	public GameObject buttonClose = null;
	
	/// <summary>
	/// Per-die held value: 0 means not held, so ThrowActiveDices re-rolls exactly the zero entries.
	/// </summary>
	int[] result;
	float time;
	bool roll;
	/// <summary>
	/// Stage 1 lets HoldDice toggle dice; once Throw2 sets 2, HoldDice returns at once.
	/// </summary>
	int stage = 1;
	
	public void Start()
	{
		rewardList.text = tRewardList;
		ResetGame();
	}
	
	public void ResetGame()
	{
		stage = 1;
		result = new int[dice.Length];
		for(int i=0; i<result.Length; i++)
			result[i] = 0;
		
		foreach(GameObject bt in button)
			bt.SetActive(false);
		
		buttonThrow.SetActive(true);
		buttonThrow2.SetActive(false);
		buttonClaim.SetActive(false);
		buttonClose.SetActive(false);
		
		text.text = Trl.Get("tRewardWelcome");
		text.gameObject.SendMessage("TextChanged");
	}
	
	/// <summary>
	/// Held dice are hidden and their buttons stay lit in white, while free dice are thrown and
	/// their buttons hidden until the coroutine shows the new faces.
	/// </summary>
	public void ThrowActiveDices()
	{
		for(int i=0; i<result.Length; i++)
		{
			if(result[i] > 0)
			{
				dice[i].gameObject.SetActive(false);
				button[i].renderer.material.SetColor("_Color", new Color(1,1,1,1));
			}
			else
			{
				dice[i].Throw(); 
				button[i].SetActive(false);
			}
		}
	}
	
	public IEnumerator Throw()
	{
		if(roll)
			yield break;
		
		buttonThrow.SetActive(false);
		text.text = Trl.Get("tRolling");
		text.gameObject.SendMessage("TextChanged");
		ThrowActiveDices();
		roll = true;
		
		yield return new WaitForSeconds(1);
		
		bool ok = false;
		int count = 0;
		// Polls every half second; after four failed checks (count > 3) all dice are shaken and
		// the counter restarts, so dice that stay unready are nudged about every two seconds.
		while(!ok)
		{
			ok = true;
			foreach(Dice d in dice)
				if(!d.IsReady())
					ok = false;
			
			if(!ok)
			{
				count++;
				if(count > 3)
				{
					Shake();
					count = 0;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		roll = false;
		
		for(int i=0; i<dice.Length; i++)
		{
			button[i].SetActive(true);
			button[i].renderer.material.SetColor("_Color", new Color(1,1,1,1));
			// Each face takes a 0.125 step along the texture, e.g. a result of 3 gives an x offset
			// of 0.375.
			button[i].renderer.material.SetTextureOffset("_MainTex", new Vector2(0.125f*dice[i].Result(),0.5f));
		}
		
		text.text = Trl.Get("tRewardStage2");
		text.gameObject.SendMessage("TextChanged");
		buttonThrow2.SetActive(true);		
	}
	
	public IEnumerator Throw2()
	{
		if(roll)
			yield break;
		
		stage = 2; //niemozna odblokowac przyciskow, i kliknac cos na kostkach!
		
		buttonThrow2.SetActive(false);
		text.text = Trl.Get("tRolling");
		ThrowActiveDices();
		roll = true;
		
		yield return new WaitForSeconds(1);
		
		bool ok = false;
		int count = 0;
		while(!ok)
		{
			ok = true;
			foreach(Dice d in dice)
				if(!d.IsReady())
					ok = false;
			
			if(!ok)
			{
				count++;
				if(count > 3)
				{
					Shake();
					count = 0;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		//dopiero teraz odblokowujemy buttony i pokazujemy "claim" ;)
		for(int i=0; i<dice.Length; i++)
		{
			button[i].SetActive(true);
			button[i].renderer.material.SetColor("_Color", new Color(1,1,1,1));
			button[i].renderer.material.SetTextureOffset("_MainTex", new Vector2(0.125f*dice[i].Result(),0.5f));
		}
		
		roll = false;
		text.text = Trl.Get("tClaimRewardInfo");
		text.gameObject.SendMessage("TextChanged");
		buttonClaim.SetActive(true);
	}
	
	public void Claim()
	{
		buttonClaim.SetActive(false);
		buttonClose.SetActive(true);
		
		int total = 0;
		foreach(Dice d in dice)
			total += d.Result();
		
		text.text = Trl.Get("tRewardReceived") + " ";
		// Cleared first so the sums 2, 3 and 12, which set no gold, skip the coin text below.
		DailyReward.rewardGold = 0;
		switch(total)
		{
			case 2:
				text.text += Trl.Get("tTwoRepairKits");
				DailyReward.rewardRepairKit = 2;
				break;
			case 3:
				text.text += Trl.Get("tOneRepairKit");
				DailyReward.rewardRepairKit = 1;
				break;
			case 12:
				text.text += Trl.Get("tOneSkillPoint");
				DailyReward.rewardSkillPoint = 1;
				break;
			case 4:
			case 5:
				DailyReward.rewardGold = 250;
				break;
			case 6:
			case 7:
				DailyReward.rewardGold = 100;
				break;
			case 8:
			case 9:
				DailyReward.rewardGold = 150;
				break;
			case 10:
				DailyReward.rewardGold = 200;
				break;
			case 11:
				DailyReward.rewardGold = 300;
				break;
		}
		
		if(DailyReward.rewardGold > 0)
			text.text += DailyReward.rewardGold + " " + Trl.Get("tcoins");

		// The gold goes into the save (and a game already loaded in this run), or into the new game's gold; a loaded game
		// takes the rest now (all of it when it has no save yet) and is saved, else Player.Init adds it.
		if(!Player.initialized || PlayerPrefs.HasKey(Player.saveGameName))
		{
			Player.AddRewardFromMainMenu(DailyReward.rewardGold);
			DailyReward.rewardGold = 0;
		}
		// Runs after the gold branch above, so for a loaded game that already has a save the gold
		// has gone to AddRewardFromMainMenu and zero is left.
		if(Player.initialized)
		{
			Player.ClaimDailyReward();
			Player.SaveAfterBoughtPaidSku();
		}

		text.gameObject.SendMessage("TextChanged");
	}

	

	public void Shake()
	{
		foreach(Dice d in dice)
			d.Shake();
	}
	
	/// <summary>
	/// Toggles whether die i is kept, tinting its button green while held. If every die is held, a
	/// re-roll would change nothing, so Claim replaces the second throw. With two dice both held,
	/// count 2 equals the length and Claim is shown.
	/// </summary>
	public void HoldDice(int i)
	{
		if(stage > 1)
			return;
		
		if(result[i] > 0)
		{
			result[i] = 0;
			button[i].renderer.material.SetColor("_Color", new Color(1,1,1,1));
		}
		else
		{
			result[i] = dice[i].Result();
			button[i].renderer.material.SetColor("_Color", new Color(0.5f,1,0.5f,1));
		}
		
		int count = 0;
		foreach(int n in result)
			if(n > 0 )
				count++;
		
		if(count < result.Length)
		{
			text.text = Trl.Get("tRewardStage2");
			text.gameObject.SendMessage("TextChanged");
			buttonThrow2.SetActive(true);
			buttonClaim.SetActive(false);
		}
		else
		{
			text.text = Trl.Get("tClaimRewardInfo");
			text.gameObject.SendMessage("TextChanged");
			buttonThrow2.SetActive(false);
			buttonClaim.SetActive(true);
		}
	}
	
	public void Update ()
	{
	
	}
}
