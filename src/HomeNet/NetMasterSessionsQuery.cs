namespace HomeNet
{
	/// <summary>
	/// Asks the master server for open sessions of this game. Payload: string gameID,
	/// int protocolVersion, string customParams (the asking player's, to filter by), int startIndex,
	/// byte maxCount. Reply: bool haveMore, byte count, then per session string address,
	/// int gamePort, NetSessionInfo.
	/// </summary>
	public class NetMasterSessionsQuery : NetMasterQuery
	{
		public bool Start(string customParams, int startIndex, byte maxCount)
		{
			NetByteStream data = new NetByteStream();
			data.Write(NetConfig.gameID);
			data.Write(NetConfig.GetProtocolVersion());
			data.Write(customParams ?? string.Empty);
			data.Write(startIndex);
			data.Write(maxCount);
			return Create(MasterPacketType.GetSessions, data);
		}

		protected override void OnReceiveReply(MasterPacketType replyType, NetByteStream data)
		{
			Destroy();
			Networking net = Networking.Instance;
			if(net == null)
				return;

			bool haveMore = data.Read<bool>();
			int count = data.Read<byte>();
			for(int i = 0; i < count && !data.ReadFailed; i++)
			{
				string address = data.Read<string>();
				int port = data.Read<int>();
				NetSessionInfo info = NetSessionInfo.ReadFrom(data, null);
				if(data.ReadFailed)
					break;
				info.hostAddress = new NetEndPoint(address, port);
				net.RaiseReceivedMasterServerSession(info);
			}
			net.RaiseFinishedReceiveMasterServerSessions(false, haveMore, 0);
		}

		protected override void OnTimeout(MasterPacketType replyType)
		{
			Destroy();
			if(Networking.Instance != null)
				Networking.Instance.RaiseFinishedReceiveMasterServerSessions(true, false, 0);
		}

		protected override void OnReceiveInvalidProtocolVersion(int versionDiff)
		{
			Destroy();
			if(Networking.Instance != null)
				Networking.Instance.RaiseFinishedReceiveMasterServerSessions(false, false, versionDiff);
		}
	};
}
