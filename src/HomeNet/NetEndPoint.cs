/*
 * Wraps an IPEndPoint for the session code, which uses it to address datagrams and as the key of
 * its peer and seen-host collections. A host name is resolved through DNS to its first IPv4
 * address, falling back to loopback when none is returned.
 */
using System.Net;
using System.Net.Sockets;

namespace HomeNet
{
	/// <summary>
	/// An IPv4 address and port. Equal end points compare equal, so they can key a dictionary.
	/// </summary>
	public class NetEndPoint
	{
		public IPEndPoint	endPoint = new IPEndPoint(IPAddress.Any, 0);

		public NetEndPoint()
		{
		}

		public NetEndPoint(string host, int port)
		{
			IPAddress address;
			// A literal address, IPv4 or IPv6, is used as given; only names go to DNS, and its
			// errors reach the caller.
			if(!IPAddress.TryParse(host, out address))
			{
				address = IPAddress.Loopback;
				foreach(IPAddress a in Dns.GetHostAddresses(host))
					if(a.AddressFamily == AddressFamily.InterNetwork)
					{
						address = a;
						break;
					}
			}
			endPoint = new IPEndPoint(address, port);
		}

		public NetEndPoint(IPEndPoint _endPoint)
		{
			endPoint = _endPoint;
		}

		public string GetAddress()
		{
			return endPoint.Address.ToString();
		}

		public override bool Equals(object obj)
		{
			NetEndPoint other = obj as NetEndPoint;
			return other != null && endPoint.Equals(other.endPoint);
		}

		public override int GetHashCode()
		{
			return endPoint.GetHashCode();
		}

		public override string ToString()
		{
			return endPoint.Address + ":" + endPoint.Port;
		}
	};
}
