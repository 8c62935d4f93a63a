/*
 * Sends one request to a master server over its own UDP socket and keeps resending it until the
 * matching reply arrives, a timeout passes or the query is cancelled. `Create` picks the endpoint
 * from the packet type, opens a socket on a dynamic port, builds the packet and registers the
 * object as a thread task. The worker thread then calls `Step`, which runs `StepSend` (teardown,
 * timeout, resend) and then `StepReceive` (poll, check the header). Results are handed to the game
 * thread through `RunOnGameThread` into virtual `On*` handlers, which call `Destroy` by default.
 * `Destroy` only sets flags, and the socket is closed on the next `StepSend`.
 */
using System;
using HomeNet;

namespace HomeNet
{
	//
	// NetMasterQuery
	//
	public class NetMasterQuery : NetTask
	{
		#region enums and constants
		/// <summary>
		/// Every packet sent or accepted starts with this signature, then the protocol version,
		/// then the packet type, each as a 16-bit value.
		/// </summary>
		public const ushort			masterPacketSignature	= 0x1973;
		public const ushort			masterProtocolVersion	= (ushort)NetConfig.homeNetProtocolVersion;

		public enum MasterPacketType
		{
			/// <summary>
			/// `NoReply` is the expected reply for `KeepAlive`, so such a query stops after its
			/// first send without waiting.
			/// </summary>
			NoReply						= 0,

			// Server query: keepalive for the already registered session
			KeepAlive					= 1,
			KeepAliveReply				= 2,

			// Common packets
			InvalidProtocolVersionReply	= 3,
			RequestPublicIP				= 4,
			RequestPublicIPReply		= 5,
			RequestConnectHostToJoiningClient	= 6,

			// Session packets
			RegisterSession				= 7,
			RegisterSessionReply		= 8,
			SetSessionPlayersCount		= 9,
			SetSessionPlayersCountReply	= 10,
			UnregisterSession			= 11,	
			UnregisterSessionReply		= 12,

			GetSessions					= 13,
			GetSessionsReply			= 14,
			
			// Custom client packets
			CustomPacket				= 15,	
			CustomPacketReply			= 16,	

			PingHostToJoiningClient		= 17,
		};
		#endregion

		#region variables
		/// <summary>
		/// Guards the packet type fields, `sendPacket` and the timing fields, because `SendQuery`
		/// and the worker thread's send and receive can touch them at the same time.
		/// </summary>
		protected object				mutex = new object();

		/// <summary>
		/// When true, the sessions host is used; otherwise the customs host is used.
		/// </summary>
		protected bool					sessionsHost;
		protected NetUdpSocket			socket;


		protected NetByteStream			sendPacket;

		protected NetEndPoint			masterEndPoint;

		protected int					startTimeMs;
		/// <summary>
		/// A value of -1 makes the next `StepSend` send at once instead of waiting out the resend
		/// interval.
		/// </summary>
		protected int					lastSendTimeMs = -1;

		protected MasterPacketType		packetType;
		protected MasterPacketType		replyPacketType;

		/// <summary>
		/// `stop` ends sending and reply handling, `destroyRequest` marks a teardown still to be
		/// done on the worker thread, and `destroyed` marks it as done.
		/// </summary>
		protected bool					stop;
		protected bool					destroyRequest;
		protected bool					destroyed;
		#endregion

		/// <summary>
		/// Returns false without registering when `Networking` is missing, no host is configured or
		/// the socket cannot be opened. The packet is built before `AddThreadTask`, so the first
		/// `Step` already has data to send.
		/// </summary>
		public bool Create(MasterPacketType _packetType, NetByteStream data)
		{
			if(Networking.Instance == null)
			{
				Networking.InternalLogError("NetMasterQuery: Networking.Instance is required to start query");
				return false;
			}

			sessionsHost = IsSessionPacket(_packetType);
			if(sessionsHost)
			{
				if(NetConfig.masterSessionsHost.Length > 0)
					masterEndPoint = new NetEndPoint(NetConfig.masterSessionsHost, NetConfig.masterSessionsPort);
			}
			else
			{
				if(NetConfig.masterCustomsHost.Length > 0)
					masterEndPoint = new NetEndPoint(NetConfig.masterCustomsHost, NetConfig.masterCustomsPort);
			}

			if(masterEndPoint == null)
			{
				return false;
			}

			try
			{
				// use dynamic local port
				socket = new NetUdpSocket(0);
			}
			catch(Exception e)
			{
				socket = null;
				Networking.InternalLogError("NetMasterQuery: socket exception " + e);
				return false;
			}

			// `SendQuery` reads the current time from `Networking.Instance`, which was checked
			// above.
			SendQuery(_packetType, data);

			Networking.Instance.AddThreadTask(this);

			return true;
		}

