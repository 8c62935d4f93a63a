/*
 * Runs one side of a session. The game thread calls the public API and UpdateOnGameThread, while
 * Step is called repeatedly from another thread to read the socket, resend, ping and broadcast.
 * State that both threads touch is guarded by mutex, and every event for the game is queued with
 * RunOnGameThread and dropped if localDestroyed is set by then. A session is used once: StartHost
 * or StartJoin opens the socket, and the session ends either through Destroy on the game thread or
 * through Close from Step, after which closed stays true. Every packet starts with packetSignature
 * and a MessageType byte, followed by the fields listed beside that type.
 */
using System;
using System.Collections.Generic;

namespace HomeNet
{
	/// <summary>
	/// A session over one UDP socket. The host (player 0) accepts joiners (ids 1, 2, ...) up to
	/// maxPlayersCount and relays their packets to the others, so every client talks to the host
	/// only. Reliable packets carry a sequence number per link, are acked, resent after
	/// max(RTT * resendReliableRTTRatio, resendReliableMinDelayMs) and delivered in order;
	/// unreliable ones are sequenced (older ones dropped). Pings measure RTT, and a link silent
	/// for timeoutConnectedPlayerTimeMs is dropped.
	/// </summary>
	public class NetSession : NetTask
	{
		#region enums and constants
		/// <summary>
		/// Handle and NetLANDiscovery ignore any datagram whose first two bytes differ from this
		/// value.
		/// </summary>
		public const UInt16		packetSignature = 0x484E;

		public enum MessageType : byte
		{
			JoinRequest		= 1,	// int protocolVersion, string gameID
			JoinAccept		= 2,	// short yourID, short hostID
			JoinReject		= 3,	// byte SessionDestroyCause
			Reliable		= 4,	// int seq, message
			Unreliable		= 5,	// int seq, message
			Ack				= 6,	// int seq
			Ping			= 7,	// int timeMs
			Pong			= 8,	// int timeMs
			Leave			= 9,	// byte SessionDestroyCause
			LanInfo			= 10,	// see NetLANDiscovery
		};

		// What a Reliable/Unreliable packet carries.
		protected enum Kind : byte
		{
			User			= 0,	// short from, byte target, short packetType, payload
			PlayerJoined	= 1,	// short id
			PlayerLeft		= 2,	// short id, byte cause
		};

		/// <summary>
		/// These channel numbers are reported with each delivered packet: 0 for reliable, 1 for
		/// unreliable.
		/// </summary>
		protected const sbyte	reliableChannel = 0;
		protected const sbyte	unreliableChannel = 1;
		/// <summary>
		/// The window for buffering early reliable packets: with 10 expected, seq 1033 is kept and
		/// 1034 is not.
		/// </summary>
		protected const int		maxOutOfOrder = 1024;

		protected class Pending
		{
			/// <summary>
			/// The whole packet as first sent, resent unchanged until its seq is acked.
			/// </summary>
			public byte[]	data;
			public int		lastSendMs;
		};

		protected class Peer
		{
			/// <summary>
			/// -1 until assigned. The host sets it when a client joins, and a client sets its
			/// hostPeer's id from JoinAccept.
			/// </summary>
			public short		id = -1;
			public NetEndPoint	endPoint;
			/// <summary>
			/// Sending side: the next seq to stamp, and copies awaiting an ack keyed by seq.
			/// </summary>
			public int			nextReliableSeq;
			public Dictionary<int, Pending>	unacked = new Dictionary<int, Pending>();
			/// <summary>
			/// Receiving side: the only seq handled next. Later ones wait in outOfOrder as their
			/// remaining bytes.
			/// </summary>
			public int			expectedReliableSeq;
			public Dictionary<int, byte[]>	outOfOrder = new Dictionary<int, byte[]>();
			public int			nextUnreliableSeq;
			/// <summary>
			/// -1 so that the first unreliable seq, 0, is accepted.
			/// </summary>
			public int			lastUnreliableSeq = -1;
			public int			lastReceiveMs;
			public int			lastPingMs;
			public List<int>	rttProbes = new List<int>();
			/// <summary>
			/// The mean of rttProbes. It is 0 until a Pong arrives, so resends first use the
			/// minimum delay.
			/// </summary>
			public int			rttMs;
		};
		#endregion

		#region variables
		protected Networking	networking;
		protected object		mutex = new object();
		protected NetUdpSocket	socket;

