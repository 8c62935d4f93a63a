/*
 * Drives the multiplayer lobby from quick start until a game is running, as a single instance per
 * scene. QuickStartGame either searches the LAN or asks the master server for sessions. The
 * networking event handlers then join the first suitable session or fall back to CreateSession,
 * and both paths instantiate the game prefab once a session exists. When a session is lost for a
 * remote reason, the state becomes restarting, and Update turns that into the next join attempt or
 * a fresh quick start once Networking.Instance is gone. Update also readies the local player
 * automatically and starts the game one second after every player is ready, while ShowScreen keeps
 * at most one of the four screens active.
 */
using UnityEngine;
using System.Collections.Generic;

using HomeNet;

[System.Serializable]
public class MultiplayerSession : MonoBehaviour {
	/// <summary>
	/// ShowScreen reads gameObject on all four screens, so each of them must be assigned even when
	/// it is not the one being shown.
	/// </summary>
	public MultiplayerInfoScreen infoScreen;
	public MultiplayerQuickStartScreen quickStartScreen;
	public MultiplayerWaitForStartScreen waitForStartScreen;
	public Ship_UI_Ships selectShipsScreen;
	
	/// <summary>
	/// Instantiated once per created or joined session, and its MultiplayerGame component receives
	/// gameConfig through Init.
	/// </summary>
	public GameObject multiplayerGamePrefab;
	
	/// <summary>
	/// Set by the first Awake. Later copies destroy themselves, and OnDestroy clears this only when
	/// the destroyed object is the instance.
	/// </summary>
	[System.NonSerialized]
	public static MultiplayerSession instance;
	
	/// <summary>
	/// Read by the info-screen back button and the master-server failure handlers to decide which
	/// message or action applies.
	/// </summary>
	protected UIState currUIState = UIState.quickStartScreen;
	/// <summary>
	/// Every asynchronous network event checks this first, so events that arrive after the flow has
	/// moved on are ignored.
	/// </summary>
	protected SessionState currSessionState = SessionState.nothing;
	
	/// <summary>
	/// Sessions queued from the master server. The first one is joined as soon as it arrives while
	/// waiting, and the rest feed retries from Update after a session is lost.
	/// </summary>
	protected List<NetSessionInfo> listHostsFromMaster;
	protected bool haveMoreHostsFromMaster = false;
	protected bool isGettingHostsFromMaster = false;
	
	/// <summary>
	/// A private copy made by QuickStartGame. CreateSession, JoinToSession and the ready check read
	/// it, so they need QuickStartGame to have run first.
	/// </summary>
	protected MultiplayerGameConfig gameConfig;
	
	protected NetSession session = null;
	
	/// <summary>
	/// When set, StopNetwork destroys Networking directly instead of shutting down through
	/// MultiplayerGame.
	/// </summary>
	protected bool applicationIsQuiting = false;
	
	/// <summary>
	/// Raised by OnGameChangedPlayers and consumed by the next Update, so the ready logic runs at
	/// most once per frame.
	/// </summary>
	protected bool changedPlayers = false;
	
	/// <summary>
	/// The Time.time at which Update checks readiness again and starts the game. Zero means no
	/// start is pending.
	/// </summary>
	protected float startDelayedTime;
	
	/// <summary>
	/// Only the first object becomes the instance; any duplicate removes its whole GameObject.
	/// </summary>
	public virtual void Awake() {
		if (instance == null)
			instance = this;
		else
			Destroy(gameObject);
	}
	
	// Use this for initialization
	public virtual void Start () {
		MultiplayerConfig.SetupHomeNetConfig();
		
		ShowScreen(quickStartScreen, UIState.quickStartScreen, SessionState.nothing);
		
		// Keeps networking running while the window is unfocused. OnDestroy turns it off again
		// when multiplayer is left.
		Application.runInBackground = true;
	}
	
	public virtual void OnApplicationQuit() {
		applicationIsQuiting = true;
	}
	
