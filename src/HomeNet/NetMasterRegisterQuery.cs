namespace HomeNet
{
	/// <summary>
	/// A hosted session's entry on the master server. The master knows the entry by this query's
	/// socket, so keepalives, player counts and the unregister go out through it with SendNextQuery.
	/// Payloads: RegisterSession string gameID, int protocolVersion, int gamePort, NetSessionInfo;
	/// SetSessionPlayersCount byte playersCount, bool open; the others none.
	/// </summary>
	public class NetMasterRegisterQuery : NetMasterQuery
	{
		protected NetSession	session;
		protected bool			registered;
		protected bool			unregistering;

		public NetMasterRegisterQuery(NetSession _session)
		{
			session = _session;
		}

		public bool Register(string gameID, int gamePort, NetSessionInfo info)
		{
			NetByteStream data = new NetByteStream();
			data.Write(gameID);
			data.Write(NetConfig.GetProtocolVersion());
			data.Write(gamePort);
			info.WriteTo(data);
			return Create(MasterPacketType.RegisterSession, data);
		}

		public bool IsRegistered()
		{
			return registered && !unregistering;
		}

		public void KeepAlive()
		{
			SendNextQuery(MasterPacketType.KeepAlive, null);
		}

		public void SetPlayersCount(byte playersCount, bool open)
		{
			NetByteStream data = new NetByteStream();
			data.Write(playersCount);
			data.Write(open);
			SendNextQuery(MasterPacketType.SetSessionPlayersCount, data);
		}

		public void Unregister()
		{
			if(unregistering || destroyRequest || destroyed)
				return;
			unregistering = true;
			SendNextQuery(MasterPacketType.UnregisterSession, null);
		}

		protected override void OnReceiveReply(MasterPacketType replyType, NetByteStream data)
		{
			if(replyType == MasterPacketType.RegisterSessionReply)
			{
				registered = true;
				Networking.InternalLog(DebugLevel.Notice, "NetMasterRegisterQuery: registered on the master server");
			}
			else if(replyType == MasterPacketType.UnregisterSessionReply)
				Destroy();
		}

		protected override void OnTimeout(MasterPacketType replyType)
		{
			if(replyType == MasterPacketType.RegisterSessionReply)
			{
				Destroy();
				Networking.InternalLogError("NetMasterRegisterQuery: the master server doesn't answer");
				if(Networking.Instance != null)
					Networking.Instance.RaiseFailedRegisterSessionInMasterServer(session);
			}
			else if(replyType == MasterPacketType.UnregisterSessionReply)
				Destroy();
			else
				Networking.InternalLog(DebugLevel.Notice, "NetMasterRegisterQuery: no reply to " + replyType);
		}

		protected override void OnReceiveInvalidProtocolVersion(int versionDiff)
		{
			Destroy();
			if(Networking.Instance != null)
				Networking.Instance.RaiseMasterServerInvalidProtocolVersion(session, versionDiff);
		}
	};
}
