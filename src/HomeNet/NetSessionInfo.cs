namespace HomeNet
{
	/// <summary>
	/// What a host tells about its session: on the master server's list, on the LAN, and to a joiner.
	/// </summary>
	public class NetSessionInfo
	{
		public string[]		customParams;
		public byte			maxPlayersCount = NetConfig.defaultSessionMaxPlayersCount;
		public byte			playersCount;
		public NetEndPoint	hostAddress;

		public void WriteTo(NetByteStream s)
		{
			s.Write(maxPlayersCount);
			s.Write(playersCount);
			int count = customParams == null ? 0 : customParams.Length;
			s.Write((byte)count);
			for(int i = 0; i < count; i++)
				s.Write(customParams[i]);
		}

		public static NetSessionInfo ReadFrom(NetByteStream s, NetEndPoint host)
		{
			NetSessionInfo info = new NetSessionInfo();
			info.maxPlayersCount = s.Read<byte>();
			info.playersCount = s.Read<byte>();
			int count = s.Read<byte>();
			info.customParams = new string[count];
			for(int i = 0; i < count; i++)
				info.customParams[i] = s.Read<string>();
			info.hostAddress = host;
			return info;
		}
	};
}