		protected bool			isServer;
		protected bool			connected;
		protected bool			closed;
		protected bool			localDestroyed;
		protected short			localID = -1;
		protected short			serverID = -1;
		/// <summary>
		/// Ids are never reused, so a player who leaves and rejoins gets a new one.
		/// </summary>
		protected short			nextPlayerID = 1;
		protected bool			newPlayersDisabled;

		protected NetSessionInfo	info;
		protected int			gamePort;
		/// <summary>
		/// On the host, one entry per joined client; on a client, only the host.
		/// </summary>
		protected Dictionary<NetEndPoint, Peer>	peers = new Dictionary<NetEndPoint, Peer>();
		protected Peer			hostPeer;

		protected int			joinStartMs;
		/// <summary>
		/// -1 makes StepJoin send the first request at once; lastLanSendMs works the same way.
		/// </summary>
		protected int			lastJoinSendMs = -1;

		protected bool			broadcastOnLAN;
		protected NetUdpSocket	lanSocket1;
		protected NetUdpSocket	lanSocket2;
		protected int			lastLanSendMs = -1;

		protected NetMasterRegisterQuery	masterQuery;
		/// <summary>
		/// The time of the last player count change, or -1 when the master server is up to date.
		/// </summary>
		protected int			playersChangedMs = -1;
		protected int			lastKeepAliveMs;

		/// <summary>
		/// This machine's address as the master server sees it, once asked (getPublicAddress).
		/// </summary>
		public NetEndPoint		publicAddress;
		#endregion

		public NetSession(Networking _networking)
		{
			networking = _networking;
		}

		#region public API (game thread)
		public bool IsConnected()
		{
			return connected && !closed;
		}

		public bool IsServer()
		{
			return isServer;
		}

		public NetPlayer GetLocalPlayer()
		{
			// Returns a new NetPlayer on each call, or null before hosting or before JoinAccept.
			return localID >= 0 ? new NetPlayer(localID) : null;
		}

		public NetPlayer GetServerPlayer()
		{
			return serverID >= 0 ? new NetPlayer(serverID) : null;
		}

		public int GetLocalPort()
		{
			NetUdpSocket s = socket;
			return s == null ? 0 : s.GetLocalPort();
		}

		/// <summary>
		/// Leaves the session now: peers are told, the master server entry is removed, and
		/// destroyedSession is raised before this returns.
		/// </summary>
		public void Destroy()
		{
			lock(mutex)
			{
				if(closed)
					return;
				closed = true;
				localDestroyed = true;

				// A host leaving after DisableNewPlayers reports ServerQuitByGUI, otherwise
				// ServerClosed; a client reports ClientLeft.
				SessionDestroyCause leaveCause = isServer ? (newPlayersDisabled ? SessionDestroyCause.ServerQuitByGUI : SessionDestroyCause.ServerClosed) : SessionDestroyCause.ClientLeft;
				// Leave goes out twice per peer as a plain system packet, with no ack or resend.
				if(connected)
					foreach(Peer p in peers.Values)
						for(int i = 0; i < 2; i++)
							SendSystem(p, MessageType.Leave, (byte)leaveCause);
				// closed is already set, so Step quits and any later Close returns at once.
				CloseSockets();
			}

			// Unregister and the events run outside the lock; localDestroyed, set above, already
			// makes queued callbacks skip.
			if(masterQuery != null)
				masterQuery.Unregister();

			networking.RemoveSession(this);
			networking.RaiseDestroyedSession(this, isServer ? SessionDestroyCause.SessionDestroyedLocally : SessionDestroyCause.LeavedSession);
		}

		/// <summary>
		/// The host takes no more joiners; the session leaves the master server's list and the LAN.
		/// </summary>
		public void DisableNewPlayers()
		{
			lock(mutex)
			{
				// From here on, HandleJoinRequest rejects every joiner as if the session were
				// full, and UpdateOnGameThread reports the session as not open.
				newPlayersDisabled = true;
				broadcastOnLAN = false;
			}
			if(masterQuery != null)
				masterQuery.Unregister();
		}

		public void SendR(SendTarget target, short packetType, NetByteStream data)
		{
			Send(true, target, packetType, data);
		}

		public void SendUO(SendTarget target, short packetType, NetByteStream data)
		{
			Send(false, target, packetType, data);
		}
		#endregion

