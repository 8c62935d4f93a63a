using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mission_Multiplayer : MonoBehaviour
{
	public void Awake ()
	{
		PlayerMulti.StartMission();
	}

	public void Start ()
	{
		GameAnalytics.LogMissionStarted("Multiplayer");
		StartCoroutine(IdleVictory());
		Mission_UI.DisableMap();
		Mission_UI.HideMap();
	}
	
	public IEnumerator IdleVictory ()
	{
		// If the game is not running in server mode, do nothing.
		if (MultiplayerGame.instance && !MultiplayerGame.instance.IsServer()) yield break;

		// Runs once a second for the whole match; only the server decides outcomes, and with no
		// MultiplayerGame instance the loop still runs but skips every tick.
		while (true)
		{
			yield return new WaitForSeconds(1.0f);
			
			if (!IngameUI.IsVisible()) continue;
			if (!MultiplayerGame.instance) continue;

			// Count the ships of team A and team B.
			int i = 0;
			int teamAShips = 0;
			int teamBShips = 0;
			int count = 0;
			MultiplayerPlayer player = null;
			for (i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++)
			{
				player = MultiplayerGame.instance.GetPlayers()[i];
				// Ship counts are taken fresh each tick and summed per team; any team value other
				// than TeamA is counted as team B.
				count = ShipsManager.GetNumberOfPartyShips(player.party, false, false);
				
				if (player.team == MultiplayerTeam.TeamA)
				{
					teamAShips += count;
				}
				else
				{
					teamBShips += count;
				}
			}

			// A player without ships whose team still has ships has lost their ships.
			for (i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++)
			{
				player = MultiplayerGame.instance.GetPlayers()[i];
				count = ShipsManager.GetNumberOfPartyShips(player.party, false, false);

				// A player is flagged as having lost their ships only once, and only while their
				// team fights on; if the whole team is out, the defeat pass below handles them
				// instead.
				if (count == 0 && !player.lostShips && !player.victory && !player.defeat)
				{
					if ((player.team == MultiplayerTeam.TeamA && teamAShips > 0) ||
					    (player.team != MultiplayerTeam.TeamA && teamBShips > 0))
					    	MultiplayerGame.instance.OnPlayerLostShips(player.networkNum);
				}
			}

			// If both teams still have ships, keep going
			if (teamAShips > 0 && teamBShips > 0) continue;

			// Check all individual players.
			for (i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++)
			{
				player = MultiplayerGame.instance.GetPlayers()[i];
				count = ShipsManager.GetNumberOfPartyShips(player.party, false, false);
				
				// Players already marked with victory or defeat are skipped, so each outcome and
				// its analytics event is sent once per player.
				if (player.victory || player.defeat) continue;
					
				if (player.team == MultiplayerTeam.TeamA)
				{
					// Team A *****
					if (teamAShips > 0)
					{
						// This team won.
						MultiplayerGame.instance.OnPlayerVictory(player.networkNum);
         				GameAnalytics.LogMissionVictory("Multiplayer");
					}
					else
					{
						// This team lost.
						MultiplayerGame.instance.OnPlayerDefeat(player.networkNum);
         				GameAnalytics.LogMissionDefeat("Multiplayer");
					}
				}
				else
				{
					// Team B *****
					if (teamBShips > 0)
					{
						// This team won.
						MultiplayerGame.instance.OnPlayerVictory(player.networkNum);
						GameAnalytics.LogMissionVictory("Multiplayer");
					}
					else
					{
						// This team lost.
						MultiplayerGame.instance.OnPlayerDefeat(player.networkNum);
						GameAnalytics.LogMissionDefeat("Multiplayer");
					}
				}
			}
		}
	}
}
