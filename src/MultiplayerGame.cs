/*
 * Keeps one long-lived game object per multiplayer session that holds the player list, the shared
 * game config and two seeded random generators, and keeps them in step between host and clients
 * over a NetSession. Local actions are written into the shared sendStream and sent as typed
 * messages. Incoming packets arrive through Event_receivePacket, which reads the fields back in
 * the order they were written and passes them to the matching setter. Before the level loads,
 * clients send only their own info to the host, which reassigns teams and parties and rebroadcasts
 * everything, so the host's lists are the ones everyone ends up with. After StartGame every peer
 * loads the level with the same seed, exchanges starting-level steps until all are loaded, and
 * then streams events and positions from Update.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using HomeNet;

/*
 * Server is the game's master and controls the difficulty settings, player info, game start and
 * disconnected players.
 */

[Serializable]
public class MultiplayerGame : MonoBehaviour
{
	/// <summary>
	/// Singleton set by the first Awake and cleared in OnDestroy or ShutdownNetwork; a second
	/// instance destroys itself in Awake.
	/// </summary>
	[NonSerialized]
	public static MultiplayerGame instance;

	/// <summary>
	/// Null when no session existed at Awake or after Event_destroyedSession; every send checks it,
	/// so sends then do nothing instead of throwing.
	/// </summary>
	protected NetSession session;
	/// <summary>
	/// Has no buffer of its own: Event_receivePacket attaches each packet's bytes before dispatch
	/// and detaches after, so a handler must finish reading before it returns.
	/// </summary>
	protected NetByteStream recvStream = new NetByteStream ((byte[])null);
	/// <summary>
	/// Shared by every sender; each ClearWrite replaces the previous contents, so a message must be
	/// sent before the next one is written.
	/// </summary>
	protected NetByteStream sendStream = new NetByteStream ();

	protected bool isServer;
	/// <summary>
	/// Stays -1 when there is no session, which makes GetLocalPlayer find only an entry numbered
	/// -1.
	/// </summary>
	protected int localPlayerNum = -1;

	/// <summary>
	/// Set by AfterLoadLevelCallback; it enables StepSendStartingLevel and the in-game disconnect
	/// and player-left messages.
	/// </summary>
	protected bool levelLoaded;
	protected bool loadingLevel;
	/// <summary>
	/// Set only in StepSendStartingLevel; it gates per-frame packet sending and the controlled-ship
	/// updates.
	/// </summary>
	protected bool gameStarted;

	protected float lastEventsPacketTime = 0f;
	/// <summary>
	/// Outgoing counter, increased once per positions packet; receivers compare it with their
	/// per-player lastPositionPacketNum to drop stale packets.
	/// </summary>
	protected int lastPositionPacketNum = 0;

	/// <summary>
	/// Time of the last starting-level send, used to space those sends at least 0.3 seconds apart.
	/// </summary>
	protected float startingLastPackedTime = 0f;

	protected MultiplayerGameConfig gameConfig;

	/// <summary>
	/// The local player is added first in Awake; players learned later through SetPlayerInfo are
	/// inserted in networkNum order.
	/// </summary>
	protected List<MultiplayerPlayer> players = new List<MultiplayerPlayer> ();

	protected Ship lastControlledShip;

	protected bool showingWaitForOtherPlayersInfo = false;
	protected bool loadedSelectedShips;
	/// <summary>
	/// Common generator used by Rand(); LoadLevel seeds it with the host's random value so every
	/// peer produces the same sequence.
	/// </summary>
	protected uint holdRand;

	protected bool applicationIsQuiting = false;
	[NonSerialized]
	static bool insideShutdown = false;

	public virtual bool IsServer ()
	{
		return isServer;
	}

	public virtual bool IsClient ()
	{
		return !isServer;
	}

	public virtual int LocalPlayerNum ()
	{
		return localPlayerNum;
	}

	public virtual bool IsGameStarted ()
	{
		return gameStarted;
	}

	public virtual void Awake ()
	{
		// Only the first instance keeps running; any later one logs an error and destroys its own
		// game object.
		if (instance == null) {
			instance = this;

			// Kept across scene loads because LoadLevel replaces the scene while this object must
			// keep the players and the session.
			DontDestroyOnLoad (gameObject);

			if (MultiplayerSession.instance)
				session = MultiplayerSession.instance.GetNetSession ();
			else
				Debug.LogError ("MultiplayerSession should be available here");

			// Without a session the game is treated as a client with local number -1.
			if (session != null) {
				isServer = session.IsServer ();
				localPlayerNum = session.GetLocalPlayer ().GetPlayerID ();
			} else {
				isServer = false;
				localPlayerNum = -1;
			}
		
			// Creates the local player entry that Init, GetLocalPlayer and the first
			// SendPlayerInfo depend on. The party is only a default; on the host, UpdateParties
			// reassigns it before any broadcast. Unity's integer Random.Range excludes its upper
			// bound, so holdRand falls in 0..32766.
			MultiplayerPlayer p = new MultiplayerPlayer ();
			p.networkNum = LocalPlayerNum ();
			p.team = MultiplayerTeam.TeamA;
			p.party = eParty.netPlayer1;
			p.holdRand = (uint)UnityEngine.Random.Range (0, 32767);
			players.Add (p);
		} else {
			Debug.LogError ("Shouldn't happen");
			Destroy (gameObject);
		}
	}

	public virtual void Start ()
	{
		// Needs Networking.Instance to exist. Each call adds another subscription to every event,
		// so it must run only once.
		RegisterEvents ();
		DevConsole.Log ("MultiplayerGame Start  player " + LocalPlayerNum () + "  IP=" + Networking.GetPrivateIP ());

		// Send requests
		SendPlayerInfo ();
	}

	public virtual void OnApplicationQuit ()
	{
		applicationIsQuiting = true;
	}