		/// <summary>
		/// Reuses the socket and the endpoint chosen in `Create`, so a query made for the sessions
		/// host keeps sending there even if the new packet type is a custom one.
		/// </summary>
		public void SendNextQuery(MasterPacketType _packetType, NetByteStream data)
		{
			SendQuery(_packetType, data);
		}

		protected void SendQuery(MasterPacketType _packetType, NetByteStream data)
		{
			lock(mutex)
			{
				packetType = _packetType;

				replyPacketType = GetReplyPacket(packetType);

				if(sendPacket == null)
					sendPacket = new NetByteStream();

				// `Clear` lets the same buffer be reused across queries.
				sendPacket.Clear();
				sendPacket.Write(masterPacketSignature);
				sendPacket.Write(masterProtocolVersion);
				sendPacket.Write((UInt16)packetType);

				if(data != null)
				{
					sendPacket.WriteRawBytes(data);
				}

				// Restarts the timeout window, forces an immediate send and clears `stop`, so a
				// query that had finished sends again.
				lastSendTimeMs = -1;
				startTimeMs = Networking.Instance.GetCurrentTimeInMs();
				stop = false;
			}

			// `KeepAlive` queries are left out of the notice log; every other type logs its start.
			if(packetType == MasterPacketType.KeepAlive)
			{
			}
			else
			{
				Networking.InternalLog(DebugLevel.Notice, "NetMasterQuery: start query packetType=" + packetType);
			}
		}

		/// <summary>
		/// Teardown does not happen here; it happens on the worker thread's next `StepSend`.
		/// </summary>
		public void CancelQuery()
		{
			Destroy();
		}

		public bool IsStopped()
		{
			return stop;
		}
		
		public bool IsDestroyed()
		{
			return destroyed;
		}

		/// <summary>
		/// Returns false when there is no socket or packet, or once teardown has run. Checking
		/// `destroyed` between the two steps keeps `StepReceive` from polling a socket that was
		/// just closed.
		/// </summary>
		public virtual bool Step()
		{
			if(!StepSend())
				return false;
			if(destroyed)
				return false;
			if(!StepReceive())
				return false;

			return true;
		}

		protected bool IsSessionPacket(MasterPacketType packetType)
		{
			switch(packetType)
			{
			case MasterPacketType.KeepAlive:
			case MasterPacketType.RegisterSession:
			case MasterPacketType.SetSessionPlayersCount:
			case MasterPacketType.UnregisterSession:
			case MasterPacketType.GetSessions:
				return true;

			case MasterPacketType.CustomPacket:
				return false;

			// Reply types and `NoReply` land here and fall back to the customs host.
			default:
				Networking.InternalLogError("NetMasterQuery: invalid packetType=" + packetType);
				break;
			}

			return false;
		}

		protected MasterPacketType GetReplyPacket(MasterPacketType packetType)
		{
			switch(packetType)
			{
			case MasterPacketType.KeepAlive:	
				return MasterPacketType.NoReply;

			case MasterPacketType.RegisterSession:
				return MasterPacketType.RegisterSessionReply;
			case MasterPacketType.SetSessionPlayersCount:
				return MasterPacketType.SetSessionPlayersCountReply;
			case MasterPacketType.UnregisterSession:
				return MasterPacketType.UnregisterSessionReply;
			case MasterPacketType.GetSessions:
				return MasterPacketType.GetSessionsReply;
			case MasterPacketType.CustomPacket:
				return MasterPacketType.CustomPacketReply;
			default:
				Networking.InternalLogError("NetMasterQuery: invalid packetType=" + packetType);
				break;
			}
			// After logging an unknown type, the query waits for `CustomPacketReply`.
			return MasterPacketType.CustomPacketReply;
		}

		/// <summary>
		/// Only sets flags, so it can be called from the game-thread handlers without touching the
		/// socket.
		/// </summary>
		protected void Destroy()
		{
			stop = true;
			destroyRequest = true;
		}