		#region start
		internal bool StartHost(NetCreateSessionParams p)
		{
			try
			{
				// gamePort is taken below from the opened socket rather than from p, and that is
				// the port the LAN broadcasts advertise.
				socket = new NetUdpSocket(p.gamePort);
			}
			catch(Exception e)
			{
				Networking.InternalLogError("NetSession: can't open game port " + p.gamePort + ": " + e.Message);
				return false;
			}

			isServer = true;
			connected = true;
			localID = 0;
			serverID = 0;
			gamePort = socket.GetLocalPort();
			info = p.sessionInfo ?? new NetSessionInfo();
			// The host counts itself; playersCount is later kept at peers.Count + 1.
			info.playersCount = 1;
			Networking.InternalLog(DebugLevel.Notice, "NetSession: hosting on port " + gamePort + " maxPlayers=" + info.maxPlayersCount);

			if(p.openUPnP)
				Networking.InternalLog(DebugLevel.Notice, "NetSession: UPnP: no router device, no port mapping");
			if(p.getPublicAddress)
				new NetMasterPublicIPQuery().Start(this);
			if(p.registerOnMasterServer)
			{
				masterQuery = new NetMasterRegisterQuery(this);
				if(!masterQuery.Register(NetConfig.gameID, gamePort, info))
				{
					masterQuery = null;
					Networking.InternalLogError("NetSession: can't register on the master server");
					// The failure event is queued, and skipped if the session is destroyed first.
					networking.RunOnGameThread(delegate() {
						if(!localDestroyed)
							networking.RaiseFailedRegisterSessionInMasterServer(this);
					});
				}
			}
			if(p.broadcastSessionOnLAN)
			{
				broadcastOnLAN = true;
				lanSocket1 = OpenLanSocket(NetConfig.defaultSessionLanBroadcastLocalPort1);
				lanSocket2 = OpenLanSocket(NetConfig.defaultSessionLanBroadcastLocalPort2);
			}
			return true;
		}

		protected NetUdpSocket OpenLanSocket(int port)
		{
			try
			{
				// If the preferred local port cannot be opened, port 0 is tried before giving up
				// on that socket.
				return new NetUdpSocket(port);
			}
			catch(Exception)
			{
				try
				{
					return new NetUdpSocket(0);
				}
				catch(Exception e)
				{
					Networking.InternalLogError("NetSession: no LAN broadcast socket: " + e.Message);
					return null;
				}
			}
		}

		internal bool StartJoin(NetJoinSessionParams p)
		{
			try
			{
				socket = new NetUdpSocket(0);
			}
			catch(Exception e)
			{
				Networking.InternalLogError("NetSession: can't open a socket: " + e.Message);
				return false;
			}

			isServer = false;
			info = p.sessionInfo;
			// The host gets a Peer with id -1 until JoinAccept. While connected is still false,
			// Step runs StepJoin instead of StepPeers.
			hostPeer = new Peer();
			hostPeer.endPoint = p.sessionInfo.hostAddress;
			peers[hostPeer.endPoint] = hostPeer;
			joinStartMs = networking.GetCurrentTimeInMs();
			Networking.InternalLog(DebugLevel.Notice, "NetSession: joining " + hostPeer.endPoint);

			if(p.openUPnP)
				Networking.InternalLog(DebugLevel.Notice, "NetSession: UPnP: no router device, no port mapping");
			if(p.getPublicAddress)
				new NetMasterPublicIPQuery().Start(this);
			return true;
		}
		#endregion

		#region game thread
		/// <summary>
		/// Master server upkeep, from Networking.Update: keepalives and the player count.
		/// </summary>
		internal void UpdateOnGameThread()
		{
			// Acts only when masterQuery reports that it is both registered and stopped.
			if(masterQuery == null || closed || !masterQuery.IsRegistered() || !masterQuery.IsStopped())
				return;

			int now = networking.GetCurrentTimeInMs();
			int changedMs;
			byte count;
			bool open;
			lock(mutex)
			{
				changedMs = playersChangedMs;
				count = info.playersCount;
				open = !newPlayersDisabled;
			}
			// A player count change waits updateMasterChangedPlayerCountDelayTimeMs, so several
			// joins or leaves within that time become one update, which also counts as a
			// keepalive.
			if(changedMs >= 0 && now - changedMs > NetConfig.updateMasterChangedPlayerCountDelayTimeMs)
			{
				lock(mutex)
				{
					playersChangedMs = -1;
				}
				masterQuery.SetPlayersCount(count, open);
				lastKeepAliveMs = now;
			}
			else if(now - lastKeepAliveMs > NetConfig.keepAliveMasterServerTimeMs)
			{
				masterQuery.KeepAlive();
				lastKeepAliveMs = now;
			}
		}