	public virtual void OnDestroy ()
	{
		// Missions are ended only when a level was actually loaded, so leaving from the lobby
		// skips this.
		if (levelLoaded) {
			Player.EndMultiMission ();
			PlayerMulti.EndMultiMission ();
		}

		// Runs whether the object was destroyed directly or through ShutdownNetwork; in the second
		// case instance is already null here, so the graceful branch runs.
		ShutdownNetwork ();

		// ShutdownNetwork for server destroys the Multiplayer stuff...
		if (!MultiplayerSession.instance)
			Application.runInBackground = false;

		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Tears down networking by one of three paths: an immediate Networking destroy while the
	/// application is quitting, destroying the game object when an instance exists, or a graceful
	/// network shutdown when none does.
	/// </summary>
	public static void ShutdownNetwork ()
	{
		if (!Networking.Instance)
			return;

		// Unity might destroy the network object before the game object.
		// In this case, call Destroy instead of GracefulDestroy to avoid 
		// crash a the game end.
		// Check called only here because here is the only place that we can't
		// use StartCorotuine
		if (instance && instance.applicationIsQuiting)
			Networking.Instance.Destroy ();
		 else if (instance) {
			// instance can be null if an multiplayerGame was created and quickly ended
			GameObject go = instance.gameObject;
			// Clearing instance before Destroy matters: Unity's Destroy is deferred, so OnDestroy
			// later calls back into this method with instance null and reaches the GracefulDestroy
			// branch instead of trying to destroy the object again.
			instance = null;
			Destroy (go);
		} else {
			// A nested call made while GracefulDestroy is running returns at once instead of
			// starting a second shutdown.
			if (insideShutdown)
				return;
			// Event_destroyedSession also reads this flag to avoid showing the disconnected
			// message box during a deliberate shutdown.
			insideShutdown = true; // avoid multiple calls if mission is not started

			DevConsole.Log ("MultiplayerGame.ShutdownNetwork");
			Networking.Instance.GracefulDestroy ();

			insideShutdown = false;
		}
	}

	// Call after instantiating
	public virtual void Init (MultiplayerGameConfig config)
	{
		// Must run after Awake, because the local player entry created there receives the ship and
		// the name. It also runs before Start, so the first SendPlayerInfo already carries them.
		DevConsole.Log ("MultiplayerGame.Init");

		gameConfig = new MultiplayerGameConfig ();
		gameConfig.Copy (config);

		// Tells the lobby to refresh its player view now that a config exists.
		if (MultiplayerSession.instance)
			MultiplayerSession.instance.OnGameChangedPlayers ();

		// MultiplayerGameConfig.localPlayerShip was received using PlayerPrefs.Start,
		// what isn't reliable if player doesn't have a ship selected.
		// The localPlayerShip is copied to player.selectedShips here,
		// and later LoadingLevel can to its job.
		if (gameConfig.localPlayerShip != null && gameConfig.localPlayerShip.uid >= 0) {
			MultiplayerShipInfo p = new MultiplayerShipInfo ();
			p.Copy (gameConfig.localPlayerShip);
			GetLocalPlayer ().selectedShips.Add (p);
		}

		if (GetLocalPlayer () != null)
			GetLocalPlayer ().name = gameConfig.localPlayerName;
	}


	public virtual List<MultiplayerPlayer> GetPlayers ()
	{
		return players;
	}

	public virtual MultiplayerGameConfig GetGameConfig ()
	{
		return gameConfig;
	}

	/// <summary>
	/// Linear search that returns the first entry with this network number, or null. Numbers stay
	/// unique because SetPlayerInfo only adds a player when none is found.
	/// </summary>
	public virtual MultiplayerPlayer FindPlayer (int num)
	{
		for (int i = 0; i < players.Count; i++)
			if (players [i].networkNum == num)
				return players [i];
		return null;
	}

	public virtual MultiplayerPlayer FindPlayerByParty (eParty p)
	{
		for (int i = 0; i < players.Count; i++)
			if (players [i].party == p)
				return players [i];
		return null;
	}

	/// <summary>
	/// Returns null once the local entry is gone, so callers below check for null.
	/// </summary>
	public virtual MultiplayerPlayer GetLocalPlayer ()
	{
		return FindPlayer (LocalPlayerNum ());
	}

	/// <summary>
	/// OnChangedLocalPlayer may turn readiness back off at once when no ship is selected.
	/// </summary>
	public virtual void SetLocalPlayerReady (bool ready)
	{
		MultiplayerPlayer p = GetLocalPlayer ();
		if (p != null) {
			p.isReady = ready;
			OnChangedLocalPlayer (); // send new info
		}
	}

	public virtual bool IsLocalPlayerReady ()
	{
		MultiplayerPlayer p = GetLocalPlayer ();
		return p != null && p.isReady;
	}

	public virtual int GetLocalPlayerSelectedShipsCount ()
	{
		MultiplayerPlayer p = GetLocalPlayer ();
		return p == null ? 0 : p.selectedShips.Count;
	}

	// list of selected ships are sorted crescently by idx
	// param uid is used inside PlayerMulti::Start. See MultiplayerShipInfo::save.
	public virtual void SetLocalPlayerSelectedShip (bool selected, global::eShipType type, int idx, int uid, string save)
	{
		MultiplayerPlayer p = GetLocalPlayer ();
		if (p == null)
			return;
		// A ship is identified by type plus local index. Deselecting removes it and sends;
		// selecting one that is already in the list returns without sending anything.
		for (int i = 0; i < p.selectedShips.Count; i++)
			if (p.selectedShips [i].type == type && p.selectedShips [i].localIndex == idx) {
				if (!selected) {
					p.selectedShips.RemoveAt (i);
					OnChangedLocalPlayer (); // send new info
				}
				return;
			}
		if (selected) {
			int add;
			// Keeps the list sorted by localIndex. Example: with indices [1, 4], adding index 3
			// stops at position 1 and gives [1, 3, 4]; adding index 7 runs past the end and is
			// appended.
			for (add = 0; add < p.selectedShips.Count; add++)
				if (idx < p.selectedShips [add].localIndex) {
					break;
				}
			MultiplayerShipInfo info = new MultiplayerShipInfo ();
			info.type = type;
			info.localIndex = idx;
			info.uid = uid;
			info.save = save;
			if (add < p.selectedShips.Count)
				p.selectedShips.Insert (add, info);
			else
				p.selectedShips.Add (info);
			OnChangedLocalPlayer (); // send new info
		}
	}

	/// <summary>
	/// An empty list counts as all ready; StartGame adds its own check that more than one player is
	/// present.
	/// </summary>
	public virtual bool AreAllPlayersReady ()
	{
		for (int i = 0; i < players.Count; i++)
			if (!players [i].isReady)
				return false;
		return true;
	}

	/// <summary>
	/// Both parties must belong to listed players; a party held by no player, such as any
	/// non-player party, is never an enemy here even if the other party is listed.
	/// </summary>
	public virtual bool ArePartiesEnemies (eParty party1, eParty party2)
	{
		MultiplayerTeam team1 = MultiplayerTeam.TeamA;
		bool found1 = false;
		MultiplayerTeam team2 = MultiplayerTeam.TeamA;
		bool found2 = false;
		for (int i = 0; i < players.Count; i++) {
			if (players [i].party == party1) {
				team1 = players [i].team;
				found1 = true;
			}
			if (players [i].party == party2) {
				team2 = players [i].team;
				found2 = true;
			}
		}
		return found1 && found2 && team1 != team2;
	}

	public virtual int CountPlayersInTeam (MultiplayerTeam team)
	{
		int count = 0;
		for (int i = 0; i < players.Count; i++)
			if (players [i].team == team)
				count++;
		return count;
	}

	/// <summary>
	/// Variant that also broadcasts the change.
	/// </summary>
	public virtual bool UpdateEmptyTeam (MultiplayerPlayer exceptPlayer)
	{
		return UpdateEmptyTeam (exceptPlayer, true);
	}

	// while there is empty team, set a player to this team
	// (except for a player if specified)
	// return false if all ok
	public virtual bool UpdateEmptyTeam (MultiplayerPlayer exceptPlayer, bool sendChanges)
	{
		// Returns false when both teams have members or only one player exists. Otherwise it moves
		// one player into the empty team, searching from the end of the list and skipping
		// exceptPlayer and players already in that team. Example: the host excepted, A=[host, p1,
		// p2], B empty, so p2 moves to B. It returns true even when no player could be moved.
		int countA = CountPlayersInTeam (MultiplayerTeam.TeamA);
		int countB = CountPlayersInTeam (MultiplayerTeam.TeamB);
		if (countA > 0 && countB > 0 || GetPlayers ().Count == 1)
			return false;
		MultiplayerTeam team = countA == 0 ? MultiplayerTeam.TeamA : MultiplayerTeam.TeamB;

		for (int i = players.Count - 1; i >= 0; i--) {
			if (players [i] != exceptPlayer && players [i].team != team) {
				// updateEmpty is false so that SetPlayerTeam does not call back into
				// UpdateEmptyTeam; at most one player moves per call.
				SetPlayerTeam (players [i].networkNum, team, false, sendChanges);
				break;
			}
		}
		// if didn't changed nothing to avoid infinite loop
		return true;
	}

	// Call after host accept a new player
	// New player team: select a team with less players, if player joinned
	// in the middle of two teams, select team B
	public virtual void UpdateNewPlayerTeam (MultiplayerPlayer player, bool sendChanges)
	{
		// The host is the excepted player. When the empty-team step reports a change, the
		// balancing below is skipped.
		if (UpdateEmptyTeam (GetLocalPlayer (), sendChanges))
			return;
		int countA = CountPlayersInTeam (MultiplayerTeam.TeamA);
		int countB = CountPlayersInTeam (MultiplayerTeam.TeamB);
		// The new player changes team only when its own team leads by two or more. Example: A=3,
		// B=1, new player in A gives 3-1=2, so it moves to B; A=2, B=1 leaves it in A.
		if (player.team == MultiplayerTeam.TeamA) {
			if (countA - countB > 1)
				SetPlayerTeam (player.networkNum, MultiplayerTeam.TeamB, false, sendChanges);
		} else {
			if (countB - countA > 1)
				SetPlayerTeam (player.networkNum, MultiplayerTeam.TeamA, false, sendChanges);
		}
	}

	/// <summary>
	/// A client alone in its team cannot leave it; the host may leave and then refills the emptied
	/// team through UpdateEmptyTeam, excluding itself.
	/// </summary>
	public virtual void SetLocalPlayerTeam (MultiplayerTeam team)
	{
		MultiplayerPlayer p = GetLocalPlayer ();
		if (p != null) {
			// Client can't change team if he is the only in current team
			if (IsClient () && CountPlayersInTeam (p.team) == 1)
				return;
			p.team = team;
			OnChangedLocalPlayer (); // send new info
			if (IsServer ())
				UpdateEmptyTeam (p);
		}
	}

	/// <summary>
	/// Variant that rebalances empty teams on the host and sends the change.
	/// </summary>
	public virtual void SetPlayerTeam (int networkNum, MultiplayerTeam team)
	{
		SetPlayerTeam (networkNum, team, true, true);
	}

	// Server includes UpdateEmptyTeam() after SetPlayerTeam()
	public virtual void SetPlayerTeam (int networkNum, MultiplayerTeam team, bool updateEmpty, bool sendChanges)
	{
		// Client can only change own team, host can modify all
		if (networkNum != LocalPlayerNum () && !IsServer ())
			return;
		// Clients reach this point only for their own entry; the host may change any player.
		MultiplayerPlayer player = FindPlayer (networkNum);
		if (player != null) {
			player.team = team;
			// A change to the local player goes through OnChangedLocalPlayer; a change to another
			// player can only happen on the host, which rebroadcasts the whole list.
			if (sendChanges) {
				if (networkNum == LocalPlayerNum ())
					OnChangedLocalPlayer (); // send new info
				else
					SendPlayerInfo (); // updates others
			}
			if (MultiplayerSession.instance) // else it is inside MultiplayerLevelLoader
				MultiplayerSession.instance.OnGameChangedPlayers ();
			// The changed player is excluded, so the team just picked is not undone.
			if (updateEmpty && IsServer ())
				UpdateEmptyTeam (player);
		}
	}

	// When user click a ship or ready, we have to update GUI and send info
	public virtual void OnChangedLocalPlayer ()
	{
		// If the player is ready with no ships, SetLocalPlayerReady(false) calls back in here; on
		// that second pass readiness is false, so it sends the info and the recursion stops after
		// one level. The lobby refresh therefore runs twice in that case.
		if (IsLocalPlayerReady () && GetLocalPlayerSelectedShipsCount () == 0)
			SetLocalPlayerReady (false);
		else
			SendPlayerInfo (); // sends new info and updates myself
		if (MultiplayerSession.instance)
			MultiplayerSession.instance.OnGameChangedPlayers ();
	}

	/// <summary>
	/// Hands out parties again from list order on every host broadcast: team A takes from the low
	/// end of the range and team B from the high end, so the two teams never share a party.
	/// </summary>
	public virtual void UpdateParties ()
	{
		int i;

		List<eParty> availableParties = new List<eParty> ();
		// 0..16 NPC, 16..32 IAS
		int maxPlayers = MultiplayerConfig.playersCount [MultiplayerConfig.playersCount.Length - 1];
		// Example: if the last entry of playersCount is 4, the range is netPlayer1 to
		// netPlayer1+3, and players [A, B, A] get netPlayer1, netPlayer1+3 and netPlayer1+1.
		for (i = 0; i < maxPlayers; i++)
			availableParties.Add (eParty.netPlayer1 + i);
			

		for (i = 0; i < players.Count; i++) {
			// no more parties available for remote player, assign host party ?
			if (availableParties.Count == 0) {
				Debug.LogError ("too many players");
				// When the range runs out, the extra players share netPlayer1 with whoever already
				// holds it.
				players [i].party = eParty.netPlayer1;
			} else if (players [i].team == MultiplayerTeam.TeamA) {
				players [i].party = availableParties [0];
				availableParties.RemoveAt (0);
			} else {
				players [i].party = availableParties [availableParties.Count - 1];
				availableParties.RemoveAt (availableParties.Count - 1);
			}
		}
	}

	/// <summary>
	/// Called only from Start.
	/// </summary>
	void RegisterEvents ()
	{
		DevConsole.Log ("Net: RegisterEvents");
		Networking.Instance.destroyingNetworking += Event_destroyingNetworking;
		Networking.Instance.destroyedNetworking += Event_destroyedNetworking;
		Networking.Instance.destroyedSession += Event_destroyedSession;
		Networking.Instance.customLog += Event_customLog;
		Networking.Instance.receivePacket += Event_receivePacket;
		Networking.Instance.joinSessionCompleted += Event_joinSessionCompleted;
		Networking.Instance.playerJoined += Event_playerJoined;
		Networking.Instance.playerDisconnected += Event_playerDisconnected;
		Networking.Instance.receivedMasterServerSession += Event_receivedMasterServerSession;
		Networking.Instance.finishedReceiveMasterServerSessions += Event_finishedReceiveMasterServerSessions;
	}

	// SHUTTING DOWN
	void Event_destroyingNetworking ()
	{
		DevConsole.Log ("Game received Event_destroyingNetworking");
	}

	void Event_destroyedNetworking ()
	{
		DevConsole.Log ("Game received Event_destroyedNetworking");
	}

	// Abort without save
	public virtual void Event_destroyedSession (NetSession destroyedSession, SessionDestroyCause cause)
	{
		// The session is cleared whatever the cause, so all later sends are skipped.
		DevConsole.Log ("Game received Event_destroyedSession cause=" + cause);
		if (destroyedSession != session)
			Debug.LogError ("Game (destroyedSession != session)");
		session = null;
		switch (cause) {
		case SessionDestroyCause.ClientLeft:
		case SessionDestroyCause.ServerLeft:
			break;
		case SessionDestroyCause.JoinSessionFailedTimeout:
			Debug.LogError ("JoinSessionFailedTimeout shouldn't be received here");
			break;
		case SessionDestroyCause.JoinSessionFailedMaxPlayersInSession:
			Debug.LogError ("JoinSessionFailedMaxPlayersInSession shouldn't be received here");
			break;
		// The message only shows for a client inside a loaded level, outside a deliberate shutdown
		// and when no victory or defeat window is open. Closing it returns to base through
		// OnClosedDisconnectedMessage.
		case SessionDestroyCause.ClientDisconnected:
		case SessionDestroyCause.ServerQuitByGUI:
			if (levelLoaded && !IsServer () && !insideShutdown && !Mission_UI.IsVictoryOrDefeatWindowVisible ())
				Mission_UI.MessageBox (Trl.Get ("tNetDisconnedtedFromServerInGame"), false, new Mission_UI.BoolCallable (OnClosedDisconnectedMessage));
			break;
		}
	}

	void Event_joinSessionCompleted (NetSession session)
	{
		DevConsole.Log ("Game received Event_joinSessionCompleted");
	}

	void Event_playerJoined (NetSession session, short playerID)
	{
		DevConsole.Log ("Game received Event_playerJoined playerID=" + playerID);
	}

	void Event_playerDisconnected (NetSession session, short playerID, SessionDestroyCause cause)
	{
		DevConsole.Log ("Game received Event_playerDisconnected playerID=" + playerID + " cause=" + cause);
		// Removes the player locally along with its party's ships. If an OnRemovedPlayer packet
		// already removed it, the loop finds nothing.
		int playerNum = playerID;
		for (int i = 0; i < players.Count; i++)
			if (players [i].networkNum == playerNum) {
				if (levelLoaded && !Mission_UI.IsVictoryOrDefeatWindowVisible ())
					Mission_UI.MessageInfo (Trl.GetFormat ("tNetPlayerLeftInGame",players [i].name), 4, true);
				ShipsManager.RemovePartyShips (players [i].party);
				players.RemoveAt (i);
				break;
			}
		// The host tells clients to drop the player, then rebroadcasts the list so parties and
		// teams are recalculated without it.
		if (IsServer ()) {
			DevConsole.Log ("  sending OnRemovedPlayer " + playerNum);
			sendStream.ClearWrite (playerNum);
			if (session != null)
				session.SendR (SendTarget.All, (short)MultiplayerMessages.OnRemovedPlayer, sendStream);
		}
		if (IsServer ()) {
			SendPlayerInfo ();
			if (MultiplayerSession.instance)
				MultiplayerSession.instance.OnGameChangedPlayers ();
		}
	}

	void Event_customLog (DebugLevel level, string log)
	{
		// Forwards only network log levels up to System2, and only while the console is logging.
		if (DevConsole.IsLogging () && level <= DebugLevel.System2)
			DevConsole.Log (log);
	}

	void Event_receivedMasterServerSession (NetSessionInfo session)
	{
		DevConsole.Log ("Game received Event_receivedMasterServerSession");
	}

	void Event_finishedReceiveMasterServerSessions (bool timeout, bool haveMoreSessions, int versionDiff)
	{
		DevConsole.Log ("Game received Event_finishedReceiveMasterServerSessions");
	}

	void Event_receivePacket (NetSession session, short fromPlayerID, sbyte fromChannelID, short packetType, byte[] data)
	{
		// Each handler must read exactly the fields its sender wrote, in the same order. Packet
		// types not listed in the switch are read by nothing and ignored.
		recvStream.Attach (data);
		switch (packetType) {
		case (short)MultiplayerMessages.SetPlayerInfo:
			Receive_SetPlayerInfo (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetGameConfig:
			Receive_SetGameConfig (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.LoadLevel:
			Receive_LoadLevel (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.OnSetControlledShip:
			Receive_OnSetControlledShip (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.OnRemovedPlayer:
			Receive_OnRemovedPlayer (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerStartingLevel:
			Receive_SetPlayerStartingLevel (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerEventsPacket:
			Receive_SetPlayerEventsPacket (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerPositionsPacket:
			Receive_SetPlayerPositionsPacket (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerLostShips:
			Receive_SetPlayerLostShips (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerDefeat:
			Receive_SetPlayerDefeat (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetPlayerVictory:
			Receive_SetPlayerVictory (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetThrowBarrel:
			Receive_SetThrowBarrel (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetDestroyedShip:
			Receive_SetDestroyedShip (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetDestroyedBarrelTrap:
			Receive_SetDestroyedBarrelTrap (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.SetUsesRum:
			Receive_SetUsesRum (fromPlayerID, recvStream);
			break;
		case (short)MultiplayerMessages.MoveMortar:
			Receive_MoveMortar (fromPlayerID, recvStream);
			break;
		}
		// Detaching releases the packet data so the next packet can attach its own.
		recvStream.Detach ();
	}

	void OnClosedDisconnectedMessage (bool result)
	{
		// Runs as a coroutine on this object, so the object must still be alive when the box
		// closes.
		StartCoroutine (Mission_UI.Instance ().BackFromMissionToBase ());
	}

	public virtual void SendPlayerInfo () // only using SendTarget.All at this time
	{
		// The host first reassigns parties, then sends every player's entry and the config.
		// Clients that receive these do not send anything back, which avoids an echo loop between
		// peers.
		if (IsServer ()) {
			// Updates parties for changes in all list of players
			UpdateParties ();
			// Send all data
			for (int i = 0; i < players.Count; i++)
				SendPlayerInfo (players [i], SendTarget.All);
			if (gameConfig != null)
				SendGameConfig (gameConfig, SendTarget.All);
		} else {
			// A client reports only its own entry, and only to the host.
			MultiplayerPlayer player = GetLocalPlayer ();
			if (player != null)
				SendPlayerInfo (player, SendTarget.Host);
		}
	}

	public virtual void SendPlayerInfo (MultiplayerPlayer player, SendTarget sendTarget)
	{
		// Encodes ships as type|localIndex|uid|save entries joined by ';'. Example: two ships give
		// "2|0|5|a;3|1|-1|b". A save string that contains ';' or '|' splits into the wrong number
		// of fields on the receiver, and that entry is skipped.
		string ships = string.Empty;
		for (int i = 0; i < player.selectedShips.Count; i++) {
			if (ships.Length > 0)
				ships += ';';
			ships += "" + (int)player.selectedShips [i].type + '|' + player.selectedShips [i].localIndex
			+ '|' + player.selectedShips [i].uid + '|' + player.selectedShips [i].save;
		}
		// holdRand is sent as an int and cast back to uint by the receiver, so all 32 bits arrive
		// unchanged.
		int hr = (int)player.holdRand;
		DevConsole.Log ("Send SetPlayerInfo " + player.networkNum + " " + player.name + " " + player.party
		+ " " + player.team + " " + ships + " " + player.isReady + " " + player.holdRand);
		// Field order: number, name, party, team, ships, ready, holdRand. Receive_SetPlayerInfo
		// reads them in the same order.
		sendStream.ClearWrite (player.networkNum, player.name, (int)player.party,
			(int)player.team, ships, player.isReady, hr);
		if (session != null)
			session.SendR (sendTarget, (short)MultiplayerMessages.SetPlayerInfo, sendStream);
	}

	public virtual void Receive_SetPlayerInfo (short fromPlayerID, NetByteStream stream)
	{
		int num = stream.Read<int> ();
		string name = stream.Read<string> ();
		int party = stream.Read<int> ();
		int team = stream.Read<int> ();
		string selectedShips = stream.Read<string> ();
		bool isReady = stream.Read<bool> ();
		int holdRand = stream.Read<int> ();

		// Clients only send their own info to the host
		if (IsServer () && num != fromPlayerID) {
			DevConsole.Log ("ignored SetPlayerInfo " + num + " from player " + fromPlayerID);
			return;
		}

		SetPlayerInfo (num, name, party, team, selectedShips, isReady, holdRand);
	}

	public virtual void SetPlayerInfo (int networkNum, string name, int party, int team, string selectedShips, bool isReady, int holdRand)
	{
		DevConsole.Log ("received SetPlayerInfo " + networkNum + " " + name + " "
		+ party + " " + team + " " + selectedShips + " " + isReady + " " + holdRand);
		int i;
		MultiplayerPlayer player = FindPlayer (networkNum);
		bool newPlayer = false;
		// A player not seen before is inserted before the first entry with a higher network
		// number, which keeps the list in networkNum order after the local entry.
		if (player == null) {
			// ordered by networkNum
			player = new MultiplayerPlayer ();
			player.networkNum = networkNum;
			for (i = 0; i < players.Count; i++)
				if (networkNum < players [i].networkNum)
					break;
			if (i < players.Count)
				players.Insert (i, player);
			else
				players.Add (player);
			newPlayer = true;
		}
		player.name = name;
		player.party = (eParty)party;
		player.team = (MultiplayerTeam)team;
		player.isReady = isReady;

		player.holdRand = (uint)holdRand;

		// The ship list is rebuilt entirely from the string; an empty string leaves the player
		// with no ships.
		player.selectedShips.Clear ();
		if (selectedShips.Length > 0) {
			string[] ss = selectedShips.Split (";" [0]);
			for (i = 0; i < ss.Length; i++) {
				string[] single = ss [i].Split ("|" [0]);
				// Entries that do not split into exactly four fields are dropped.
				if (single.Length == 4) {
					MultiplayerShipInfo mpInfo = new MultiplayerShipInfo ();
					mpInfo.type = (eShipType)int.Parse (single [0]);
					mpInfo.localIndex = int.Parse (single [1]);
					mpInfo.uid = int.Parse (single [2]);
					mpInfo.save = single [3];
					player.selectedShips.Add (mpInfo);
				}
			}
		}
		if (MultiplayerSession.instance)
			MultiplayerSession.instance.OnGameChangedPlayers ();
		// Only the host places a new player in a team and then rebroadcasts. The team is set with
		// sendChanges false because the SendPlayerInfo call below already sends everything.
		if (IsServer ()) {
			if (newPlayer)
				UpdateNewPlayerTeam (player, false);
			SendPlayerInfo ();
		}
	}

	public virtual void SendGameConfig (MultiplayerGameConfig config, SendTarget sendTarget)
	{
		DevConsole.Log ("SendGameConfig " + config.hour + " "
		+ config.map + " " + config.playersCount + " " + config.gameType + " " + config.onlyLANSession);
		// Field order: hour, map, playersCount, gameType, onlyLANSession. Receive_SetGameConfig
		// reads them in the same order.
		sendStream.ClearWrite (config.hour, config.map,
			config.playersCount, (int)config.gameType, config.onlyLANSession);
		if (session != null)
			session.SendR (sendTarget, (short)MultiplayerMessages.SetGameConfig, sendStream);
	}

	public virtual void Receive_SetGameConfig (short fromPlayerID, NetByteStream stream)
	{
		int hour = stream.Read<int> ();
		int map = stream.Read<int> ();
		int playersCount = stream.Read<int> ();
		int gameType = stream.Read<int> ();
		bool onlyLANSession = stream.Read<bool> ();

		SetGameConfig (hour, map, playersCount, gameType, onlyLANSession);
	}

	/// <summary>
	/// Creates the config when a client receives one before Init, and otherwise overwrites only
	/// these five fields.
	/// </summary>
	public virtual void SetGameConfig (int hour, int map, int playersCount, int gameType, bool onlyLANSession)
	{
		if (gameConfig == null)
			gameConfig = new MultiplayerGameConfig ();
		gameConfig.hour = hour;
		gameConfig.map = map;
		gameConfig.playersCount = playersCount;
		gameConfig.gameType = (eMultiGameType)gameType;
		gameConfig.onlyLANSession = onlyLANSession;
		DevConsole.Log ("Received gameConfig " + gameConfig.hour + " "
		+ gameConfig.map + " " + gameConfig.playersCount + " " + gameConfig.gameType + " " + gameConfig.onlyLANSession);
	}

	// Rand only for the player networkNum
	public virtual int Rand (int networkNum)
	{
		// Each player has its own generator, advanced only by calls for that player; an unknown
		// player gives 0 and nothing advances.
		MultiplayerPlayer player = FindPlayer (networkNum);
		if (player == null)
			return 0;
		// Multiplies, adds, wraps in 32 bits, then keeps bits 16 to 30, so results lie in
		// 0..32767. Example: holdRand 0 becomes 2531011, and 2531011 >> 16 = 38, so the result is
		// 38.
		player.holdRand = player.holdRand * 214013U + 2531011U;
		return (int)((player.holdRand >> 16) & 0x7fff);
	}

	// Rand only for the holdRand for common ships
	public virtual int Rand ()
	{
		// Same step on the common state that LoadLevel seeds; peers match only if they call it in
		// the same order.
		holdRand = holdRand * 214013U + 2531011U;
		return (int)((holdRand >> 16) & 0x7fff);
	}

	public virtual void StartGame ()
	{
		// Needs everyone ready and at least two players. Only the host acts below; on a client
		// this method does nothing.
		if (!AreAllPlayersReady ())
			return;
		if (players.Count <= 1)
			return;
		if (IsServer ()) {
			// disable new players and create missions
			if (session != null)
				session.DisableNewPlayers ();
			loadingLevel = true;
			// One random seed is sent to every peer so that Rand() produces the same values
			// everywhere.
			int random = UnityEngine.Random.Range (0, 32767);

			// The host does not call LoadLevel itself here, so its own level load depends on the
			// AllInclusive send reaching it as well.
			sendStream.ClearWrite (LoadingLevel.levelGame, random);
			if (session != null)
				session.SendR (SendTarget.AllInclusive, (short)MultiplayerMessages.LoadLevel, sendStream);
		}
	}

	public virtual void Receive_LoadLevel (short fromPlayerID, NetByteStream stream)
	{
		string levelName = stream.Read<string> ();
		int rand = stream.Read<int> ();
		LoadLevel (levelName, rand);
	}

	public virtual void LoadLevel (string level, int rand)
	{
		DevConsole.Clear ();
		// The common generator is seeded before loading, so objects created during the load
		// already share its sequence.
		holdRand = (uint)rand;
		loadingLevel = true;
		// waiting to set gameStarted
		LoadingLevel.LoadLevel (level, true, AfterLoadLevelCallback);
	}

	public virtual void AfterLoadLevelCallback ()
	{
		// notify all objects that all objects are loaded
		GameObject[] gos = (GameObject[])FindObjectsOfType (typeof(GameObject));
		// Every GameObject in the scene gets the message; DontRequireReceiver means objects
		// without the method cause no error.
		for (int i = 0, imax = gos.Length; i < imax; i++)
			gos [i].SendMessage ("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
		loadingLevel = false;
		// From here on, Update starts StepSendStartingLevel.
		levelLoaded = true;
		StartCoroutine (ShowWaitingForOtherPlayersInfo ());
	}

	public virtual IEnumerator ShowWaitingForOtherPlayersInfo ()
	{
		yield return new WaitForSeconds (0.5f);
		// The message shows only if the game has not started during the half-second wait;
		// StepSendStartingLevel clears it once the game starts.
		if (!gameStarted) {
			Mission_UI.MessageInfo (Trl.Get ("tNetStartWaitingForOtherPlayers"), 0, false);
			showingWaitForOtherPlayersInfo = true;
		}
	}

	// We may have receive a gameStarted packet after some StepSendStartingLevel
	public virtual void StepSendStartingLevel ()
	{
		// Resends the local step every 0.3 s until the game starts, so a lost packet is replaced
		// by the next one.
		if (levelLoaded && !gameStarted && Time.time - startingLastPackedTime > 0.3f) {
			startingLastPackedTime = Time.time;
			// Level is loaded, send to all that we are loaded
			int nextStep = 2; // SetStartingLevel.levelGameStarted
			// Step 1 is sent while any other player is still below 1. Example: remotes at 1 and 0
			// give step 1; once the second one's packet sets it to 1 or 2, the next send is step
			// 2.
			for (int i = 0; i < players.Count; i++)
				if (players [i].networkNum != LocalPlayerNum () && players [i].startingLevel < 1) {
					nextStep = 1; // SetStartingLevel.levelLoaded
					break;
				}
			sendStream.ClearWrite (LocalPlayerNum (), nextStep);
			if (session != null)
				session.SendR (SendTarget.All, (short)MultiplayerMessages.SetPlayerStartingLevel, sendStream);
			// A peer starts as soon as it has seen every other peer loaded. Those peers keep
			// sending until they start as well.
			if (nextStep == 2) {
				// can't depend on receive_packet because
				// we may have received the last packet already
				DevConsole.Log ("Set gameStarted");
				gameStarted = true;
				if (showingWaitForOtherPlayersInfo) {
					showingWaitForOtherPlayersInfo = false;
					Mission_UI.MessageInfo (string.Empty, 0, false);
				}
			}
		}
	}

	public virtual void Update ()
	{
		// Starting-level messages come first, so a game that starts this frame already sends its
		// packets and controlled ship in the same Update.
		StepSendStartingLevel ();
		StepSendGamePackets ();
		StepControlledShip ();
	}

	// When the mission is loaded we don't have the multiplayerID for our ship.
	public virtual void StepControlledShip ()
	{
		if (!gameStarted)
			return;
		// Sends only when the ship reference changes; no ship, or a destroyed one, is sent as -1.
		if (ShipControl.GetShip () != lastControlledShip) {
			lastControlledShip = ShipControl.GetShip ();
			sendStream.ClearWrite (LocalPlayerNum (), lastControlledShip ? lastControlledShip.multiplayerID : -1);
			if (session != null)
				session.SendR (SendTarget.AllInclusive, (short)MultiplayerMessages.OnSetControlledShip, sendStream);
		}
	}

	public virtual void Receive_OnSetControlledShip (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		int shipID = stream.Read<int> ();
		OnSetControlledShip (playerNum, shipID);
	}

	/// <summary>
	/// Only stores the id; GetPlayerControlledShip resolves it to a ship when asked.
	/// </summary>
	public virtual void OnSetControlledShip (int playerNum, int shipID)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player != null)
			player.controlledShipMultiplayerID = shipID;
	}

	public virtual Ship GetPlayerControlledShip (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return null;
		// A ship is looked up by its owner's party plus its multiplayer id.
		return ShipsManager.FindMultiplayerShip (player.party, player.controlledShipMultiplayerID);
	}

	public virtual void Receive_OnRemovedPlayer (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		OnRemovedPlayer (playerNum);
	}

	// This packet is only sent when the player leaves the session properly.
	// See Event_playerDisconnected
	public virtual void OnRemovedPlayer (int playerNum)
	{
		// Same removal as Event_playerDisconnected; whichever arrives second finds nothing to
		// remove.
		DevConsole.Log ("OnRemovedPlayer " + playerNum);
		for (int i = 0; i < players.Count; i++)
			if (players [i].networkNum == playerNum) {
				if (levelLoaded && !Mission_UI.IsVictoryOrDefeatWindowVisible ())
					Mission_UI.MessageInfo (Trl.GetFormat ("tNetPlayerLeftInGame",players [i].name), 4, true);
				ShipsManager.RemovePartyShips (players [i].party);
				players.RemoveAt (i);
				break;
			}
	}

	// To avoid packets loss, everybody will send this packet peridiocally.
	// When client receives the message "game can be started", no need to send anymore.
	public virtual void Receive_SetPlayerStartingLevel (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		int startingLevel = stream.Read<int> ();
		SetPlayerStartingLevel (playerNum, startingLevel);
	}

	/// <summary>
	/// Stores the step the sender reported; StepSendStartingLevel compares it with 1.
	/// </summary>
	public virtual void SetPlayerStartingLevel (int playerNum, int startingLevel)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		// If player is not found can only means 2 things:
		//  - the receive packet is delayed, all remaning players disconnected and the packet was lost
		//  - this is a old packet from the session (level loading while the server load, probably)
		if (player != null)
			player.startingLevel = startingLevel;
	}

	// Sends all events between two killings (policy by default), periodically
	// Sends all position packets, see PlayerMulti:Update
	public virtual void StepSendGamePackets ()
	{
		// Events are sent reliably at most once per sendGamePacketsRatio seconds, and only when
		// there is something to send.
		if (gameStarted && Time.time - lastEventsPacketTime > MultiplayerConfig.sendGamePacketsRatio) {
			lastEventsPacketTime = Time.time;
			string packet = PlayerMulti.GetPacketEvents ();
			if (!string.IsNullOrEmpty (packet) && packet.Length > 0) {
				sendStream.ClearWrite (LocalPlayerNum (), packet);
				if (session != null)
					session.SendR (SendTarget.All, (short)MultiplayerMessages.SetPlayerEventsPacket, sendStream);
			}
		}
		// Positions go out every frame through SendUO with a growing counter, so the receiver can
		// discard old ones.
		if (gameStarted) {
			string packet = PlayerMulti.GetPacketPositions ();
			if (!string.IsNullOrEmpty (packet) && packet.Length > 0) {
				lastPositionPacketNum++;
				sendStream.ClearWrite (LocalPlayerNum (), lastPositionPacketNum, packet);
				if (session != null)
					session.SendUO (SendTarget.All, (short)MultiplayerMessages.SetPlayerPositionsPacket, sendStream);
			}
		}
	}

	public virtual void Receive_SetPlayerEventsPacket (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		string packetEvents = stream.Read<string> ();
		SetPlayerEventsPacket (playerNum, packetEvents);
	}

	public virtual void SetPlayerEventsPacket (int playerNum, string packetEvents)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player != null && packetEvents.Length > 0)
			PlayerMulti.SetPacketEvents (player.party, packetEvents);
	}

	public virtual void Receive_SetPlayerPositionsPacket (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		int packetNum = stream.Read<int> ();
		string packetPositions = stream.Read<string> ();
		SetPlayerPositionsPacket (playerNum, packetNum, packetPositions);
	}

	public virtual void SetPlayerPositionsPacket (int playerNum, int packetNum, string packetPositions)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		// Only packets newer than the last one accepted from that player are applied. Example:
		// last accepted 10, so 9 or a second 10 is dropped and 11 is applied.
		if (player != null && packetNum > player.lastPositionPacketNum && packetPositions.Length > 0) {
			player.lastPositionPacketNum = packetNum;
			PlayerMulti.SetPacketPosition (player.party, packetPositions);
		}
	}

	public virtual bool IsLocalPlayerLostShips ()
	{
		MultiplayerPlayer player = GetLocalPlayer ();
		return player != null ? player.lostShips : false;
	}

	/// <summary>
	/// Returns the controlled ship of the first other player in the local player's own team who has
	/// neither lost their ships nor been defeated, or null if there is none.
	/// </summary>
	public virtual Ship GetOtherTeamShipToFollow ()
	{
		MultiplayerPlayer player = GetLocalPlayer ();
		if (player == null)
			return null;
		for (int i = 0; i < players.Count; i++) {
			if (players [i] == player || players [i].team != player.team)
				continue;
			if (players [i].lostShips || players [i].defeat)
				continue;
			Ship ship = GetPlayerControlledShip (players [i].networkNum);
			if (ship) 
				return ship;
		}
		return null;
	}

	/// <summary>
	/// Does not change state here. The flag is set in SetPlayerLostShips when the AllInclusive
	/// message comes back, so every peer, this one included, updates in the same way.
	/// </summary>
	public virtual void OnPlayerLostShips (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		if (player.lostShips || player.defeat || player.victory)
			return;
		sendStream.ClearWrite (playerNum);
		if (session != null)
			session.SendR (SendTarget.AllInclusive, (short)MultiplayerMessages.SetPlayerLostShips, sendStream);
	}

	public virtual void Receive_SetPlayerLostShips (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		SetPlayerLostShips (playerNum);
	}

	public virtual void SetPlayerLostShips (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		// Players who already lost their ships, won or were defeated are ignored, so repeated
		// messages have no effect.
		if (player.lostShips || player.defeat || player.victory)
			return;
		player.lostShips = true;
		// multiplayer UI
		if (player == GetLocalPlayer () && !Mission_UI.IsVictoryOrDefeatWindowVisible ()) // check to avoid loops
			Mission_UI.MultiplayerLostShips ();
	}

	public virtual bool IsLocalPlayerVictoryOrDefeat ()
	{
		MultiplayerPlayer player = GetLocalPlayer ();
		if (player != null)
			return player.victory || player.defeat;
		return false;
	}

	/// <summary>
	/// Same pattern as OnPlayerLostShips: send now, and set the defeat flag when the message is
	/// received.
	/// </summary>
	public virtual void OnPlayerDefeat (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		if (player.defeat || player.victory)
			return;
		sendStream.ClearWrite (playerNum);
		if (session != null)
			session.SendR (SendTarget.AllInclusive, (short)MultiplayerMessages.SetPlayerDefeat, sendStream);
	}

	public virtual void Receive_SetPlayerDefeat (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		SetPlayerDefeat (playerNum);
	}

	public virtual void SetPlayerDefeat (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		// Victory and defeat are final; once either is set, both are ignored from then on.
		if (player.defeat || player.victory)
			return;
		player.defeat = true;
		// multiplayer UI
		if (player == GetLocalPlayer ())
			Mission_UI.Defeat ();
	}

	/// <summary>
	/// Same pattern as OnPlayerDefeat, for victory.
	/// </summary>
	public virtual void OnPlayerVictory (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		if (player.defeat || player.victory)
			return;
		sendStream.ClearWrite (playerNum);
		if (session != null)
			session.SendR (SendTarget.AllInclusive, (short)MultiplayerMessages.SetPlayerVictory, sendStream);
	}

	public virtual void Receive_SetPlayerVictory (short fromPlayerID, NetByteStream stream)
	{
		int playerNum = stream.Read<int> ();
		SetPlayerVictory (playerNum);
	}

	public virtual void SetPlayerVictory (int playerNum)
	{
		MultiplayerPlayer player = FindPlayer (playerNum);
		if (player == null)
			return;
		if (player.defeat || player.victory)
			return;
		player.victory = true;
		// multiplayer UI
		if (player == GetLocalPlayer ())
			Mission_UI.Victory ();
	}

	// barrelMultiplayerID was called from CreateBarrel using barrelShootMulti++
	public virtual void OnThrowBarrel (Ship ship, Vector3 pos, Quaternion rot, int barrelMultiplayerID, bool oil)
	{
		// Identifies the throwing ship by party plus multiplayer id; the receiver uses the barrel
		// id to find the barrel later.
		sendStream.ClearWrite ((int)ship.party, ship.multiplayerID, pos, rot, barrelMultiplayerID, oil);
		if (session != null)
			session.SendR (SendTarget.All, (short)MultiplayerMessages.SetThrowBarrel, sendStream);
	}

	public virtual void Receive_SetThrowBarrel (short fromPlayerID, NetByteStream stream)
	{
		int party = stream.Read<int> ();
		int multiplayerID = stream.Read<int> ();
		Vector3 pos = stream.Read<Vector3> ();
		Quaternion rot = stream.Read<Quaternion> ();
		int barrelMultiplayerID = stream.Read<int> ();
		bool oil = stream.Read<bool> ();
		SetThrowBarrel (party, multiplayerID, pos, rot, barrelMultiplayerID, oil);
	}

	public virtual void SetThrowBarrel (int party, int multiplayerID, Vector3 pos, Quaternion rot, int barrelMultiplayerID, bool oil)
	{
		// A ship that cannot be found, for example one already destroyed or belonging to a removed
		// party, is ignored.
		Ship ship = ShipsManager.FindMultiplayerShip ((eParty)party, multiplayerID);
		if (ship == null)
			return;
		ship.OnRemoteThrowBarrel (pos, rot, barrelMultiplayerID, oil);
	}

	/// <summary>
	/// Same party plus id pattern. The receiver calls OnRemoteDestroy, not the local destroy path.
	/// </summary>
	public virtual void OnDestroyedShip (Ship ship)
	{
		// Send destroyed ship
		sendStream.ClearWrite ((int)ship.party, ship.multiplayerID);
		if (session != null)
			session.SendR (SendTarget.All, (short)MultiplayerMessages.SetDestroyedShip, sendStream);
	}

	public virtual void Receive_SetDestroyedShip (short fromPlayerID, NetByteStream stream)
	{
		int party = stream.Read<int> ();
		int multiplayerID = stream.Read<int> ();
		SetDestroyedShip (party, multiplayerID);
	}

	public virtual void SetDestroyedShip (int party, int multiplayerID)
	{
		Ship ship = ShipsManager.FindMultiplayerShip ((eParty)party, multiplayerID);
		if (ship == null)
			return;
		ship.OnRemoteDestroy ();
	}

	public virtual void OnExplodedBarrelTrap (BarrelTrap barrel, bool bumWater)
	{
		// Only the barrel's multiplayer id is sent, without a party.
		sendStream.ClearWrite (barrel.GetMultiplayerID (), bumWater);
		if (session != null)
			session.SendR (SendTarget.All, (short)MultiplayerMessages.SetDestroyedBarrelTrap, sendStream);
	}

	public virtual void Receive_SetDestroyedBarrelTrap (short fromPlayerID, NetByteStream stream)
	{
		int barrelMultiplayerID = stream.Read<int> ();
		bool bumWater = stream.Read<bool> ();
		SetDestroyedBarrelTrap (barrelMultiplayerID, bumWater);
	}

	public virtual void SetDestroyedBarrelTrap (int barrelMultiplayerID, bool bumWater)
	{
		BarrelTrap barrel = ShipsManager.FindMultiplayerBarrel (barrelMultiplayerID);
		if (barrel == null)
			return;
		barrel.OnRemoteExploded (bumWater);
	}

	/// <summary>
	/// Same party plus id pattern, for using rum.
	/// </summary>
	public virtual void OnUsesRum (Ship ship)
	{
		sendStream.ClearWrite ((int)ship.party, ship.multiplayerID);
		if (session != null)
			session.SendR (SendTarget.All, (short)MultiplayerMessages.SetUsesRum, sendStream);
	}

	public virtual void Receive_SetUsesRum (short fromPlayerID, NetByteStream stream)
	{
		int party = stream.Read<int> ();
		int multiplayerID = stream.Read<int> ();
		SetUsesRum (party, multiplayerID);
	}

	public virtual void SetUsesRum (int party, int multiplayerID)
	{
		Ship ship = ShipsManager.FindMultiplayerShip ((eParty)party, multiplayerID);
		if (ship == null)
			return;
		ship.OnRemoteUsesRum ();
	}

	/// <summary>
	/// Sends the new mortar angle; every change made with this method goes out reliably.
	/// </summary>
	public virtual void OnMoveMortar (Ship ship, float angle)
	{
		sendStream.ClearWrite ((int)ship.party, ship.multiplayerID, angle);
		if (session != null)
			session.SendR (SendTarget.All, (short)MultiplayerMessages.MoveMortar, sendStream);
	}

	public virtual void Receive_MoveMortar (short fromPlayerID, NetByteStream stream)
	{
		int party = stream.Read<int> ();
		int multiplayerID = stream.Read<int> ();
		float angle = stream.Read<float> ();
		SetMoveMortar (party, multiplayerID, angle);
	}

	public virtual void SetMoveMortar (int party, int multiplayerID, float angle)
	{
		Ship ship = ShipsManager.FindMultiplayerShip ((eParty)party, multiplayerID);
		if (ship == null)
			return;
		ship.OnRemoteMoveMortar (angle);
	}
}
