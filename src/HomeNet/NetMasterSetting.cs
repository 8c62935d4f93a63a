using System;

namespace HomeNet
{
	/// <summary>
	/// The setting that points the master server queries at a master: the environment variable
	/// HOMENET_MASTER = HOST[:PORT], by default 127.0.0.1 with the port the game set up. It replaces
	/// the sessions and the IP-reply address alike (the stand-in in stubs/MasterServer answers both
	/// on one port).
	/// </summary>
	public static class NetMasterSetting
	{
		public const string		variable = "HOMENET_MASTER";
		public const string		defaultHost = "127.0.0.1";
		public const string		lanVariable = "HOMENET_LAN";

		/// <summary>
		/// Where a hosted session is announced on the LAN: the environment variable HOMENET_LAN, by
		/// default this machine (127.0.0.1); on a real LAN 255.255.255.255 (then the second port goes
		/// to NetConfig's multicast group).
		/// </summary>
		public static string LanAddress()
		{
			string value = Environment.GetEnvironmentVariable(lanVariable);
			return string.IsNullOrEmpty(value) ? defaultHost : value.Trim();
		}

		public static bool LanIsThisMachine()
		{
			return LanAddress() == defaultHost;
		}

		public static void Apply()
		{
			string host = defaultHost;
			int port = NetConfig.masterSessionsPort;
			string value = Environment.GetEnvironmentVariable(variable);
			if(!string.IsNullOrEmpty(value))
			{
				string[] parts = value.Trim().Split(':');
				host = parts[0];
				if(parts.Length > 1 && !int.TryParse(parts[1], out port))
					port = NetConfig.masterSessionsPort;
			}

			NetConfig.masterSessionsHost = host;
			NetConfig.masterSessionsPort = port;
			NetConfig.masterIPReplyHost = host;
			NetConfig.masterIPReplyPort = port;
		}
	};
}
