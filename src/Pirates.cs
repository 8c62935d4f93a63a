/*
 * Shows a line per pirate with its name and either its base location or that it is dead, and
 * shifts each flag texture by a state value. GetText and GetPirateLocation set the shared state
 * field, which PrintOverview reads right after each GetText call.
 */
using UnityEngine;

[System.Serializable]
public class Pirates : MonoBehaviour
{
	public TextMesh[] text;
	public Renderer[] flag;
	[System.NonSerialized]
	static public float pirate=0.01f;
	[System.NonSerialized]
	static public float smuggler=0.20f; //0.2
	[System.NonSerialized]
	static public float sailor=0.40f; //0.4
	[System.NonSerialized]
	static public float merchant=0.75f; //0.75
	[System.NonSerialized]
	static public float nobleMerchant=0.93f;

	private int state;

	public void OnEnable(){PrintOverview();}

	public void PrintOverview()
	{
		for(int i=0;i<7;i++)
		{
			text[i].text=GetText(i);
			// State 0 to 3 steps the offset by a quarter, so dead pirates use 0.75.
			flag[i].material.SetTextureOffset("_AlphaTex",new Vector2(state*0.25f,-0.01f));
		}
	}

	public string GetText(int i)
	{
		string t=Trl.Get("tName_pirate"+(i+1))+" - ";
		// Reset per pirate so one pirate's state doesn't carry over to the next.
		state=0;
		if(Party.IsPirateAlive(eParty.pirate1+i))
		{
			t+=Trl.Get("tOperatesFrom")+": "+Map.GetLocationName(GetPirateLocation(i));
		}
		else
		{
			t+=Trl.Get("tDead"); state=3;
		}
		return t;
	}

	public int GetPirateLocation(int i)
	{
		if(i==2) //2
		{
			if(Player.maxBaseArea>=2){state=1; return 5;}
			else return 2;
		}
		if(i==3) //3
		{
			if(Player.maxBaseArea>=8){state=2; return 10;}
			else if(Player.maxBaseArea>=3){state=1; return 8;}
			else return 3;
		}
		if(i==4) //4
		{
			if(Player.maxBaseArea>=4){state=1; return 6;}
			else return 4;
		}
		if(i==5) //5
		{
			if(Player.maxBaseArea>=7){state=1; return 9;}
			else return 7;
		}
		// Pirates 0, 1 and 6 always report the location equal to their index; for example pirate 3
		// with maxBaseArea 5 reports 8 and state 1.
		return i;
	}
}
