using System;
using System.Net;
using System.Net.Sockets;

namespace HomeNet
{
	/// <summary>
	/// A non-blocking UDP socket. After Close, Available is 0, Receive returns null and Send does
	/// nothing, so a task may still poll it in the same step.
	/// </summary>
	public class NetUdpSocket
	{
		protected Socket	socket;
		protected byte[]	receiveBuffer = new byte[65536];

		public NetUdpSocket(int localPort) : this(localPort, false)
		{
		}

		/// <summary>
		/// shared lets other sockets bind the same port (LAN listeners of several programs).
		/// </summary>
		public NetUdpSocket(int localPort, bool shared)
		{
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			try
			{
				if(shared)
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				socket.EnableBroadcast = true;
				socket.Bind(new IPEndPoint(IPAddress.Any, localPort));
			}
			catch
			{
				socket.Close();
				throw;
			}
		}

		public int Available
		{
			get
			{
				Socket s = socket;
				if(s == null)
					return 0;
				try
				{
					return s.Available;
				}
				catch(ObjectDisposedException)
				{
					return 0;
				}
				catch(SocketException)
				{
					return 0;
				}
			}
		}

		public int GetLocalPort()
		{
			Socket s = socket;
			return s == null ? 0 : ((IPEndPoint)s.LocalEndPoint).Port;
		}

		public byte[] Receive(ref NetEndPoint from)
		{
			Socket s = socket;
			if(s == null)
				return null;
			try
			{
				EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
				int length = s.ReceiveFrom(receiveBuffer, ref remote);
				from = new NetEndPoint((IPEndPoint)remote);
				byte[] data = new byte[length];
				Buffer.BlockCopy(receiveBuffer, 0, data, 0, length);
				return data;
			}
			catch(ObjectDisposedException)
			{
				return null;
			}
			catch(SocketException)
			{
				// e.g. an ICMP "port unreachable" reported on the next receive
				return null;
			}
		}

		public void Send(byte[] data, int length, NetEndPoint to)
		{
			Socket s = socket;
			if(s == null || to == null)
				return;
			try
			{
				s.SendTo(data, 0, length, SocketFlags.None, to.endPoint);
			}
			catch(ObjectDisposedException)
			{
			}
			catch(SocketException e)
			{
				Networking.InternalLog(DebugLevel.DEBUG, "NetUdpSocket.Send to " + to + " failed: " + e.SocketErrorCode);
			}
		}

		public void JoinMulticastGroup(string group)
		{
			try
			{
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(group)));
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);
			}
			catch(SocketException e)
			{
				Networking.InternalLog(DebugLevel.Notice, "NetUdpSocket: multicast group " + group + " not joined: " + e.SocketErrorCode);
			}
		}

		public void Close()
		{
			Socket s = socket;
			socket = null;
			if(s != null)
				s.Close();
		}
	};
}
