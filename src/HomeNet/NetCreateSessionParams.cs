/*
 * Host options handed to NetSession.StartHost, each field starting from the matching NetConfig
 * default.
 */
namespace HomeNet
{
	public class NetCreateSessionParams
	{
		/// <summary>
		/// StartHost sets playersCount on this object to 1 and keeps using it as the live session
		/// info.
		/// </summary>
		public NetSessionInfo	sessionInfo = new NetSessionInfo();
		public int				gamePort = NetConfig.defaultSessionGamePort;
		public bool				openUPnP = NetConfig.defaultSessionOpenUPnP;
		public bool				getPublicAddress = NetConfig.defaultSessionGetPublicAddress;
		public bool				registerOnMasterServer = NetConfig.defaultSessionRegisterOnMasterServer;
		public bool				broadcastSessionOnLAN = NetConfig.defaultSessionBroadcastSessionOnLAN;
	};
}
