// Multiplayer between two runs of the start (host processes, each with its own PlayerPrefs) over loopback: the LAN and the online
// quick match through the lobby into the match, and a sunk fleet's victory and defeat; then the lobby's rules and failure paths.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using HomeNetMaster;
using UnityEngine;
using Xunit;

public class MultiplayerTests : IDisposable {
	/// <summary>One run of the start: host.dll beside the tests, typed commands in, its output lines kept.</summary>
	class Run : IDisposable {
		readonly Process p;
		readonly List<string> lines = new List<string>();
		int sent, echoed;
		public string[] pump = { "wait 0.3" };	// typed while waiting: frames, and the screen

		public Run(string prefs, string master) {
			var si = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\"") {
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			si.Environment["UNITY_PLAYERPREFS"] = prefs;
			si.Environment["HOMENET_MASTER"] = master;
			p = Process.Start(si);
			p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); if (e.Data.StartsWith("> ")) echoed++; } };
			p.BeginOutputReadLine();
		}

		public void Type(params string[] commands) {
			foreach (string c in commands) { p.StandardInput.WriteLine(c); sent++; }
			p.StandardInput.Flush();
		}

		/// <summary>Typed commands are done but the last (a short one when pumping).</summary>
		public bool Idle { get { lock (lines) return echoed >= sent; } }

		public bool Has(string text) { lock (lines) return lines.Any(l => l.Contains(text)); }

		public string Output { get { lock (lines) return string.Join("\n", lines); } }

		/// <summary>The text of the object at path on the last show's screen, or null.</summary>
		public string Shown(string path) {
			lock (lines) {
				int from = lines.FindLastIndex(l => l.StartsWith("scene: "));
				string line = from < 0 ? null : lines.Skip(from).FirstOrDefault(l => l.StartsWith("MUI_Camera/" + path + ": "));
				return line?.Substring(line.IndexOf(": ") + 2);
			}
		}

		public void Dispose() {
			try { Type("quit"); p.WaitForExit(2000); } catch (Exception) { }
			if (!p.HasExited) p.Kill(true);
			p.Dispose();
		}
	}

	readonly List<IDisposable> owned = new List<IDisposable>();

	public void Dispose() {
		foreach (IDisposable d in owned) d.Dispose();
		if (HomeNet.Networking.Instance) HomeNet.Networking.Instance.Destroy();
		EngineHost.Reset();
	}

	/// <summary>Runs frames on every run (a short wait once its typed commands are done) until the condition holds.</summary>
	static bool Until(Func<bool> condition, int ms, params Run[] runs) {
		Stopwatch sw = Stopwatch.StartNew();
		while (!condition() && sw.ElapsedMilliseconds < ms) {
			foreach (Run r in runs)
				if (r.Idle) r.Type(r.pump);
			Thread.Sleep(40);
		}
		return condition();
	}

	static string savedGame;

	/// <summary>
	/// A player's saved game, made once by this process through the start: a new game whose sloop takes cannon balls aboard and
	/// docks in San Lucas (docking saves), where a schooner with balls joins the fleet. Each run gets a copy as its PlayerPrefs file.
	/// </summary>
	static string SavedGame() {
		if (savedGame == null) {
			string prefs = TestGame.NewFile();
			TestGame.Start(prefs);
			TestGame.PlayToSea();
			EngineHost.Step(10);
			Player.manifest[0].hold.Add(eCargo.ball, 60);
			Mission_UI.ShowMap();
			Host.Scenes.Click("Button_Map");
			Host.Scenes.Click("Location_100");
			Host.Scenes.Click("Button_SetSail");
			TestGame.StepUntil(Player.IsInTown, 600);
			Manifest schooner = new Manifest();
			schooner.Init(eManifest.ship, 451);
			schooner.hold.Add(eCargo.ball, 60);
			Player.AddManifest(schooner);
			Player.SaveOnExitToMainMenu();
			PlayerPrefs.Save();
			EngineHost.Reset();
			savedGame = File.ReadAllText(prefs);
		}
		return TestGame.NewFile(savedGame);
	}

	Run Start(string master = "127.0.0.1:1") {
		var r = new Run(SavedGame(), master);
		owned.Add(r);
		return r;
	}

	/// <summary>What a player types from the main menu to the quick start screen (LAN only ticked for a LAN match).</summary>
	static void ToLobby(Run r, bool lan) {
		r.Type("click Button_Play", "wait 4", "click Button_Multiplayer", "wait 2");
		if (lan) r.Type("click Checkbox_LanOnly");
	}

	static void AssertMatchLoaded(Run host, Run client) {
		// Each side spawns its own ship at its party's start and the other's from its save string, and both start.
		Assert.True(Until(() => host.Has("Set gameStarted") && client.Has("Set gameStarted") && host.Has("m.ship party = netPlayer4")
			&& client.Has("m.ship party = netPlayer1"), 20000, host, client), host.Output + "\n=====\n" + client.Output);
		Assert.True(host.Has("Player spawnShip") && client.Has("Player spawnShip"));
	}

	[Fact]
	public void LanQuickMatchHostedByTheFirstRunIsFoundAndJoinedByTheSecondUntilItLeaves() {
		Run a = Start(), b = Start();
		ToLobby(a, true);
		ToLobby(b, true);
		a.Type("click Button_Start");
		Assert.True(Until(() => a.Has("NetSession: hosting on port"), 30000, a, b), a.Output);
		b.Type("click Button_Start");
		Assert.True(Until(() => b.Has("NetLANDiscovery: found") && b.Has("NetSession: joined as player 1"), 20000, a, b), b.Output);
		AssertMatchLoaded(a, b);

		// The client leaves the match (MENU): back at its base; the host sees it go (its message may be hidden at once by the victory window), its fleet with it, and wins.
		b.Type("click Button_ExitGame");
		a.pump = b.pump = new[] { "wait 0.3", "show" };
		Assert.True(Until(() => a.Has("Event_playerDisconnected playerID=1 cause=ClientLeft") && a.Shown("Mission_UI/MultiplayerVictoryWindow/Title") == "VICTORY"
			&& b.Has("Game received Event_destroyedNetworking") && b.Shown("IngameUI/PortName/Text") == "Port of San Lucas", 20000, a, b),
			a.Output + "\n=====\n" + b.Output);
	}

	[Fact]
	public void OnlineQuickMatchThroughTheMasterEndsWithVictoryAndDefeat() {
		var master = new MasterServer();
		master.Start(0);
		owned.Add(new Stop(master));
		string at = "127.0.0.1:" + master.Port;
		Run a = Start(at), b = Start(at);
		ToLobby(a, false);
		ToLobby(b, false);
		// The host takes its schooner (the second line of the ship screen); the client keeps its sloop, a tier below.
		a.Type("click Button_SelectShip", "click MUI_Camera/MultiplayerSession/SelectShipsScreen/Line(Clone)/Text#2", "click Button_Start");
		Assert.True(Until(() => master.SessionCount == 1, 30000, a, b), a.Output);
		b.Type("click Button_Start");
		AssertMatchLoaded(a, b);
		Assert.True(a.Has("Player spawnShip typeID=451") && b.Has("PlayerMulti spawnShip typeID=451"));
		Assert.True(Until(() => master.SessionCount == 0, 5000, a, b));

		// The host fires its right battery at the client's sloop abeam whenever it is loaded: the sloop takes the hits on the
		// client's side and sinks there, and the host decides the outcome.
		a.Type("send ShipControl ChangeShipMode -1", "send ShipControl SetBattery 0", "send ShipControl SetAmmo 0");
		a.pump = new[] { "send ShipControl FireAuto", "wait 0.5", "show" };
		b.pump = new[] { "wait 0.5", "show" };
		Assert.True(Until(() => a.Shown("Mission_UI/MultiplayerVictoryWindow/Title") == "VICTORY" && b.Shown("Mission_UI/MultiplayerDefeatWindow/Title") == "DEFEAT",
			40000, a, b), a.Output + "\n=====\n" + b.Output);
		Assert.Null(b.Shown("Mission_UI/MultiplayerVictoryWindow/Title"));

		// Each side's button takes it back to its base with its saved state.
		a.pump = b.pump;
		a.Type("click Button_MultiplayerVictory");
		b.Type("click Button_MultiplayerDefeat");
		Assert.True(Until(() => a.Has("Game received Event_destroyedNetworking") && b.Has("Game received Event_destroyedNetworking")
			&& a.Shown("IngameUI/PortName/Text") == "Port of San Lucas" && b.Shown("IngameUI/PortName/Text") == "Port of San Lucas"
			&& a.Shown("Mission_UI/MultiplayerVictoryWindow/Title") == null && b.Shown("Mission_UI/MultiplayerDefeatWindow/Title") == null, 20000, a, b));
	}

	/// <summary>This process as a run: the saved game, Play, and the multiplayer button into the lobby's quick start screen.</summary>
	static void Lobby() {
		TestGame.Start(SavedGame());
		TestGame.PlayToSea();
		EngineHost.Wait(1);
		Host.Scenes.Click("Button_Multiplayer");
		EngineHost.Wait(1.5f);
		Assert.Equal("multiplayer", Application.loadedLevelName);
	}

	static string Info() {
		GameObject go = EngineHost.FindByPath("MUI_Camera/MultiplayerSession/InfoScreen/Info/Text");
		return go ? go.GetComponent<TextMesh>().text : null;
	}

	[Fact]
	public void MasterThatDoesNotAnswerOrAnswersAnotherVersionAndALanGameOfAnotherVersionEndOnTheInfoScreen() {
		int timeout = HomeNet.NetConfig.timeoutMasterServerTimeMs;
		var master = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		try {
			master.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			Environment.SetEnvironmentVariable("HOMENET_MASTER", "127.0.0.1:" + ((IPEndPoint)master.LocalEndPoint).Port);
			HomeNet.NetConfig.timeoutMasterServerTimeMs = 800;
			Lobby();

			// No answer: the list times out, so the run hosts, and its registration times out too.
			Host.Scenes.Click("Button_Start");
			Assert.True(TestGame.Until(() => Info() != null, 5000));
			Assert.Equal(Trl.Get("tNetErrorFailedServerConnectToMasterServer"), Info());
			Assert.True(master.Available > 0);
			// Back: the quick start screen again, networking gone.
			Host.Scenes.Click("Button_Back");
			Assert.True(TestGame.Until(() => !HomeNet.Networking.Instance, 3000));
			Assert.NotNull(EngineHost.FindByPath("MUI_Camera/MultiplayerSession/QuickStartScreen/Button_Start"));

			// A master of a newer protocol: the list ends with the difference, so the run hosts, and the registration reports it.
			new Thread(() => {
				var buf = new byte[1500];
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				try {
					for (;;) {
						master.ReceiveFrom(buf, ref from);
						var reply = new HomeNet.NetByteStream();
						reply.Write((ushort)0x1973);
						reply.Write((ushort)1);
						reply.Write((ushort)((buf[4] | buf[5] << 8) + 1));
						master.SendTo(reply.GetData(), reply.GetLength(), SocketFlags.None, from);
					}
				} catch (Exception) { }
			}) { IsBackground = true }.Start();
			Host.Scenes.Click("Button_Start");
			Assert.True(TestGame.Until(() => Info() != null, 5000));
			Assert.Equal(Trl.Get("tNetErrorSessionServerMasterServerHaveNewerVersion"), Info());

			// On the LAN a game of an older protocol is heard, and none other: the search ends on the info screen.
			Host.Scenes.Click("Button_Back");
			Assert.True(TestGame.Until(() => !HomeNet.Networking.Instance, 3000));
			HomeNet.NetConfig.defaultLanDiscoveryTimeoutMs = 1000;
			var lan = new HomeNet.NetByteStream();
			lan.Write(HomeNet.NetSession.packetSignature);
			lan.Write((byte)HomeNet.NetSession.MessageType.LanInfo);
			lan.Write(HomeNet.NetConfig.gameID);
			lan.Write(HomeNet.NetConfig.GetProtocolVersion() - 1);
			lan.Write(19739);
			new HomeNet.NetSessionInfo { customParams = new[] { "Anne", "1,1,2,0,1,1" }, maxPlayersCount = 2 }.WriteTo(lan);
			Host.Scenes.Click("Checkbox_LanOnly");
			Host.Scenes.Click("Button_Start");
			for (int i = 0; i < 10; i++)
				master.SendTo(lan.GetData(), lan.GetLength(), SocketFlags.None, new IPEndPoint(IPAddress.Loopback, 20741));
			Assert.True(TestGame.Until(() => Info() != null, 5000));
			Assert.Equal(Trl.Get("tNetFoundLANServerHaveOlderVersion"), Info());
		} finally {
			Environment.SetEnvironmentVariable("HOMENET_MASTER", null);
			HomeNet.NetConfig.timeoutMasterServerTimeMs = timeout;
			master.Close();
		}
	}

	[Fact]
	public void LanSessionMatchesOnlyTheSameSeatsAndGameTypeAndANearTier() {
		var s = new GameObject("session").AddComponent<MultiplayerSession>();
		string local = "1,1,2,0,1,1";	// a sloop (tier 1), map 1, two players, PvP
		Func<string[], bool> match = p => s.FilterLANSession(new HomeNet.NetSessionInfo { customParams = p }, local);
		Assert.True(match(new[] { "Anne", "4,3,2,0,2,1" }));	// a schooner: tier 2, another map
		Assert.False(match(new[] { "Anne", "6,1,2,0,3,1" }));	// a brig: tier 3
		Assert.False(match(new[] { "Anne", "1,1,4,0,1,1" }));	// four players
		Assert.False(match(new[] { "Anne", "1,1,2,1,1,1" }));	// PvE
		Assert.False(match(new[] { "Anne", "40,1,2,0,1,1" }));	// no such ship
		Assert.False(match(new[] { "Anne" }));
	}

	class QuickStart : MultiplayerQuickStartScreen {
		public int NewMap() { gameConfig = null; InitGameConfig(); return gameConfig.map; }
	}

	[Fact]
	public void QuickStartPicksOnlyMapsTheConfigHas() {
		Player.ClearAllMembers();
		Player.manifest = new Manifest[0];
		var go = new GameObject("q");
		go.SetActive(false);
		var q = go.AddComponent<QuickStart>();
		var maps = new HashSet<int>();
		for (int i = 0; i < 200; i++) maps.Add(q.NewMap());
		Assert.Equal(Enumerable.Range(MultiplayerConfig.minMap, MultiplayerConfig.maxMap - MultiplayerConfig.minMap), maps.OrderBy(m => m));
	}

	class Stop : IDisposable {
		readonly MasterServer m;
		public Stop(MasterServer master) { m = master; }
		public void Dispose() { m.Stop(); }
	}
}