	public virtual void OnDestroy() {
		// A copy that Awake destroyed leaves the first instance's networking alone.
		if (instance == this)
			instance = null;
		else
			return;
		
		// With no game object, this counts as leaving multiplayer, so networking is stopped. With
		// a game, the level is loading and only this object's event handlers are detached.
		if (!MultiplayerGame.instance) {
			// Destroyed from quick start screen, concider as going back from multi to SP
			StopNetwork(true);
			
			Application.runInBackground = false;
		} else {
			// We're active when loading level, don't Destroy networking
			if (Networking.Instance)
				UnregisterEvents();
		}
	}
	
	public virtual void StopNetwork() {
		StopNetwork(false);
	}
	
	/// <summary>
	/// Clears the master-server host list before returning, even when no Networking instance
	/// exists.
	/// </summary>
	public virtual void StopNetwork(bool fromDestroy) {
		listHostsFromMaster = null;
		haveMoreHostsFromMaster = false;
		isGettingHostsFromMaster = true;
		
		if (!Networking.Instance)
			return;
		
		// Active multiplayer, destroyBecauseLoadingNextLevel
		if (applicationIsQuiting)
			Networking.Instance.Destroy();
		else {
			// Event_customLog was unsubscribed when the game prefab was created, so it is
			// subscribed again while a game exists, except when called during destruction.
			if (!fromDestroy && MultiplayerGame.instance)
				Networking.Instance.customLog += Event_customLog;
			
			MultiplayerGame.ShutdownNetwork();
		}
	}
	
	public virtual NetSession GetNetSession() {
		return session;
	}
	
	public virtual MultiplayerGameConfig GetGameConfig() {
		return gameConfig;
	}
	
	public virtual SessionState GetCurrentSessionState() {
		return currSessionState;
	}
	
	public virtual void Update () {
		// Waits until the previous Networking is fully gone. It then joins the next queued host,
		// removing it so each host is tried once; with none left, it runs the whole quick start
		// again with the same config.
		if (currSessionState == SessionState.restarting && !Networking.Instance) {
			if (listHostsFromMaster != null && listHostsFromMaster.Count > 0) {
				NetSessionInfo info = listHostsFromMaster[0];
				listHostsFromMaster.RemoveAt(0);
				
				JoinToSession(info);
			} else {
				QuickStartGame(gameConfig);
			}
		}
		
		if (changedPlayers) {
			changedPlayers = false;
			
			// Trigger local ready on changed players
			if (session != null && session.IsConnected() && MultiplayerGame.instance && !MultiplayerGame.instance.IsLocalPlayerReady()) {
				// The server readies at once. A client readies only after the server player
				// (matched by networkNum) has selected at least one ship.
				if (MultiplayerGame.instance.IsServer()) {
					MultiplayerGame.instance.SetLocalPlayerReady(true);
				} else{
					bool foundPlayerReady = false;
					
					// Stays -1 when there is no server player, so no player matches and the client
					// is not readied.
					short serverID = -1;
					if (session.GetServerPlayer() != null) {
						serverID = session.GetServerPlayer().GetPlayerID();
					}
					
					for (int i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++) {
						if (MultiplayerGame.instance.GetPlayers()[i].networkNum == serverID
							&& MultiplayerGame.instance.GetPlayers()[i].selectedShips.Count > 0) {
							foundPlayerReady = true;
							break;
						}
					}
					
					if (foundPlayerReady)
						MultiplayerGame.instance.SetLocalPlayerReady(true);
				}
			}
			
			
			
			// Each change of players restarts the one-second delay on the server, and any state
			// that is not ready cancels a pending start.
			if (MultiplayerGame.instance.IsServer() && AreAllPlayersReadyToStart())
				startDelayedTime = Time.time + 1.0f;
			else
				startDelayedTime = 0;
		}
		
		// Readiness is checked again when the delay ends, because a player may have left or
		// unreadied during that second.
		if (startDelayedTime > 0 && Time.time > startDelayedTime) {
			startDelayedTime = 0;
			
			if (MultiplayerGame.instance && AreAllPlayersReadyToStart())
				MultiplayerGame.instance.StartGame();
			else
				waitForStartScreen.UpdateInfo();
		}
	}
	
