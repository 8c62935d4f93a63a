// Stand-in for the multiplayer master server (a game server, not part of this code): it answers the
// packets HomeNet's NetMasterQuery sends, on 127.0.0.1. Run: dotnet run --project stubs/MasterServer [-- PORT]
// (PORT defaults to the port in HOMENET_MASTER, else 19770).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HomeNetMaster
{
	public class MasterServer
	{
		public const ushort		signature = 0x1973;
		public const ushort		version = 0;
		public int				expireMs = 10000;

		// NetMasterQuery.MasterPacketType
		enum Type : ushort { KeepAlive = 1, InvalidProtocolVersionReply = 3, RequestPublicIP = 4, RequestPublicIPReply = 5,
			RegisterSession = 7, RegisterSessionReply = 8, SetSessionPlayersCount = 9, SetSessionPlayersCountReply = 10,
			UnregisterSession = 11, UnregisterSessionReply = 12, GetSessions = 13, GetSessionsReply = 14, CustomPacket = 15, CustomPacketReply = 16 }

		class Session
		{
			public string gameID, address; public int protocol, gamePort, lastSeenMs; public bool open = true;
			public byte maxPlayers, players; public string[] customParams;
		}

		readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();	// by the register query's source end point
		readonly List<string> order = new List<string>();
		readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		Socket socket;
		Thread thread;
		volatile bool stop;

		public int Port { get; private set; }
		public int SessionCount { get { lock(sessions) return sessions.Count; } }

		/// <summary>Binds 127.0.0.1:port (0 = any free port) and answers on a thread.</summary>
		public void Start(int port)
		{
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
			socket.ReceiveTimeout = 200;
			Port = ((IPEndPoint)socket.LocalEndPoint).Port;
			thread = new Thread(Loop) { IsBackground = true, Name = "MasterServer" };
			thread.Start();
		}

		public void Stop()
		{
			stop = true;
			thread?.Join(1000);
			socket?.Close();
		}

		void Loop()
		{
			byte[] buffer = new byte[65536];
			while(!stop)
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int length;
				try { length = socket.ReceiveFrom(buffer, ref from); }
				catch(SocketException) { continue; }
				catch(ObjectDisposedException) { return; }
				try
				{
					byte[] reply = Answer(new Reader(buffer, length), (IPEndPoint)from);
					if(reply != null)
						socket.SendTo(reply, from);
				}
				catch(Exception e) { Console.WriteLine("master: bad packet from " + from + ": " + e.Message); }
			}
		}

		byte[] Answer(Reader r, IPEndPoint from)
		{
			if(r.U16() != signature)
				return null;
			ushort ver = r.U16();
			Type type = (Type)r.U16();
			if(ver != version)
				return new Writer(Type.InvalidProtocolVersionReply).Data();
			string key = from.ToString();
			int now = (int)clock.ElapsedMilliseconds;
			lock(sessions)
			{
				Expire(now);
				Session s;
				sessions.TryGetValue(key, out s);
				switch(type)
				{
				case Type.RequestPublicIP:
					return new Writer(Type.RequestPublicIPReply).Str(from.Address.ToString()).I32(from.Port).Data();

				case Type.RegisterSession:
					if(s == null)
					{
						s = new Session();
						sessions[key] = s;
						order.Add(key);
					}
					s.gameID = r.Str(); s.protocol = r.I32(); s.gamePort = r.I32();
					s.maxPlayers = r.U8(); s.players = r.U8();
					s.customParams = new string[r.U8()];
					for(int i = 0; i < s.customParams.Length; i++)
						s.customParams[i] = r.Str();
					s.address = from.Address.ToString(); s.lastSeenMs = now;
					Console.WriteLine("master: registered " + s.address + ":" + s.gamePort + " " + string.Join(" / ", s.customParams));
					return new Writer(Type.RegisterSessionReply).Data();

				case Type.KeepAlive:
					if(s != null)
						s.lastSeenMs = now;
					return null;

				case Type.SetSessionPlayersCount:
					if(s != null)
					{
						s.players = r.U8(); s.open = r.Bool(); s.lastSeenMs = now;
					}
					return new Writer(Type.SetSessionPlayersCountReply).Data();

				case Type.UnregisterSession:
					if(s != null)
						Console.WriteLine("master: unregistered " + s.address + ":" + s.gamePort);
					sessions.Remove(key);
					order.Remove(key);
					return new Writer(Type.UnregisterSessionReply).Data();

				case Type.GetSessions:
					return List(r.Str(), r.I32(), r.Str(), r.I32(), r.U8());

				case Type.CustomPacket:
					return new Writer(Type.CustomPacketReply).Data();
				}
			}
			return null;
		}

		byte[] List(string gameID, int protocol, string customParams, int startIndex, int maxCount)
		{
			List<Session> found = new List<Session>();
			foreach(string key in order)
			{
				Session s = sessions[key];
				if(s.gameID == gameID && s.protocol == protocol && s.open && s.players < s.maxPlayers && Matches(s, customParams))
					found.Add(s);
			}
			int count = Math.Max(0, Math.Min(maxCount, found.Count - startIndex));
			Writer w = new Writer(Type.GetSessionsReply).Bool(startIndex + count < found.Count).U8((byte)count);
			for(int i = startIndex; i < startIndex + count; i++)
			{
				Session s = found[i];
				w.Str(s.address).I32(s.gamePort).U8(s.maxPlayers).U8(s.players).U8((byte)s.customParams.Length);
				foreach(string p in s.customParams)
					w.Str(p);
			}
			Console.WriteLine("master: listed " + count + " of " + found.Count + " for " + customParams);
			return w.Data();
		}

		// The game's params "shipType,map,playersCount,gameType,tier,allowedTierDiff" (the session's are
		// its customParams[1]): equal players count and game type, tiers at most allowedTierDiff apart.
		static bool Matches(Session s, string query)
		{
			string[] q = query.Split(','), h = s.customParams.Length > 1 ? s.customParams[1].Split(',') : new string[0];
			int[] qi = new int[6], hi = new int[6];
			for(int i = 0; i < 6; i++)
				if(q.Length < 6 || h.Length < 6 || !int.TryParse(q[i], out qi[i]) || !int.TryParse(h[i], out hi[i]))
					return true;
			return qi[2] == hi[2] && qi[3] == hi[3] && Math.Abs(qi[4] - hi[4]) <= qi[5];
		}

		void Expire(int now)
		{
			foreach(string key in order.ToArray())
				if(now - sessions[key].lastSeenMs > expireMs)
				{
					Console.WriteLine("master: expired " + key);
					sessions.Remove(key);
					order.Remove(key);
				}
		}

		class Reader
		{
			readonly byte[] b; readonly int n; int p;
			public Reader(byte[] data, int length) { b = data; n = length; }
			ReadOnlySpan<byte> Take(int c) { if(p + c > n) throw new FormatException("short packet"); p += c; return new ReadOnlySpan<byte>(b, p - c, c); }
			public ushort U16() { return BinaryPrimitives.ReadUInt16LittleEndian(Take(2)); }
			public int I32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
			public byte U8() { return Take(1)[0]; }
			public bool Bool() { return Take(1)[0] != 0; }
			public string Str() { return Encoding.UTF8.GetString(Take(U16())); }
		}

		class Writer
		{
			readonly List<byte> b = new List<byte>();
			public Writer(Type type) { U16(signature); U16(version); U16((ushort)type); }
			public Writer U16(ushort v) { b.Add((byte)v); b.Add((byte)(v >> 8)); return this; }
			public Writer I32(int v) { for(int i = 0; i < 4; i++) b.Add((byte)(v >> (8 * i))); return this; }
			public Writer U8(byte v) { b.Add(v); return this; }
			public Writer Bool(bool v) { b.Add((byte)(v ? 1 : 0)); return this; }
			public Writer Str(string v) { byte[] s = Encoding.UTF8.GetBytes(v); U16((ushort)s.Length); b.AddRange(s); return this; }
			public byte[] Data() { return b.ToArray(); }
		}

		public static void Main(string[] args)
		{
			int port = 19770;
			string setting = Environment.GetEnvironmentVariable("HOMENET_MASTER");
			if(args.Length > 0)
				port = int.Parse(args[0]);
			else if(!string.IsNullOrEmpty(setting) && setting.Contains(":"))
				port = int.Parse(setting.Substring(setting.LastIndexOf(':') + 1));

			MasterServer server = new MasterServer();
			server.Start(port);
			Console.WriteLine("master: listening on 127.0.0.1:" + server.Port + " (Ctrl+C stops)");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
