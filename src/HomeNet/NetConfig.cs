/*
 * Holds the networking settings as static fields that the rest of the library reads directly, with
 * `GetProtocolVersion` packing the library and game protocol versions into one int.
 * `NetMasterQuery` picks its master server from the sessions or customs host and port here, and
 * its resend and timeout timing comes from the master server values.
 */
namespace HomeNet
{
	/// <summary>
	/// NetConfig
	/// </summary>
	public class NetConfig
	{
		#region variables
		public static string	masterIPReplyHost = string.Empty;
		public static int		masterIPReplyPort;

		/// <summary>
		/// An empty host leaves `NetMasterQuery.Create` without an endpoint for session packets, so
		/// it returns false.
		/// </summary>
		public static string	masterSessionsHost = string.Empty;
		public static int		masterSessionsPort;

		/// <summary>
		/// An empty host makes `NetMasterQuery.Create` fail for `CustomPacket` queries and for any
		/// packet type it does not list as a session packet.
		/// </summary>
		public static string	masterCustomsHost = string.Empty;
		public static int		masterCustomsPort;

		public static string	gameID = "Default";
		/// <summary>
		/// `NetMasterQuery` copies this into the header of every master packet, and a reply
		/// carrying another version goes to its invalid-version handler.
		/// </summary>
		public const short		homeNetProtocolVersion = 0;
		public static short		gameProtocolVersion;

		public static DebugLevel	debugLevel		= DebugLevel.Notice;
		public static bool			debugInternalLog = false;


		public static int		socketThreadSleepMs = 10;
		public static int		masterThreadSleepMs = 30;

		public static float		resendReliableRTTRatio		= 2.0f;
		public static int		resendReliableMinDelayMs	= 50;

		public static int		timeoutJoinToSessionTimeMs	= 10000;
		public static int		timeoutConnectedPlayerTimeMs = 10000;

		public static int		connectClientPeer2PeerTimeoutMs = 7000;
		public static int		sendPingIntervalMs			= 500;
		public static int		playerRTTProbesCount		= 10;

		public static int		gracefulDestroyTimeoutMs	= 1500;

		public static bool		useCompactingPackets		= true;

		/// <summary>
		/// The timeout is measured from the start of a query, and the query is sent again each time
		/// more than `resendMasterServerTimeMs` has passed since the last send. With 10000 and 700,
		/// sends can happen at about 0, 701, 1402 and so on, at most about 15 times.
		/// </summary>
		public static int		timeoutMasterServerTimeMs	= 10000;
		public static int		resendMasterServerTimeMs	= 700;
		public static int		keepAliveMasterServerTimeMs	= 3000;
		public static int		updateMasterChangedPlayerCountDelayTimeMs = 3000;

		public static int		upnpDiscoverTimeoutMs	= 5000;
		public static int		upnpRequestTimeoutMs	= 2000;
		/// <summary>
		/// 3 * 60 * 1000 = 180000 ms, which is three minutes.
		/// </summary>
		public static int		upnpLeaseTimeMs			= 3 * 60 * 1000;

		public static int		sessionStopTimeoutMs	= 5000;

		// Default session config
		public static int				defaultSessionGamePort		= 19738;
		public static bool				defaultSessionOpenUPnP		= true;
		public static bool				defaultSessionGetPublicAddress	= true;
		public static bool				defaultSessionRegisterOnMasterServer = true;
		public static bool				defaultSessionBroadcastSessionOnLAN = true;
		public static int				defaultSessionLanBroadcastLocalPort1 = 20740;
		public static int				defaultSessionLanBroadcastPort1 = 20741;
		public static int				defaultSessionLanBroadcastLocalPort2 = 20742;
		public static int				defaultSessionLanBroadcastPort2 = 20743;
		public static string			defaultSessionLanBroadcastMulticastGroup2 = "239.0.0.1";
		public static int				defaultSessionLanBroadcastSendIntervalMs = 500;
		public static byte				defaultSessionMaxPlayersCount = 4;

		// Default join session config
		public static bool				defaultJoinSessionOpenUPnP		= true;
		public static bool				defaultJoinSessionGetPublicAddress = true;

		/// <summary>
		/// 20 * 1000 = 20000 ms.
		/// </summary>
		public static int				defaultLanDiscoveryTimeoutMs = 20 * 1000;

		public static bool				outputToDefaultLog = true;
		#endregion


		public static int GetProtocolVersion()
		{
			// The game version takes the upper 16 bits and the library version the lower ones. For
			// example, a game version of 3 gives 3 << 16 = 196608, OR 0 = 196608.
			return homeNetProtocolVersion | (gameProtocolVersion << 16);
		}
	};
}
