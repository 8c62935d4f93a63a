/*
 * Runs HomeNet sessions and master server queries over loopback inside the test process. The
 * constructor resets the engine and creates the single Networking instance. Dispose destroys it
 * and writes back the NetConfig values copied into the fields when the test object was built,
 * because UseMaster and the timeout test change those static settings. Each test collects event
 * callbacks into lists and waits for them with TestGame.Until.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using HomeNet;
using HomeNetMaster;
using UnityEngine;
using Xunit;

// HomeNet over loopback: sessions between two NetSessions of one Networking, and NetMasterQuery's
// queries against the master stand-in (stubs/MasterServer) started in this process.
public class HomeNetTests : IDisposable
{
	readonly Networking net;
	readonly string masterHost = NetConfig.masterSessionsHost;
	readonly int masterPort = NetConfig.masterSessionsPort;
	readonly int masterTimeout = NetConfig.timeoutMasterServerTimeMs;

	public HomeNetTests()
	{
		EngineHost.Reset();
		Assert.True(Networking.CreateInstance(true));
		net = Networking.Instance;
	}

	public void Dispose()
	{
		if(Networking.Instance != null)
			Networking.Instance.Destroy();
		EngineHost.Reset();
		NetConfig.masterSessionsHost = masterHost;
		NetConfig.masterSessionsPort = masterPort;
		NetConfig.timeoutMasterServerTimeMs = masterTimeout;
	}

	/// <summary>
	/// A gamePort of 0 lets the system pick a free port, which Join reads back with GetLocalPort.
	/// UPnP, public address lookup and LAN broadcast are switched off so none of them runs during a
	/// test.
	/// </summary>
	NetSession Host(byte maxPlayers, bool registerOnMaster, params string[] customParams)
	{
		NetCreateSessionParams p = new NetCreateSessionParams();
		p.gamePort = 0;
		p.sessionInfo.maxPlayersCount = maxPlayers;
		p.sessionInfo.customParams = customParams;
		p.openUPnP = false;
		p.getPublicAddress = false;
		p.registerOnMasterServer = registerOnMaster;
		p.broadcastSessionOnLAN = false;
		NetSession session = net.CreateSession(p);
		Assert.NotNull(session);
		return session;
	}

	NetSession Join(NetSession host)
	{
		NetSessionInfo info = new NetSessionInfo();
		info.hostAddress = new NetEndPoint("127.0.0.1", host.GetLocalPort());
		NetJoinSessionParams p = new NetJoinSessionParams(info);
		p.openUPnP = false;
		p.getPublicAddress = false;
		return net.JoinSession(p);
	}

	void UseMaster(int port)
	{
		NetConfig.masterSessionsHost = "127.0.0.1";
		NetConfig.masterSessionsPort = port;
	}

	[Fact]
	public void JoinedClientSendsReliableInOrderAndAllInclusiveReachesSender()
	{
		List<NetSession> joined = new List<NetSession>();
		List<string> received = new List<string>();
		net.joinSessionCompleted += s => joined.Add(s);
		// Each received packet is labelled with the receiver's side and the sender's player ID,
		// and decoded as the single int it carries.
		net.receivePacket += (s, from, channel, type, data) => received.Add((s.IsServer() ? "host" : "client") + " from " + from + ": " + new NetByteStream(data).Read<int>());

		NetSession host = Host(2, false);
		NetSession client = Join(host);
		Assert.True(TestGame.Until(() => joined.Count == 1));
		Assert.Same(client, joined[0]);
		Assert.Equal(1, client.GetLocalPlayer().GetPlayerID());
		Assert.Equal(0, client.GetServerPlayer().GetPlayerID());

		NetByteStream stream = new NetByteStream();
		// One stream is reused for the ints 0 to 29. AllInclusive delivers each packet to the host
		// and also back to the sender, hence the 60 packets awaited below.
		for(int i = 0; i < 30; i++)
		{
			stream.ClearWrite(i);
			client.SendR(SendTarget.AllInclusive, 5, stream);
		}
		Assert.True(TestGame.Until(() => received.Count == 60));

		List<string> atHost = received.FindAll(r => r.StartsWith("host"));
		List<string> atClient = received.FindAll(r => r.StartsWith("client"));
		// The index-by-index comparison checks reliable ordering on both sides. The client's own
		// copies still name player 1 as the sender.
		for(int i = 0; i < 30; i++)
		{
			Assert.Equal("host from 1: " + i, atHost[i]);
			Assert.Equal("client from 1: " + i, atClient[i]);
		}
	}

	[Fact]
	public void JoinToFullSessionFailsWithMaxPlayers()
	{
		List<SessionDestroyCause> causes = new List<SessionDestroyCause>();
		List<NetSession> joined = new List<NetSession>();
		net.destroyedSession += (s, cause) => causes.Add(cause);
		net.joinSessionCompleted += s => joined.Add(s);

		// With maxPlayersCount 2, the host and the first client fill the session. The second
		// client's join is refused and ends as a destroyed session with the max-players cause, not
		// as a completed join.
		NetSession host = Host(2, false);
		Join(host);
		Assert.True(TestGame.Until(() => joined.Count == 1));

		NetSession third = Join(host);
		Assert.True(TestGame.Until(() => causes.Count == 1));
		Assert.Equal(SessionDestroyCause.JoinSessionFailedMaxPlayersInSession, causes[0]);
		Assert.False(third.IsConnected());
		Assert.Single(joined);
	}

	[Fact]
	public void SessionRegisteredOnMasterIsListedUntilUnregistered()
	{
		MasterServer master = new MasterServer();
		// Port 0 puts the master on a free port. The finally block stops it even when an assert
		// throws.
		master.Start(0);
		try
		{
			UseMaster(master.Port);
			List<NetSessionInfo> listed = new List<NetSessionInfo>();
			List<bool> finished = new List<bool>();
			net.receivedMasterServerSession += info => listed.Add(info);
			net.finishedReceiveMasterServerSessions += (timeout, more, versionDiff) => finished.Add(timeout);

			NetSession host = Host(2, true, "Anne", "2,1,2,0,3,1");
			Assert.True(TestGame.Until(() => master.SessionCount == 1));

			net.GetMasterServerSessions("4,2,2,0,3,1", 0, 3);
			Assert.True(TestGame.Until(() => finished.Count == 1));
			// The handler records only the timeout flag, so false here means the master answered
			// in time.
			Assert.False(finished[0]);
			Assert.Single(listed);
			Assert.Equal("127.0.0.1:" + host.GetLocalPort(), listed[0].hostAddress.ToString());
			Assert.Equal(new[] { "Anne", "2,1,2,0,3,1" }, listed[0].customParams);

			// another players count is filtered out
			net.GetMasterServerSessions("2,1,4,0,3,1", 0, 3);
			Assert.True(TestGame.Until(() => finished.Count == 2));
			Assert.Single(listed);

			host.Destroy();
			Assert.True(TestGame.Until(() => master.SessionCount == 0));
			// Once Destroy has unregistered the host, the same query finishes without a timeout
			// but adds nothing to listed.
			net.GetMasterServerSessions("2,1,2,0,3,1", 0, 3);
			Assert.True(TestGame.Until(() => finished.Count == 3));
			Assert.False(finished[2]);
			Assert.Single(listed);
		}
		finally
		{
			master.Stop();
		}
	}

	[Fact]
	public void QueryWithNoMasterAnsweringTimesOut()
	{
		// A bound UDP socket that never answers is set as the master, and the 1000 ms timeout
		// keeps the wait short. Both the list query and the registration time out.
		// silent.Available shows that datagrams did reach the port, so the failure comes from the
		// missing answer.
		using(Socket silent = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
		{
			silent.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			UseMaster(((IPEndPoint)silent.LocalEndPoint).Port);
			NetConfig.timeoutMasterServerTimeMs = 1000;
			List<bool> finished = new List<bool>();
			List<NetSession> failed = new List<NetSession>();
			net.finishedReceiveMasterServerSessions += (timeout, more, versionDiff) => finished.Add(timeout);
			net.failedRegisterSessionInMasterServer += s => failed.Add(s);

			net.GetMasterServerSessions("2,1,2,0,3,1", 0, 3);
			NetSession host = Host(2, true, "Anne", "2,1,2,0,3,1");
			Assert.True(TestGame.Until(() => finished.Count == 1 && failed.Count == 1));
			Assert.True(finished[0]);
			Assert.Same(host, failed[0]);
			Assert.True(silent.Available > 0);
		}
	}
}