	/// <summary>
	/// Requires exactly gameConfig.playersCount players, each ready with at least one ship. For
	/// example, with playersCount 2 and one player present, it returns false even if that player is
	/// ready.
	/// </summary>
	public virtual bool AreAllPlayersReadyToStart() {
		if (!MultiplayerGame.instance)
			return false;
		
		if (MultiplayerGame.instance.GetPlayers().Count != gameConfig.playersCount)
			return false;
		
		for (int i = 0; i < MultiplayerGame.instance.GetPlayers().Count; i++) {
			if (!MultiplayerGame.instance.GetPlayers()[i].isReady || MultiplayerGame.instance.GetPlayers()[i].selectedShips.Count == 0) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Create networking instance and register Events
	/// </summary>
	public virtual void CreateNetworking() {
		// Event handlers are registered only when CreateInstance returns true. Every join or
		// create path calls this before using Networking.Instance.
		if (Networking.CreateInstance(true))
			RegisterEvents();
	}
	
	/// <summary>
	/// UnregisterEvents must mirror this list exactly, or handlers stay attached to the Networking
	/// instance.
	/// </summary>
	private void RegisterEvents() {
		Networking.Instance.destroyingNetworking += Event_destroyingNetworking;
		Networking.Instance.destroyedNetworking += Event_destroyedNetworking;
		Networking.Instance.destroyedSession += Event_destroyedSession;
		Networking.Instance.customLog += Event_customLog;
		
		Networking.Instance.joinSessionCompleted += Event_joinSessionCompleted;
		Networking.Instance.failedRegisterSessionInMasterServer += Event_failedRegisterSessionInMasterServer;
		Networking.Instance.masterServerInvalidProtocolVersion += Event_masterServerInvalidProtocolVersion;
		
		Networking.Instance.receivedMasterServerSession += Event_receivedMasterServerSession;
		Networking.Instance.finishedReceiveMasterServerSessions += Event_finishedReceiveMasterServerSessions;
		Networking.Instance.lanDiscoveryFound += Event_lanDiscoveryFound;
		Networking.Instance.lanDiscoveryTimeout += Event_lanDiscoveryTimeout;
	}
	
	private void UnregisterEvents() {
		Networking.Instance.destroyingNetworking -= Event_destroyingNetworking;
		Networking.Instance.destroyedNetworking -= Event_destroyedNetworking;
		Networking.Instance.destroyedSession -= Event_destroyedSession;
		Networking.Instance.customLog -= Event_customLog;
		
		Networking.Instance.joinSessionCompleted -= Event_joinSessionCompleted;
		Networking.Instance.failedRegisterSessionInMasterServer -= Event_failedRegisterSessionInMasterServer;
		Networking.Instance.masterServerInvalidProtocolVersion -= Event_masterServerInvalidProtocolVersion;
		
		Networking.Instance.receivedMasterServerSession -= Event_receivedMasterServerSession;
		Networking.Instance.finishedReceiveMasterServerSessions -= Event_finishedReceiveMasterServerSessions;
		Networking.Instance.lanDiscoveryFound -= Event_lanDiscoveryFound;
		Networking.Instance.lanDiscoveryTimeout -= Event_lanDiscoveryTimeout;
	}
	
	private void Event_destroyingNetworking() {
		DevConsole.Log("Net: Session received Event_destroyingNetworking");
	}
	
	private void Event_destroyedNetworking() {
		DevConsole.Log("Net: Session received Event_destroyedNetworking");
	}
	
	public virtual void Event_destroyedSession(NetSession destroyedSession, SessionDestroyCause cause) {
		DevConsole.Log("Net: Session received Event_destroyedSession cause=" + cause);
		
		// A mismatch is only logged. The reference is cleared in any case, so later calls do not
		// reach a destroyed session.
		if (destroyedSession != session)
			Debug.LogError("Net: Session (destroyedSession != session)");
		
		session = null;
		
		// Local destruction, leaving the session and any cause not listed return quietly. The four
		// connection-loss causes fall through to a restart.
		switch (cause) {
		case SessionDestroyCause.SessionDestroyedLocally:
			return;
		case SessionDestroyCause.LeavedSession:
			return;
			
		case SessionDestroyCause.ClientDisconnected:
		case SessionDestroyCause.ServerClosed:
		case SessionDestroyCause.FailConnectionWithServer:
		case SessionDestroyCause.NotAuthenticated:
			// Not authenticated (protocol)
		break;
		
		default:
			return;
		}
		
		// StopNetwork nulls the host list, so it is held aside and put back afterwards, letting
		// Update try the next queued host.
		if (listHostsFromMaster != null && listHostsFromMaster.Count > 0) {
			List<NetSessionInfo> listHosts = listHostsFromMaster;
			listHostsFromMaster = null;
			
			// Shutdown networking
			StopNetwork();
			
			listHostsFromMaster = listHosts;
			currSessionState = SessionState.restarting;
		} else {
			// Shutdown networking
			StopNetwork();
			
			// With no queued hosts, Update will call QuickStartGame again once networking has shut
			// down.
			currSessionState = SessionState.restarting;
		}
		
		waitForStartScreen.UpdateInfo();
	}
	
	private void Event_joinSessionCompleted(NetSession session) {
		DevConsole.Log("Net: Session received Event_joinSessionCompleted");
		
		// We can WAIT here, until server send startLevel command.
		
		// Make sure we create only one instance
		if (currSessionState == SessionState.joiningToSession) {
			// Repeated completion events are ignored by the state check. The game logs are
			// detached here, and StopNetwork attaches them again.
			Networking.Instance.customLog -= Event_customLog;
			
			// The game object is created at join time. Further progress, up to the start command,
			// comes from the server.
			GameObject obj = (GameObject)Instantiate(multiplayerGamePrefab, Vector3.zero, Quaternion.identity);
			((MultiplayerGame)obj.GetComponent(typeof(MultiplayerGame))).Init(gameConfig);
			
			currSessionState = SessionState.joinedSession;
		}
	}
	
	private void Event_failedRegisterSessionInMasterServer(NetSession session) {
		DevConsole.Log("Net: Session received Event_failedRegisterSessionInMasterServer");
		
		if (currUIState == UIState.waitForStartScreen) {
			SwitchToInfoScreen(UIState.failedInfoRegisterServer, Trl.Get("tNetErrorFailedServerConnectToMasterServer"), SessionState.nothing);
		}
	}
	
	private void Event_masterServerInvalidProtocolVersion(NetSession session, int versionDiff) {
		DevConsole.Log("Net: Session received Event_failedRegisterSessionInMasterServer versionDiff=" + versionDiff);
		
		// Only acted on while the wait screen is shown. The sign of versionDiff selects the
		// message: a positive value means the master server is newer, and zero or negative means
		// it is older.
		if (currUIState == UIState.waitForStartScreen) {
			// Local we have incompatible version
			if (session.IsServer()) {
				// we are server
				if (versionDiff > 0) // masterServer has greater version
					SwitchToInfoScreen(UIState.failedInfoInvalidMasterServerVersion, Trl.Get("tNetErrorSessionServerMasterServerHaveNewerVersion"), SessionState.nothing);
				else
					SwitchToInfoScreen(UIState.failedInfoInvalidMasterServerVersion, Trl.Get("tNetErrorSessionServerMasterServerHaveOlderVersion"), SessionState.nothing);
			} else {
				//we are client
				if (versionDiff > 0) // masterServer has greater version
					SwitchToInfoScreen(UIState.failedInfoInvalidMasterServerVersion, Trl.Get("tNetErrorSessionClientMasterServerHaveNewerVersion"), SessionState.nothing);
				else
					SwitchToInfoScreen(UIState.failedInfoInvalidMasterServerVersion, Trl.Get("tNetErrorSessionClientMasterServerHaveOlderVersion"), SessionState.nothing);
			}
		}
	}
	
	private void Event_customLog(DebugLevel level, string log) {
		// Only forwards levels that compare less than or equal to DebugLevel.Error in the enum's
		// order.
		if (DevConsole.IsLogging() && level <= DebugLevel.Error)
			DevConsole.Log(log);
	}
	
	private void Event_receivedMasterServerSession(NetSessionInfo session) {
		DevConsole.Log("Net: Session received Event_receivedMasterServerSession");
		
		if (listHostsFromMaster == null)
			listHostsFromMaster = new List<NetSessionInfo>();
		
		listHostsFromMaster.Add(session);
		
		// The first session received while waiting is joined at once. This changes the state, so
		// later arrivals are only queued for retries.
		if (currSessionState == SessionState.waitingForSessionsListFromMaster) {
			NetSessionInfo info = listHostsFromMaster[0];
			listHostsFromMaster.RemoveAt(0);
			
			JoinToSession(info);
		}
	}
	
	private void Event_finishedReceiveMasterServerSessions(bool timeout, bool _haveMoreSessions, int _versionDiff) {
		DevConsole.Log("Net: Session received Event_finishedReceiveMasterServerSessions timeout=" + timeout + " haveMoreSessions=" + _haveMoreSessions + " versionDiff=" + _versionDiff);
		
		haveMoreHostsFromMaster = _haveMoreSessions;
		isGettingHostsFromMaster = false;
		
		// The state is still waiting only if no session arrived, so the local player hosts a new
		// session instead.
		if (currSessionState == SessionState.waitingForSessionsListFromMaster) {
			CreateSession();
		}
	}
	
	public virtual void Event_lanDiscoveryFound(NetSessionInfo info) {
		// Discovery stops on the first result even if the state no longer matches; a null result
		// is then ignored.
		Networking.Instance.StopSessionOnLANDiscovery();
		
		if (currSessionState != SessionState.searchingLanSession)
			return;
		
		if (info != null) {
			JoinToSession(info);
		}
	}
	
	public virtual void Event_lanDiscoveryTimeout(int invalidGameVersionOnLAN, bool foundFilteredSession) {
		if (currSessionState != SessionState.searchingLanSession)
			return;
		
		// A negative version difference means the found server is older and a positive one means
		// it is newer. A zero difference with filtered sessions offers to host instead, and
		// anything else creates a session directly.
		if (invalidGameVersionOnLAN < 0)
			SwitchToInfoScreen(UIState.failedInfo, Trl.Get("tNetFoundLANServerHaveOlderVersion"), SessionState.nothing);
		else if (invalidGameVersionOnLAN > 0)
			SwitchToInfoScreen(UIState.failedInfo, Trl.Get("tNetFoundLANServerHaveNewerVersion"), SessionState.nothing);
		else if (foundFilteredSession)
			SwitchToInfoScreen(UIState.infoLanFoundFilteredSession, Trl.Get("tNetFoundLANServerDifferentParams"), SessionState.nothing);
		else
			CreateSession();
	}
	
	/// <summary>
	/// Multiplayer uses exactly one ship: selection is always allowed, and the selected and maximum
	/// counts are both fixed at 1.
	/// </summary>
	public virtual bool CanShipBeSelectedToMultiplayer() {
		return true;
	}
	
	public virtual bool IsShipSelected(eShipType type, int localIndex) {
		return quickStartScreen.IsShipSelected(type, localIndex);
	}
	
	public virtual void SetSelectedShip(bool selected, Manifest m, int idx) {
		quickStartScreen.SetSelectedShip(selected, m, idx);
	}
	
	public virtual int GetSelectedShipsCount() {
		return 1;
	}
	
	public virtual int GetMaxSelectShipsCount() {
		return 1;
	}
	
	public virtual bool FilterLANSession(NetSessionInfo session, object param) {
		// Rejects a session with fewer than two custom params, because index 1 holds the config
		// string written by CreateSession.
		if (object.ReferenceEquals(session.customParams, null) || session.customParams.Length < 2 || session.customParams[1] == null)
			return false;
		
		MultiplayerGameConfig sessionConfig = GetSessionConfigFromCustomParams(session.customParams[1]);
		// The local side passes the string from GetSessionCustomParams as the discovery parameter.
		MultiplayerGameConfig localConfig = GetSessionConfigFromCustomParams(param as string);
		
		if (sessionConfig.playersCount != localConfig.playersCount || sessionConfig.gameType != localConfig.gameType)
			return false;
		
		// Only the session's ship index is range-checked against ShipData.tier; the local index is
		// used as given.
		int sessionShipIndex = (int)sessionConfig.localPlayerShip.type;
		if (sessionShipIndex < 0 || sessionShipIndex >= ShipData.tier.Length)
			return false;
		
		int sessionShipType = ShipData.tier[sessionShipIndex];
		int localShipType = ShipData.tier[(int)localConfig.localPlayerShip.type];
		
		// The tiers may differ by at most the allowed difference. For example, with tiers 2 and 4
		// and an allowed difference of 1, the gap of 2 rejects the session.
		if (Mathf.Abs(sessionShipType - localShipType) > MultiplayerConfig.shipsTierAllowedDifference)
			return false;
		
		return true;
	}
	
	public virtual void QuickStartGame(MultiplayerGameConfig _gameConfig) {
		ShowScreen(waitForStartScreen, UIState.waitForStartScreen);
		
		gameConfig = new MultiplayerGameConfig();
		gameConfig.Copy(_gameConfig);
		
		// LAN mode runs discovery with FilterLANSession. Otherwise the host list is reset and up
		// to getMaxSessionsFromMaster sessions are requested from offset 0.
		if (gameConfig.onlyLANSession) {
			currSessionState = SessionState.searchingLanSession;
			CreateNetworking();
			Networking.Instance.DiscoverSessionOnLAN(new NetLANDiscoveryParams(), FilterLANSession, GetSessionCustomParams(gameConfig));
			
			waitForStartScreen.UpdateInfo();
		} else {
			listHostsFromMaster = null;
			haveMoreHostsFromMaster = false;
			isGettingHostsFromMaster = true;
			
			currSessionState = SessionState.waitingForSessionsListFromMaster;
			
			CreateNetworking();
			Networking.Instance.GetMasterServerSessions(GetSessionCustomParams(gameConfig) , 0, (byte)MultiplayerConfig.getMaxSessionsFromMaster);
			DevConsole.Log("Net: StartRequestList from masterServer");
			
			waitForStartScreen.UpdateInfo();
		}
	}
	
	public virtual string GetSessionCustomParams(MultiplayerGameConfig gameConfig) {
		// Produces "shipType,map,players,gameType,tier,allowedDiff". For example, ship 3, map 1, 2
		// players, game type 0, tier 2 and difference 1 give "3,1,2,0,2,1".
		return string.Empty + ((int) gameConfig.localPlayerShip.type)
			+ "," + gameConfig.map
			+ "," + gameConfig.playersCount
			+ "," + ((int) gameConfig.gameType) // eMultiGameType
			+ "," + ShipData.tier[(int)gameConfig.localPlayerShip.type] // ship tier
			+ "," + MultiplayerConfig.shipsTierAllowedDifference;
	}
	
	public virtual MultiplayerGameConfig GetSessionConfigFromCustomParams(string @params) {
		MultiplayerGameConfig config = new MultiplayerGameConfig();
		config.localPlayerShip = new MultiplayerShipInfo();
		
		// Only the first four fields are parsed; tier and allowed difference are ignored here.
		string[] arrParams = @params.Split(new char[1] { ',' });
		
		// With too few or non-integer fields, the returned config keeps its defaults, with an
		// empty ship info.
		if (arrParams.Length < 4) {
			Debug.LogError("Net: GetSessionConfigFromCustomParams - not enough params");
			return config;
		}
		
		int shipType, map, playersCount, gameType;
		if (!int.TryParse(arrParams[0], out shipType)
			|| !int.TryParse(arrParams[1], out map)
			|| !int.TryParse(arrParams[2], out playersCount)
			|| !int.TryParse(arrParams[3], out gameType)) {
			Debug.LogError("Net: GetSessionConfigFromCustomParams - invalid params");
			return config;
		}
		
		config.localPlayerShip.type = (eShipType) shipType;
		config.map = map;
		config.playersCount = playersCount;
		config.gameType = (eMultiGameType)gameType;
		
		return config;
	}
	
	// Called when we press "Create session" or if we need to create session, after we don't see any server
	public virtual void CreateSession() {
		// Setting the state first makes later discovery or master-server callbacks ignore their
		// results.
		currSessionState = SessionState.creatingSession;
		waitForStartScreen.UpdateInfo();
		
		// In case we already have hidden session - destroy it
		if (session != null) {
			// Any session left over from an earlier attempt is destroyed before a new one is
			// created.
			session.Destroy();
			session = null;
		}
		
		CreateNetworking();
		
		NetCreateSessionParams cr_params = new NetCreateSessionParams();
		cr_params.sessionInfo.maxPlayersCount = (byte)gameConfig.playersCount;
		
		// For local broadcast we need to send all data
		cr_params.sessionInfo.customParams = new string[2];
		// Index 0 holds the player name and index 1 the config string that FilterLANSession parses
		// on other machines.
		cr_params.sessionInfo.customParams[0] = gameConfig.localPlayerName;
		cr_params.sessionInfo.customParams[1] = GetSessionCustomParams(gameConfig);
		
		// LAN-only sessions broadcast locally and skip UPnP, public-address lookup and
		// master-server registration; online sessions do the reverse.
		cr_params.openUPnP = !gameConfig.onlyLANSession;
		cr_params.getPublicAddress = !gameConfig.onlyLANSession;
		cr_params.registerOnMasterServer = !gameConfig.onlyLANSession;
		
		cr_params.broadcastSessionOnLAN = gameConfig.onlyLANSession;
		
		session = Networking.Instance.CreateSession(cr_params);
		if (session == null) {
			SwitchToInfoScreen(UIState.failedInfo, Trl.Get("tNetError_StartServerFailed"), SessionState.nothing);
		} else {
			DevConsole.Log("Net: created session");
			
			// Once the game object exists, its game logs are no longer forwarded here, until
			// StopNetwork subscribes again.
			Networking.Instance.customLog -= Event_customLog;
			
			GameObject obj = (GameObject)Instantiate(multiplayerGamePrefab, Vector3.zero, Quaternion.identity);
			((MultiplayerGame)obj.GetComponent(typeof(MultiplayerGame))).Init(gameConfig);
			
			currSessionState = SessionState.createdSession;
			waitForStartScreen.UpdateInfo();
		}
	}
	
	public virtual void OnGameChangedPlayers() {
		// Update players for screens
		if (currUIState == UIState.waitForStartScreen) {
			waitForStartScreen.UpdateInfo();
		}
		
		// The ready and start logic runs later in Update rather than inside this callback.
		changedPlayers = true;
	}
	
	public virtual List<NetSessionInfo> GetListHostsFromMaster() {
		return listHostsFromMaster;
	}
	
	public virtual bool HaveMoreHostsFromMaster() {
		return haveMoreHostsFromMaster;
	}
	
	public virtual bool IsGettingHostsFromMaster() {
		return isGettingHostsFromMaster;
	}
	
	public virtual void JoinToSession(NetSessionInfo info) {
		DevConsole.Log("Net: JoinToSession " + info.hostAddress);
		
		// Setting the state before joining lets Event_joinSessionCompleted accept the completion,
		// and makes discovery or list events ignore anything found late.
		currSessionState = SessionState.joiningToSession;
		
		CreateNetworking();
		
		NetJoinSessionParams joinParams = new NetJoinSessionParams(info);
		joinParams.openUPnP = !gameConfig.onlyLANSession;
		joinParams.getPublicAddress = !gameConfig.onlyLANSession;
		
		session = Networking.Instance.JoinSession(joinParams);
		
		if (session == null) {
			SwitchToInfoScreen(UIState.failedInfo, Trl.Get("tNetError_FailedJoinServer"), SessionState.nothing);
		} else {
			DevConsole.Log("Net: connecting to: " + info.hostAddress);
			waitForStartScreen.UpdateInfo();
		}
	}
	
	/// <summary>
	/// Hides every other screen and activates the given one; passing null hides all four.
	/// </summary>
	protected virtual void ShowScreen(MonoBehaviour screen) {
		// Inactivate other screens
		if (screen != infoScreen && infoScreen.gameObject.activeSelf)
			infoScreen.gameObject.SetActive(false);
		if (screen != quickStartScreen && quickStartScreen.gameObject.activeSelf)
			quickStartScreen.gameObject.SetActive(false);
		if (screen != waitForStartScreen && waitForStartScreen.gameObject.activeSelf)
			waitForStartScreen.gameObject.SetActive(false);
		if (screen != selectShipsScreen && selectShipsScreen.gameObject.activeSelf)
			selectShipsScreen.gameObject.SetActive(false);
		
		// Activate only current
		if (screen && !screen.gameObject.activeSelf)
			screen.gameObject.SetActive(true);
	}
	
	protected virtual void ShowScreen(MonoBehaviour screen, UIState stateUI) {
		ShowScreen(screen);
		
		currUIState = stateUI;
	}
	
	protected virtual void ShowScreen(MonoBehaviour screen, UIState stateUI, SessionState stateSession) {
		ShowScreen(screen, stateUI);
		
		currSessionState = stateSession;
	}
	
	protected virtual void SwitchToQuickStartScreen() {
		StopNetwork();
		ShowScreen(quickStartScreen, UIState.quickStartScreen, SessionState.nothing);
	}
	
	protected virtual void SwitchToInfoScreen(UIState stateUI, string info) {
		ShowScreen(infoScreen, stateUI);
		infoScreen.Show(info);
	}
	
	protected virtual void SwitchToInfoScreen(UIState stateUI, string info, SessionState stateSession) {
		SwitchToInfoScreen(stateUI, info);
		
		currSessionState = stateSession;
	}
	
	// Buttons events
	
	private bool insideBackFromStartScreen = false;
	
	public virtual void OnBackFromQuickStartScreen() {
		// Guards against a second call arriving while the level load is under way.
		if (insideBackFromStartScreen)
			return;
		
		insideBackFromStartScreen = true;
			
		// back to select ship
		Player.BackFromMulti(false);
		LoadingLevel.LoadLevel(LoadingLevel.levelGame, true);

		insideBackFromStartScreen = false;
	}
	
	public virtual void OnBackFromWaitForStartScreen() {
		SwitchToQuickStartScreen();
	}
	
	public virtual void OnBackFromInfoScreen() {
		// A filtered LAN session leads to hosting locally. Every other info state stops networking
		// and returns to quick start.
		if (currUIState == UIState.failedInfoRegisterServer || currUIState == UIState.failedInfoInvalidMasterServerVersion) {
			SwitchToQuickStartScreen();
		} else if (currUIState == UIState.infoLanFoundFilteredSession) {
			ShowScreen(waitForStartScreen, UIState.waitForStartScreen);
			CreateSession();
		} else {
			SwitchToQuickStartScreen();
		}
	}
}
