/*
 * Shows the lobby wait text with an animated dots suffix, rebuilt every 0.7 seconds and whenever
 * MultiplayerSession calls UpdateInfo. It reads the session's state and config and the current
 * game's players to choose among a searching message, a list of joined players, a count of
 * remaining players, or a starting message.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerWaitForStartScreen : MonoBehaviour {
	public MultiplayerSession session;
	
	public TextMesh textSession;
	
	public TextMesh textTips;
	
	/// <summary>
	/// Cycles through " .", " ..", " ...": after the fifth character is reached, it resets to " .".
	/// </summary>
	public string dotsSuffix = " .";
	public float nextDotTime;
	
	public virtual void Start () {
		textTips.gameObject.SetActive(false);
		
		UpdateInfo();
	}
	
	public virtual void OnEnable () {
		dotsSuffix = " .";
		nextDotTime = Time.time;
	}
	
	public virtual void Update () {
		// Rebuilding on each tick also refreshes the player list, in addition to the dots.
		if (Time.time - nextDotTime > .7f) {
			nextDotTime = Time.time;
			
			dotsSuffix += ".";
			
			if (dotsSuffix.Length > 4)
				dotsSuffix = " .";
			
			UpdateInfo();
		}
	}
	
	public virtual void UpdateInfo() {
		string sessionInfo;
		string playersReadyInfo = string.Empty;
		// Starts at 1 because the local player is skipped in the loop but always counts.
		int readyPlayersCount = 1;
		
		sessionInfo = string.Empty;
		
		// Update session info
		if (session.GetGameConfig() != null && session.GetGameConfig().onlyLANSession) {
			// In LAN mode, only the searching text is shown, until a session is created or joined.
			if (session.GetCurrentSessionState() == SessionState.searchingLanSession || 
				session.GetCurrentSessionState() == SessionState.waitingForSessionsListFromMaster ||
				session.GetCurrentSessionState() == SessionState.joiningToSession ||
				session.GetCurrentSessionState() == SessionState.restarting) {
				
				sessionInfo += Trl.Get("tNetSearchingForSessions") + dotsSuffix;
				
				textSession.text = sessionInfo;
				return;
			}
		}
		
		// Add players info
		if (MultiplayerGame.instance) {
			for (int i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++) {
				if (MultiplayerGame.instance.GetPlayers()[i] == MultiplayerGame.instance.GetLocalPlayer())
					continue;
				
				// Only remote players who have selected a ship are listed and counted.
				if (MultiplayerGame.instance.GetPlayers()[i].selectedShips.Count > 0) {
					if (playersReadyInfo.Length > 0)
						playersReadyInfo += "\n";
					
					playersReadyInfo += MultiplayerGame.instance.GetPlayers()[i].name + " - " + Trl.Get("tShipType_" + System.Enum.GetName(typeof(eShipType), MultiplayerGame.instance.GetPlayers()[i].selectedShips[0].type));
					readyPlayersCount++;
				}
			}
		}
		
		if (playersReadyInfo.Length > 0) {
			sessionInfo += Trl.Get("tNetJoinedPlayersLabel");
			sessionInfo += "\n";
			sessionInfo += playersReadyInfo;
			sessionInfo += "\n";
		}
		
		// For example, with 4 players and two remote players listed, the count is 3, so the
		// single-player waiting message is shown.
		if (session.GetGameConfig() != null && session.GetGameConfig().playersCount > readyPlayersCount) {
			// readyPlayersCount includes the local player
			if (session.GetGameConfig().playersCount - readyPlayersCount > 1) {
				sessionInfo += Trl.GetFormat("tNetWaitingForRemainingPlayerMulti", (session.GetGameConfig().playersCount - readyPlayersCount).ToString()) + dotsSuffix;
			} else {
				sessionInfo += Trl.Get("tNetWaitingForRemainingPlayerOne") + dotsSuffix;
			}
		} else {
			sessionInfo += Trl.Get("tNetStartingGame") + dotsSuffix;
		}
		
		textSession.text = sessionInfo;
	}
	
	public virtual void OnBack() {
		session.OnBackFromWaitForStartScreen();
	}
}