		protected void Send(bool reliable, SendTarget target, short packetType, NetByteStream data)
		{
			// The payload is copied before the lock, so the caller may reuse its stream right
			// away.
			byte[] payload = data == null ? new byte[0] : data.ToArray();
			lock(mutex)
			{
				if(!connected || closed)
					return;

				if(isServer)
				{
					// On the host, Host and AllInclusive reach the host's own game through
					// Deliver. Every target but Host goes to all clients, which receive the target
					// inside the packet.
					if(target == SendTarget.Host || target == SendTarget.AllInclusive)
						Deliver(localID, reliable, packetType, payload);
					if(target != SendTarget.Host)
						foreach(Peer p in peers.Values)
							SendUser(p, reliable, localID, target, packetType, payload);
				}
				else
				{
					// A client sends all traffic to the host with the target inside, and the host
					// relays it; AllInclusive is also delivered locally straight away.
					SendUser(hostPeer, reliable, localID, target, packetType, payload);
					if(target == SendTarget.AllInclusive)
						Deliver(localID, reliable, packetType, payload);
				}
			}
		}

		protected void Deliver(short from, bool reliable, short packetType, byte[] payload)
		{
			// Delivery is always queued, even for the local player, so packets reach the game only
			// on its own thread.
			networking.RunOnGameThread(delegate() {
				if(!localDestroyed)
					networking.RaiseReceivePacket(this, from, reliable ? reliableChannel : unreliableChannel, packetType, payload);
			});
		}
		#endregion

		#region sending (under mutex)
		protected NetByteStream NewPacket(MessageType type)
		{
			NetByteStream s = new NetByteStream();
			s.Write(packetSignature);
			s.Write((byte)type);
			return s;
		}

		protected void SendRaw(Peer p, NetByteStream s)
		{
			// Only GetLength bytes go out, since the stream's array may be larger.
			if(socket != null)
				socket.Send(s.GetData(), s.GetLength(), p.endPoint);
		}

		protected void SendSystem(Peer p, MessageType type, params object[] values)
		{
			NetByteStream s = NewPacket(type);
			for(int i = 0; i < values.Length; i++)
				s.WriteObject(values[i]);
			SendRaw(p, s);
		}

		protected void SendMessage(Peer p, bool reliable, NetByteStream message)
		{
			NetByteStream s = NewPacket(reliable ? MessageType.Reliable : MessageType.Unreliable);
			// Sequence numbers are per peer and per channel, starting at 0.
			int seq = reliable ? p.nextReliableSeq++ : p.nextUnreliableSeq++;
			s.Write(seq);
			s.WriteRawBytes(message);
			if(reliable)
			{
				Pending pending = new Pending();
				// A copy is kept, keyed by seq, until the matching Ack removes it; StepPeers
				// resends it meanwhile.
				pending.data = s.ToArray();
				pending.lastSendMs = networking.GetCurrentTimeInMs();
				p.unacked[seq] = pending;
			}
			SendRaw(p, s);
		}

		protected void SendUser(Peer p, bool reliable, short from, SendTarget target, short packetType, byte[] payload)
		{
			// After the header and seq, the layout is Kind.User, the sender id, the target, the
			// packet type, then the raw payload.
			NetByteStream m = new NetByteStream();
			m.Write((byte)Kind.User);
			m.Write(from);
			m.Write((byte)target);
			m.Write(packetType);
			m.Write(payload, 0, payload.Length);
			SendMessage(p, reliable, m);
		}
		#endregion

		#region socket thread
		public virtual bool Step()
		{
			if(closed)
				return false;

			int now = networking.GetCurrentTimeInMs();
			// All waiting datagrams are handled before upkeep, each under the lock, and all use
			// the single now taken at the start of this Step.
			while(!closed && socket != null && socket.Available > 0)
			{
				NetEndPoint from = new NetEndPoint();
				byte[] bytes = socket.Receive(ref from);
				if(bytes == null)
					break;
				lock(mutex)
				{
					if(!closed)
						Handle(new NetByteStream(bytes), from, now);
				}
			}

			lock(mutex)
			{
				if(closed)
					return false;
				if(!isServer && !connected)
					StepJoin(now);
				else
					StepPeers(now);
				// The LAN announcement goes out at most once per
				// defaultSessionLanBroadcastSendIntervalMs while broadcastOnLAN is set.
				if(broadcastOnLAN && (lastLanSendMs < 0 || now - lastLanSendMs > NetConfig.defaultSessionLanBroadcastSendIntervalMs))
				{
					lastLanSendMs = now;
					BroadcastOnLAN();
				}
			}
			return !closed;
		}

