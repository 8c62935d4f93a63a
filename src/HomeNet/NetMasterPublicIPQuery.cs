using System;

namespace HomeNet
{
	/// <summary>
	/// Asks the master's IP-reply address (NetConfig.masterIPReply*) how it sees this machine.
	/// The type is not a session or custom packet, so the query is set up here instead of in
	/// Create. Reply payload: string address, int port.
	/// </summary>
	public class NetMasterPublicIPQuery : NetMasterQuery
	{
		protected NetSession	session;

		public bool Start(NetSession _session)
		{
			if(Networking.Instance == null || NetConfig.masterIPReplyHost.Length == 0)
				return false;
			session = _session;
			try
			{
				masterEndPoint = new NetEndPoint(NetConfig.masterIPReplyHost, NetConfig.masterIPReplyPort);
				socket = new NetUdpSocket(0);
			}
			catch(Exception e)
			{
				Networking.InternalLogError("NetMasterPublicIPQuery: " + e.Message);
				return false;
			}

			lock(mutex)
			{
				packetType = MasterPacketType.RequestPublicIP;
				replyPacketType = MasterPacketType.RequestPublicIPReply;
				sendPacket = new NetByteStream();
				sendPacket.Write(masterPacketSignature);
				sendPacket.Write(masterProtocolVersion);
				sendPacket.Write((UInt16)packetType);
				lastSendTimeMs = -1;
				startTimeMs = Networking.Instance.GetCurrentTimeInMs();
				stop = false;
			}
			Networking.Instance.AddThreadTask(this);
			return true;
		}

		protected override void OnReceiveReply(MasterPacketType replyType, NetByteStream data)
		{
			Destroy();
			string address = data.Read<string>();
			int port = data.Read<int>();
			if(data.ReadFailed)
				return;
			session.publicAddress = new NetEndPoint(address, port);
			Networking.InternalLog(DebugLevel.Notice, "NetMasterPublicIPQuery: public address " + session.publicAddress);
		}

		protected override void OnTimeout(MasterPacketType replyType)
		{
			Destroy();
			Networking.InternalLog(DebugLevel.Notice, "NetMasterPublicIPQuery: no reply, the private address " + Networking.GetPrivateIP() + " stands");
		}
	};
}
