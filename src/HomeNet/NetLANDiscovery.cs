/*
 * Runs one LAN search. The constructor opens both listening sockets, then Step is called
 * repeatedly to drain them and check the timeout, and results are handed over through
 * RunOnGameThread. stopped makes Step quit, while done keeps queued callbacks from acting once the
 * search has ended, so only one of found or timeout is ever raised.
 */
using System;
using System.Collections.Generic;

namespace HomeNet
{
	/// <summary>
	/// Listens for hosts broadcasting their session on the LAN ports. Each new host of the same game
	/// is put to the game's filter on the game thread: the first that passes raises
	/// lanDiscoveryFound, otherwise lanDiscoveryTimeout follows after the params' timeout.
	/// </summary>
	public class NetLANDiscovery : NetTask
	{
		protected Networking		networking;
		protected NetLANDiscoveryParams	discoveryParams;
		protected Func<NetSessionInfo, object, bool>	filter;
		protected object			filterParam;

		protected NetUdpSocket		socket1;
		protected NetUdpSocket		socket2;
		protected int				startTimeMs;
		/// <summary>
		/// Holds the hosts already offered to the filter. A full session is skipped before it is
		/// added, so it can be offered again once a slot opens.
		/// </summary>
		protected HashSet<NetEndPoint>	seenHosts = new HashSet<NetEndPoint>();

		// read and written on the game thread only
		protected bool				done;
		protected bool				foundFilteredSession;
		/// <summary>
		/// Set to 1 when a host with a newer protocol was heard and to -1 for an older one; the
		/// last such host wins, and the value goes into the timeout event.
		/// </summary>
		protected volatile int		invalidGameVersion;
		protected volatile bool		stopped;

		public NetLANDiscovery(Networking _networking, NetLANDiscoveryParams p, Func<NetSessionInfo, object, bool> _filter, object _filterParam)
		{
			networking = _networking;
			discoveryParams = p;
			filter = _filter;
			filterParam = _filterParam;
			startTimeMs = networking.GetCurrentTimeInMs();

			socket1 = Open(p.port1, null);
			// Only the second socket may join the multicast group, and it listens without joining
			// when LanIsThisMachine is true.
			socket2 = Open(p.port2, NetMasterSetting.LanIsThisMachine() ? null : p.multicastGroup2);
			Networking.InternalLog(DebugLevel.Notice, "NetLANDiscovery: searching, timeout " + p.timeoutMs + " ms");
		}

		protected NetUdpSocket Open(int port, string multicastGroup)
		{
			try
			{
				NetUdpSocket s = new NetUdpSocket(port, true);
				if(multicastGroup != null)
					s.JoinMulticastGroup(multicastGroup);
				return s;
			}
			catch(Exception e)
			{
				// On failure that socket stays null; Receive skips a null socket, so the search
				// goes on with the other one.
				Networking.InternalLogError("NetLANDiscovery: can't listen on port " + port + ": " + e.Message);
				return null;
			}
		}

		public void Stop()
		{
			stopped = true;
			done = true;
			if(socket1 != null)
				socket1.Close();
			if(socket2 != null)
				socket2.Close();
		}

		public virtual bool Step()
		{
			if(stopped)
				return false;

			Receive(socket1);
			Receive(socket2);

			if(networking.GetCurrentTimeInMs() - startTimeMs > discoveryParams.timeoutMs)
			{
				// Set here so later Steps return false at once, while the queued callback still
				// checks done so that a find queued earlier wins.
				stopped = true;
				networking.RunOnGameThread(delegate() {
					if(done)
						return;
					Stop();
					Networking.InternalLog(DebugLevel.Notice, "NetLANDiscovery: timeout");
					networking.RaiseLanDiscoveryTimeout(invalidGameVersion, foundFilteredSession);
				});
				return false;
			}
			return true;
		}

		protected void Receive(NetUdpSocket socket)
		{
			while(socket != null && socket.Available > 0)
			{
				NetEndPoint from = new NetEndPoint();
				byte[] bytes = socket.Receive(ref from);
				if(bytes == null)
					return;

				NetByteStream s = new NetByteStream(bytes);
				// The read order below must match NetSession.BroadcastOnLAN.
				if(s.Read<UInt16>() != NetSession.packetSignature || s.Read<byte>() != (byte)NetSession.MessageType.LanInfo)
					continue;
				string gameID = s.Read<string>();
				int protocolVersion = s.Read<int>();
				int gamePort = s.Read<int>();
				// The host address is the sender's IP with the advertised game port, not the
				// packet's source port.
				NetSessionInfo info = NetSessionInfo.ReadFrom(s, new NetEndPoint(from.GetAddress(), gamePort));
				if(s.ReadFailed || gameID != NetConfig.gameID)
					continue;
				if(protocolVersion != NetConfig.GetProtocolVersion())
				{
					invalidGameVersion = protocolVersion > NetConfig.GetProtocolVersion() ? 1 : -1;
					continue;
				}
				if(info.playersCount >= info.maxPlayersCount || !seenHosts.Add(info.hostAddress))
					continue;

				networking.RunOnGameThread(delegate() {
					if(done)
						return;
					if(filter != null && !filter(info, filterParam))
					{
						foundFilteredSession = true;
						return;
					}
					Networking.InternalLog(DebugLevel.Notice, "NetLANDiscovery: found " + info.hostAddress);
					Stop();
					networking.RaiseLanDiscoveryFound(info);
				});
			}
		}
	};
}