		protected void StepJoin(int now)
		{
			if(now - joinStartMs > NetConfig.timeoutJoinToSessionTimeMs)
			{
				Close(SessionDestroyCause.JoinSessionFailedTimeout);
				return;
			}
			// Requests repeat every sendPingIntervalMs until JoinAccept sets connected or the join
			// timeout closes the session.
			if(lastJoinSendMs < 0 || now - lastJoinSendMs > NetConfig.sendPingIntervalMs)
			{
				lastJoinSendMs = now;
				SendSystem(hostPeer, MessageType.JoinRequest, NetConfig.GetProtocolVersion(), NetConfig.gameID);
			}
		}

		protected void StepPeers(int now)
		{
			// A copy is iterated because RemovePeer takes entries out of peers.
			foreach(Peer p in new List<Peer>(peers.Values))
			{
				if(now - p.lastReceiveMs > NetConfig.timeoutConnectedPlayerTimeMs)
				{
					Networking.InternalLog(DebugLevel.Notice, "NetSession: player " + p.id + " timed out");
					if(isServer)
						RemovePeer(p, SessionDestroyCause.ClientDisconnected);
					else
						Close(SessionDestroyCause.ClientDisconnected);
					continue;
				}

				// The resend delay follows the measured RTT but never drops below the minimum:
				// with an RTT of 80 ms, a ratio of 2 and a minimum of 200 ms it is max(160, 200) =
				// 200 ms.
				int resendMs = Math.Max((int)(p.rttMs * NetConfig.resendReliableRTTRatio), NetConfig.resendReliableMinDelayMs);
				foreach(Pending pending in p.unacked.Values)
					if(now - pending.lastSendMs > resendMs)
					{
						pending.lastSendMs = now;
						socket.Send(pending.data, pending.data.Length, p.endPoint);
					}

				if(now - p.lastPingMs > NetConfig.sendPingIntervalMs)
				{
					p.lastPingMs = now;
					// The Ping carries the sender's clock, and the echoed Pong gives the round
					// trip.
					SendSystem(p, MessageType.Ping, now);
				}
			}
		}

