/*
 * Timeout, the two listening ports and the multicast group for NetLANDiscovery, each starting at
 * its NetConfig default.
 */
namespace HomeNet
{
	public class NetLANDiscoveryParams
	{
		public int		timeoutMs = NetConfig.defaultLanDiscoveryTimeoutMs;
		public int		port1 = NetConfig.defaultSessionLanBroadcastPort1;
		public int		port2 = NetConfig.defaultSessionLanBroadcastPort2;
		public string	multicastGroup2 = NetConfig.defaultSessionLanBroadcastMulticastGroup2;
	};
}
