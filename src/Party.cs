/*
 * Answers per-party lookups: it maps an eParty value to a radar colour and a flag material,
 * records which parties are players, and picks random parties and pirate parties. Awake must run
 * before any static call, since it fills the player table and sets the instance whose flag array
 * the material getters read. PartyToFlagIndex feeds both colour and flag lookups and, in
 * multiplayer, remaps parties 16 to 19 relative to the local player.
 */
using UnityEngine;

[System.Serializable]
public class Party : MonoBehaviour
{
	public Material[] flag;

	[System.NonSerialized]
	static bool[] player;
	[System.NonSerialized]
	static eRadarColor[] color=new eRadarColor[]{ eRadarColor.white,
	eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.red,
	eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.red,
	eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.red, eRadarColor.green,
	eRadarColor.white, eRadarColor.blue, eRadarColor.red, eRadarColor.red, eRadarColor.red,
	eRadarColor.green};

	[System.NonSerialized]
	static Party instance;
	[System.NonSerialized]
	public static int netPlayersNum = 4;

	public void Awake()
	{
		instance=this;
		// One slot per party value 0 to 21, matching the 22 entries in the colour table.
		player=new bool[22];
		for(int i=0;i<player.Length;i++)player[i]=false;
	}

	public static eRadarColor GetRadarColor(eParty p){return color[Party.PartyToFlagIndex(p,1)];}

	public static void SetPlayer(eParty p){player[(int)p]=true;}
	public static bool IsPlayer(eParty p){return player[(int)p];}

	public static int PartyToFlagIndex(eParty p,int type)//1-eRadarColor; 2-teamFlag
	{
		// Single-player, or parties outside 16 to 19, use their own number as the index.
		if(!MultiplayerGame.instance || (int)p<16 || (int)p>19) return (int)p;
		MultiplayerPlayer mp=MultiplayerGame.instance.FindPlayerByParty(p);
		MultiplayerPlayer lp=MultiplayerGame.instance.GetLocalPlayer();
		if(mp==null || lp==null) return (int)p;
		if(type==1)
		{
			if(mp==lp) return 16;
			if(mp.team==lp.team) return 17;
			// Counts mp's teammates listed before mp; an even count gives 18, an odd count 19. For
			// example, a second listed teammate has n=1 and gets 19.
			int n=0;
			for(int i=0;i<MultiplayerGame.instance.GetPlayers().Count;i++)
			{
				if(MultiplayerGame.instance.GetPlayers()[i]==mp)
				{
					return (n%2!=0)?19:18;
				}
				if(MultiplayerGame.instance.GetPlayers()[i].team==mp.team)
				{
					n++;
				}
			}
			return 18;
		}
		// Any type other than 1 gives 16 for TeamA and 17 for the other team.
		return (mp.team==MultiplayerTeam.TeamA)?16:17;
	}

	public static Material GetFlagMaterial(eParty p){return instance.flag[Party.PartyToFlagIndex(p,1)];}
	public static Material GetFlagMaterial2(eParty p){return instance.flag[Party.PartyToFlagIndex(p,2)];}

	public static eParty GetRandomParty()
	{
		int p_min=1;
		int p_max=5;
		// Random.Range with ints excludes the maximum, so the +1 yields 1 to 5 inclusive.
		return (eParty)Random.Range(p_min,p_max+1);
	}

	public static bool IsPirateAlive(eParty p)
	{
		// Parties above 12 always count as alive; below that, each pirate is dead once maxBaseArea
		// reaches its threshold.
		if((int)p>12) return true;
		if(p==eParty.pirate1 && Player.maxBaseArea>=0) return false;
		if(p==eParty.pirate2 && Player.maxBaseArea>=1) return false;
		if(p==eParty.pirate3 && Player.maxBaseArea>=5) return false;
		if(p==eParty.pirate4 && Player.maxBaseArea>=10) return false;
		if(p==eParty.pirate5 && Player.maxBaseArea>=6) return false;
		if(p==eParty.pirate6 && Player.maxBaseArea>=9) return false;
		if(p==eParty.pirate7 && Player.maxBaseArea>=11) return false;
		return true;
	}

	public static bool IsPirate(eParty p){return (int)p>=6 && (int)p<=14;}

	public static eParty GetRandomPirateParty()
	{
		int p_min=6;
		int p_max=14;
		int party=Random.Range(p_min,p_max+1);
		while(!Party.IsPirateAlive((eParty)party)) party=Random.Range(p_min,p_max+1);
		return (eParty)party;
	}

	public static string GetName(eParty p){return Trl.Get("tParty_"+p);}
}