		protected void Handle(NetByteStream s, NetEndPoint from, int now)
		{
			if(s.Read<UInt16>() != packetSignature)
				return;
			MessageType type = (MessageType)s.Read<byte>();
			if(s.ReadFailed)
				return;

			Peer peer;
			// Peers are found by end point, so a datagram from an unknown address is dropped
			// unless it is a JoinRequest to the host.
			peers.TryGetValue(from, out peer);

			if(isServer && type == MessageType.JoinRequest)
			{
				HandleJoinRequest(s, from, peer, now);
				return;
			}
			if(peer == null)
				return;
			// Any valid packet, not only a Pong, keeps the link from timing out.
			peer.lastReceiveMs = now;

			switch(type)
			{
			case MessageType.JoinAccept:
				if(!isServer && !connected)
				{
					localID = s.Read<short>();
					serverID = s.Read<short>();
					hostPeer.id = serverID;
					connected = true;
					Networking.InternalLog(DebugLevel.Notice, "NetSession: joined as player " + localID);
					networking.RunOnGameThread(delegate() {
						if(!localDestroyed)
							networking.RaiseJoinSessionCompleted(this);
					});
				}
				break;

			case MessageType.JoinReject:
				if(!isServer && !connected)
					Close((SessionDestroyCause)s.Read<byte>());
				break;

			case MessageType.Ack:
				// An ack for an unknown or already removed seq changes nothing.
				peer.unacked.Remove(s.Read<int>());
				break;

			case MessageType.Ping:
				SendSystem(peer, MessageType.Pong, s.Read<int>());
				break;

			case MessageType.Pong:
				peer.rttProbes.Add(now - s.Read<int>());
				// Only the last playerRTTProbesCount samples are kept, and rttMs is their integer
				// mean: 40, 60 and 50 give 50.
				if(peer.rttProbes.Count > NetConfig.playerRTTProbesCount)
					peer.rttProbes.RemoveAt(0);
				int sum = 0;
				foreach(int rtt in peer.rttProbes)
					sum += rtt;
				peer.rttMs = sum / peer.rttProbes.Count;
				break;

			case MessageType.Leave:
				SessionDestroyCause cause = (SessionDestroyCause)s.Read<byte>();
				if(isServer)
					RemovePeer(peer, cause);
				else
					Close(cause);
				break;

			case MessageType.Reliable:
				if(!connected)
					break;
				int seq = s.Read<int>();
				if(s.ReadFailed)
					break;
				// Every reliable packet is acked, including duplicates of ones already handled, so
				// a lost ack is repaired by the next resend.
				SendSystem(peer, MessageType.Ack, seq);
				if(seq == peer.expectedReliableSeq)
				{
					peer.expectedReliableSeq++;
					HandleMessage(peer, true, s);
					byte[] next;
					// Buffered packets that now follow in sequence are handled in order until a
					// gap remains.
					while(!closed && peer.outOfOrder.TryGetValue(peer.expectedReliableSeq, out next))
					{
						peer.outOfOrder.Remove(peer.expectedReliableSeq);
						peer.expectedReliableSeq++;
						HandleMessage(peer, true, new NetByteStream(next));
					}
				}
				else if(seq > peer.expectedReliableSeq && seq - peer.expectedReliableSeq < maxOutOfOrder)
					peer.outOfOrder[seq] = s.ReadRemaining();
				break;

			case MessageType.Unreliable:
				if(!connected)
					break;
				int useq = s.Read<int>();
				// Only newer unreliable packets pass: after 7, seq 5 is dropped and 9 is accepted,
				// while 8 is lost for good.
				if(s.ReadFailed || useq <= peer.lastUnreliableSeq)
					break;
				peer.lastUnreliableSeq = useq;
				HandleMessage(peer, false, s);
				break;
			}
		}

		protected void HandleJoinRequest(NetByteStream s, NetEndPoint from, Peer peer, int now)
		{
			int protocolVersion = s.Read<int>();
			string gameID = s.Read<string>();

			// A JoinRequest from a known end point just repeats its JoinAccept.
			if(peer != null)
			{
				// a resent request: the accept was lost
				peer.lastReceiveMs = now;
				SendSystem(peer, MessageType.JoinAccept, peer.id, serverID);
				return;
			}

			Peer joiner = new Peer();
			joiner.endPoint = from;
			if(s.ReadFailed || protocolVersion != NetConfig.GetProtocolVersion() || gameID != NetConfig.gameID)
			{
				Networking.InternalLog(DebugLevel.Notice, "NetSession: rejected " + from + ": protocol " + protocolVersion + " game " + gameID);
				SendSystem(joiner, MessageType.JoinReject, (byte)SessionDestroyCause.NotAuthenticated);
				return;
			}
			// peers.Count + 1 counts the host: with maxPlayersCount 4, a third client is accepted
			// (2 + 1 < 4) and a fourth is rejected.
			if(newPlayersDisabled || peers.Count + 1 >= info.maxPlayersCount)
			{
				Networking.InternalLog(DebugLevel.Notice, "NetSession: rejected " + from + ": session full");
				SendSystem(joiner, MessageType.JoinReject, (byte)SessionDestroyCause.JoinSessionFailedMaxPlayersInSession);
				return;
			}

			joiner.id = nextPlayerID++;
			joiner.lastReceiveMs = now;
			joiner.lastPingMs = now;
			NetByteStream joined = new NetByteStream();
			joined.Write((byte)Kind.PlayerJoined);
			joined.Write(joiner.id);
			// Existing clients hear of the joiner before it is added, so the joiner gets no
			// PlayerJoined for itself.
			foreach(Peer p in peers.Values)
				SendMessage(p, true, joined);
			peers[from] = joiner;
			info.playersCount = (byte)(peers.Count + 1);
			// The change is stamped so UpdateOnGameThread passes the new count to the master
			// server.
			playersChangedMs = now;
			SendSystem(joiner, MessageType.JoinAccept, joiner.id, serverID);
			Networking.InternalLog(DebugLevel.Notice, "NetSession: player " + joiner.id + " joined from " + from);

			short id = joiner.id;
			networking.RunOnGameThread(delegate() {
				if(!localDestroyed)
					networking.RaisePlayerJoined(this, id);
			});
		}