		protected bool StepSend()
		{
			if(socket == null || sendPacket == null)
				return false;

			// Runs at most once, because the flag is cleared. After it, `stop` is true, so this
			// returns true and `Step` then returns false on `destroyed`.
			if(destroyRequest)
			{
				destroyRequest = false;

				try
				{
					socket.Close();
				}
				catch (Exception e)
				{
					Networking.InternalLogError("NetSession.Destroy: close socket exception " + e);
				}

				Networking.Instance.RemoveThreadTask(this);
				destroyed = true;
			}

			if(stop)
				return true;

			// For example, with a start at 1000 ms and a 10000 ms timeout, the query times out at
			// 11001 ms (10001 > 10000), and `StepTimeout` receives the expected reply type.
			if(Networking.Instance.GetCurrentTimeInMs() - startTimeMs > NetConfig.timeoutMasterServerTimeMs)
			{
				stop = true;
				StepTimeout(replyPacketType);
				return true;
			}

			int currentTimeMs = Networking.Instance.GetCurrentTimeInMs();
			// The send happens under the lock so `SendQuery` cannot rebuild the packet while it is
			// being sent.
			if(lastSendTimeMs < 0 || currentTimeMs - lastSendTimeMs > NetConfig.resendMasterServerTimeMs)
			{
				lock(mutex)
				{
					lastSendTimeMs = currentTimeMs;

					socket.Send(sendPacket.GetData(), sendPacket.GetLength(), masterEndPoint);
				}

				// If no reply is expected, then complete the query after force sending in case of route is established
				if(replyPacketType == MasterPacketType.NoReply)
				{
					// No timeout callback follows, because `stop` is already set.
					stop = true;
				}
			}

			return true;
		}

		protected bool StepReceive()
		{
			if(socket == null)
				return false;

			// Poll socket for a packet
			if( socket.Available > 0)
			{
				// At most one datagram is read per `Step`.
				NetEndPoint remoteAddress = new NetEndPoint();
				byte[] packetBytes = socket.Receive(ref remoteAddress);

				// Packets that arrive after `stop` are read and dropped, which empties the socket.
				if(packetBytes != null && packetBytes.Length > 0 && !stop)
				{
					NetByteStream receivePacket = new NetByteStream(packetBytes);
					bool replied = false;
					lock(mutex)
					{
						UInt16 packetSignature = receivePacket.Read<UInt16>();
						UInt16 protocolVersion = receivePacket.Read<UInt16>();

						if(packetSignature == masterPacketSignature)
						{
							if(protocolVersion == masterProtocolVersion)
							{
								UInt16 replyPacket = receivePacket.Read<UInt16>();
								// A different reply type is logged and ignored, and the query
								// keeps resending until the right reply arrives or it times out.
								if(replyPacket == unchecked((UInt16)replyPacketType))
								{
									// Marks the end of the three-value header (6 bytes) as the
									// start, so the handlers read only the payload.
									receivePacket.SetStartReadPos(receivePacket.GetReadPos());
									stop = replied = true;
								}
								else
								{
									Networking.InternalLog(DebugLevel.Notice, "NetMasterQuery.StepReceive: received not expected replyPacket=" + (MasterPacketType)replyPacket + " replyPacketType=" + replyPacketType); 
								}
							}
							else
							{
								Networking.InternalLogError("NetMasterQuery.StepReceive: received invalid protocolVersion=" + protocolVersion); 
								// Passes +1 when the server's version is higher and -1 when it is
								// lower. `stop` is not set here, so without `Destroy` from the
								// handler the query would keep resending.
								StepReceiveInvalidProtocolVersion(protocolVersion > masterProtocolVersion ? 1 : -1);
							}
						}
						else
						{
							Networking.InternalLogError("NetMasterQuery.StepReceive: received invalid packetSignature=" + packetSignature); 
						}
					}

					// Runs outside the lock so the callback scheduling does not hold the mutex; only
					// for this packet's matching reply, not for a stop set by the game thread.
					if(replied)
					{
						StepReceiveReply(replyPacketType, receivePacket);
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Called on the worker thread, and the work is moved to the game thread.
		/// </summary>
		protected virtual void StepTimeout(MasterPacketType replyType)
		{
			Networking.Instance.RunOnGameThread(	
				delegate() {
				OnTimeout(replyType);
			});
		}

		/// <summary>
		/// An override that does not call `Destroy` leaves the socket open and the task registered,
		/// with `stop` set.
		/// </summary>
		protected virtual void OnTimeout(MasterPacketType replyType)
		{
			Destroy();
		}

		/// <summary>
		/// `data` is the received stream, positioned at the payload.
		/// </summary>
		protected virtual void StepReceiveReply(MasterPacketType replyType, NetByteStream data)
		{
			Networking.Instance.RunOnGameThread(	
				delegate() {
				OnReceiveReply(replyType, data);
			});
		}

		protected virtual void OnReceiveReply(MasterPacketType replyType, NetByteStream data)
		{
			Destroy();
		}

		protected virtual void StepReceiveInvalidProtocolVersion(int versionDiff)
		{
			Networking.Instance.RunOnGameThread(	
				delegate() {
				OnReceiveInvalidProtocolVersion(versionDiff);
			});
		}

		/// <summary>
		/// Default handling ends the query on a version mismatch.
		/// </summary>
		protected virtual void OnReceiveInvalidProtocolVersion(int versionDiff)
		{
			Destroy();
		}
	};
}
