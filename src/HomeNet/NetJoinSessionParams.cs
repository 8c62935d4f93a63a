/*
 * Join options for NetSession.StartJoin, which takes the host's address from sessionInfo.
 */
namespace HomeNet
{
	public class NetJoinSessionParams
	{
		public NetSessionInfo	sessionInfo;
		public bool				openUPnP = NetConfig.defaultJoinSessionOpenUPnP;
		public bool				getPublicAddress = NetConfig.defaultJoinSessionGetPublicAddress;

		public NetJoinSessionParams(NetSessionInfo info)
		{
			sessionInfo = info;
		}
	};
}