		protected void HandleMessage(Peer peer, bool reliable, NetByteStream s)
		{
			Kind kind = (Kind)s.Read<byte>();
			if(kind == Kind.User)
			{
				short from = s.Read<short>();
				SendTarget target = (SendTarget)s.Read<byte>();
				short packetType = s.Read<short>();
				if(s.ReadFailed)
					return;
				byte[] payload = s.ReadRemaining();

				if(isServer)
				{
					// The host takes the sender id from the link, not from the packet, before
					// delivering and relaying.
					from = peer.id;
					Deliver(from, reliable, packetType, payload);
					// Relayed copies go out as new messages with each receiving link's own
					// sequence numbers, and they skip the original sender.
					if(target != SendTarget.Host)
						foreach(Peer p in peers.Values)
							if(p != peer)
								SendUser(p, reliable, from, target, packetType, payload);
				}
				else
					Deliver(from, reliable, packetType, payload);
			}
			else if(kind == Kind.PlayerJoined && !isServer)
			{
				short id = s.Read<short>();
				networking.RunOnGameThread(delegate() {
					if(!localDestroyed)
						networking.RaisePlayerJoined(this, id);
				});
			}
			else if(kind == Kind.PlayerLeft && !isServer)
			{
				short id = s.Read<short>();
				SessionDestroyCause cause = (SessionDestroyCause)s.Read<byte>();
				networking.RunOnGameThread(delegate() {
					if(!localDestroyed)
						networking.RaisePlayerDisconnected(this, id, cause);
				});
			}
		}

		protected void RemovePeer(Peer peer, SessionDestroyCause cause)
		{
			// Returns at once for a peer already removed, so a Leave and a timeout for the same
			// player are reported only once.
			if(!peers.Remove(peer.endPoint))
				return;
			info.playersCount = (byte)(peers.Count + 1);
			playersChangedMs = networking.GetCurrentTimeInMs();

			NetByteStream left = new NetByteStream();
			left.Write((byte)Kind.PlayerLeft);
			left.Write(peer.id);
			left.Write((byte)cause);
			foreach(Peer p in peers.Values)
				SendMessage(p, true, left);

			short id = peer.id;
			networking.RunOnGameThread(delegate() {
				if(!localDestroyed)
					networking.RaisePlayerDisconnected(this, id, cause);
			});
		}

		/// <summary>
		/// Ends the session from the socket thread; destroyedSession follows on the game thread.
		/// </summary>
		protected void Close(SessionDestroyCause cause)
		{
			if(closed)
				return;
			closed = true;
			CloseSockets();
			// Close runs on the socket thread; the cleanup and the event are queued, and skipped
			// if Destroy already ran.
			networking.RunOnGameThread(delegate() {
				if(localDestroyed)
					return;
				localDestroyed = true;
				if(masterQuery != null)
					masterQuery.Unregister();
				networking.RemoveSession(this);
				networking.RaiseDestroyedSession(this, cause);
			});
		}

		protected void CloseSockets()
		{
			if(socket != null)
				socket.Close();
			if(lanSocket1 != null)
				lanSocket1.Close();
			if(lanSocket2 != null)
				lanSocket2.Close();
		}

		protected void BroadcastOnLAN()
		{
			// The field order here must match what NetLANDiscovery.Receive reads: game id,
			// protocol version, game port, then the session info.
			NetByteStream s = NewPacket(MessageType.LanInfo);
			s.Write(NetConfig.gameID);
			s.Write(NetConfig.GetProtocolVersion());
			s.Write(gamePort);
			info.WriteTo(s);

			if(lanSocket1 != null)
				lanSocket1.Send(s.GetData(), s.GetLength(), new NetEndPoint(NetMasterSetting.LanAddress(), NetConfig.defaultSessionLanBroadcastPort1));
			// The second announcement goes to defaultHost when LanIsThisMachine is true, otherwise
			// to the multicast group.
			if(lanSocket2 != null)
				lanSocket2.Send(s.GetData(), s.GetLength(), new NetEndPoint(NetMasterSetting.LanIsThisMachine() ? NetMasterSetting.defaultHost : NetConfig.defaultSessionLanBroadcastMulticastGroup2, NetConfig.defaultSessionLanBroadcastPort2));
		}
		#endregion
	};
}
