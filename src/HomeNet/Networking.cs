/*
 * Runs HomeNet's single networking object. A background thread steps every registered NetTask over
 * and over, while the game thread's Update drains a queue of callbacks and then updates each
 * session. Work crosses threads only through two locked lists. The game thread fills tasks, and
 * the thread takes a copy of it on each pass. Any thread fills gameThreadQueue, and Update empties
 * it. CreateInstance must come first and must be called from the game thread. Shutdown is either
 * immediate through Destroy, or graceful: Update then waits for any pending NetMasterRegisterQuery
 * tasks, or for a timeout, before destroying.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace HomeNet
{
	/// <summary>
	/// The library's centre: one object kept across scene loads. A thread steps every NetTask
	/// (sessions, master queries, LAN discovery) over UDP; Update runs the queued callbacks, so every
	/// event is raised on the game thread.
	/// </summary>
	public class Networking : MonoBehaviour
	{
		#region events
		public event Action destroyingNetworking;
		public event Action destroyedNetworking;
		public event Action<NetSession, SessionDestroyCause> destroyedSession;
		public event Action<DebugLevel, string> customLog;
		public event Action<NetSession> joinSessionCompleted;
		public event Action<NetSession> failedRegisterSessionInMasterServer;
		public event Action<NetSession, int> masterServerInvalidProtocolVersion;
		public event Action<NetSessionInfo> receivedMasterServerSession;
		public event Action<bool, bool, int> finishedReceiveMasterServerSessions;	// timeout, haveMoreSessions, versionDiff
		public event Action<NetSessionInfo> lanDiscoveryFound;
		public event Action<int, bool> lanDiscoveryTimeout;						// invalidGameVersionOnLAN, foundFilteredSession
		public event Action<NetSession, short, sbyte, short, byte[]> receivePacket;	// fromPlayerID, channel, packetType, payload
		public event Action<NetSession, short> playerJoined;
		public event Action<NetSession, short, SessionDestroyCause> playerDisconnected;
		#endregion

		#region variables
		/// <summary>
		/// Set by CreateInstance and cleared by DestroyNow; Instance also hides it once destroyed
		/// is set, so callers never see a half-destroyed object.
		/// </summary>
		protected static Networking		instance;
		/// <summary>
		/// Starts at -1, so before CreateInstance no thread matches it. InternalLog then calls
		/// Output directly, because Instance is also null.
		/// </summary>
		protected static int			gameThreadId = -1;
		/// <summary>
		/// A single clock shared by all instances and started when the class is first used; every
		/// millisecond value here, such as gracefulDestroyStartMs, comes from it.
		/// </summary>
		protected static Stopwatch		clock = Stopwatch.StartNew();

		/// <summary>
		/// Guards tasks, which the game thread changes and the network thread copies on every pass.
		/// </summary>
		protected object				tasksMutex = new object();
		protected List<NetTask>			tasks = new List<NetTask>();
		/// <summary>
		/// Guards gameThreadQueue, which any thread may append to and Update drains.
		/// </summary>
		protected object				queueMutex = new object();
		protected List<Action>			gameThreadQueue = new List<Action>();
		protected Thread				thread;
		/// <summary>
		/// Volatile so that the thread sees the flag set by DestroyNow without taking a lock.
		/// </summary>
		protected volatile bool			threadStop;

		/// <summary>
		/// Not locked: only game-thread code (Create/JoinSession, RemoveSession, Update, the
		/// destroy methods) touches it.
		/// </summary>
		protected List<NetSession>		sessions = new List<NetSession>();
		protected NetLANDiscovery		lanDiscovery;

		protected bool					destroyed;
		protected bool					gracefulDestroying;
		/// <summary>
		/// A GetCurrentTimeInMs value, compared against NetConfig.gracefulDestroyTimeoutMs in
		/// Update.
		/// </summary>
		protected int					gracefulDestroyStartMs;
		#endregion

		/// <summary>
		/// Null before CreateInstance and once the instance is destroyed.
		/// </summary>
		public static Networking Instance
		{
			get { return instance != null && !instance.destroyed ? instance : null; }
		}

		/// <summary>
		/// True only when a new instance was made; false when one exists already.
		/// </summary>
		public static bool CreateInstance(bool dontDestroyOnLoad)
		{
			// A second call returns false and leaves the first instance and its thread untouched.
			if(Instance != null)
				return false;

			GameObject go = new GameObject("Networking");
			if(dontDestroyOnLoad)
				DontDestroyOnLoad(go);
			Networking net = go.AddComponent<Networking>();
			// Set before the thread starts, so tasks and logs from the thread already find an
			// instance.
			instance = net;
			// Records the caller's thread as the game thread. InternalLog compares against it, so
			// CreateInstance must be called from the main Unity thread.
			gameThreadId = Thread.CurrentThread.ManagedThreadId;

			net.thread = new Thread(net.ThreadLoop);
			// A background thread does not keep the process alive if DestroyNow never stops it.
			net.thread.IsBackground = true;
			net.thread.Name = "HomeNet";
			net.thread.Start();

			InternalLog(DebugLevel.Notice, "Networking: created");
			return true;
		}

		public static string GetPrivateIP()
		{
			try
			{
				// Returns the first IPv4 unicast address of the first interface that is up and not
				// loopback, in the order the OS lists them.
				foreach(NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					if(ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
						continue;
					foreach(UnicastIPAddressInformation a in ni.GetIPProperties().UnicastAddresses)
						if(a.Address.AddressFamily == AddressFamily.InterNetwork)
							return a.Address.ToString();
				}
			}
			catch(Exception)
			{
			}
			// Also reached when any exception is thrown while the interfaces are listed.
			return "127.0.0.1";
		}

		/// <summary>
		/// Errors always pass; other levels only with NetConfig.debugInternalLog and up to
		/// NetConfig.debugLevel. Logs from the thread are passed on in the game thread's Update.
		/// </summary>
		public static void InternalLog(DebugLevel level, string log)
		{
			// Errors pass this test whatever the settings are; any level after Error needs both
			// debugInternalLog and a level no later than debugLevel.
			if(level > DebugLevel.Error && (!NetConfig.debugInternalLog || level > NetConfig.debugLevel))
				return;

			Networking net = Instance;
			// Logs raised off the game thread are queued so that customLog handlers and Unity
			// logging run on the game thread; without an instance there is no queue, so they are
			// written at once.
			if(Thread.CurrentThread.ManagedThreadId != gameThreadId && net != null)
			{
				net.RunOnGameThread(delegate() { Output(level, log); });
				return;
			}
			Output(level, log);
		}

		public static void InternalLogError(string log)
		{
			InternalLog(DebugLevel.Error, log);
		}

		protected static void Output(DebugLevel level, string log)
		{
			if(NetConfig.outputToDefaultLog)
			{
				if(level == DebugLevel.Error)
					UnityEngine.Debug.LogError(log);
				else
					UnityEngine.Debug.Log(log);
			}
			Networking net = Instance;
			if(net != null && net.customLog != null)
				net.customLog(level, log);
		}

		public int GetCurrentTimeInMs()
		{
			return (int)clock.ElapsedMilliseconds;
		}

		#region tasks and game thread
		public void AddThreadTask(NetTask task)
		{
			lock(tasksMutex)
			{
				// Adding the same task twice is ignored, so the thread never steps a task twice in
				// one pass.
				if(!tasks.Contains(task))
					tasks.Add(task);
			}
		}

		public void RemoveThreadTask(NetTask task)
		{
			lock(tasksMutex)
			{
				tasks.Remove(task);
			}
		}

		public void RunOnGameThread(Action action)
		{
			lock(queueMutex)
			{
				gameThreadQueue.Add(action);
			}
		}

		/// <summary>
		/// Runs until DestroyNow sets threadStop; each pass steps a copy of the list, then sleeps
		/// for NetConfig.socketThreadSleepMs.
		/// </summary>
		protected void ThreadLoop()
		{
			while(!threadStop)
			{
				NetTask[] current;
				lock(tasksMutex)
				{
					// The copy lets the game thread add or remove tasks while Step runs without
					// holding the lock. A task removed during a pass may still be stepped once
					// more in that pass.
					current = tasks.ToArray();
				}

				for(int i = 0; i < current.Length && !threadStop; i++)
				{
					try
					{
						// Step returning false is how a task ends itself; it is then taken out of
						// the list.
						if(!current[i].Step())
							RemoveThreadTask(current[i]);
					}
					catch(Exception e)
					{
						// An exception drops only the failing task; the others keep being stepped.
						InternalLogError("Networking: task " + current[i].GetType().Name + " failed and is dropped: " + e);
						RemoveThreadTask(current[i]);
					}
				}

				Thread.Sleep(NetConfig.socketThreadSleepMs);
			}
		}

		public virtual void Update()
		{
			if(destroyed)
				return;

			Action[] actions;
			lock(queueMutex)
			{
				// Taking a copy and clearing it inside the lock means actions queued while these
				// run wait for the next frame instead of running in this loop.
				actions = gameThreadQueue.ToArray();
				gameThreadQueue.Clear();
			}
			// Stops early if a callback destroys the instance; the remaining actions are then
			// dropped.
			for(int i = 0; i < actions.Length && !destroyed; i++)
			{
				try
				{
					actions[i]();
				}
				catch(Exception)
				{
					// Like any Update, the frame's rest is lost to the exception: the callbacks left
					// run on the next frame.
					lock(queueMutex)
					{
						// The remaining callbacks go back to the front, ahead of anything queued
						// meanwhile, so order is kept. For example, with 5 actions and the third
						// failing (i = 2), the segment starts at 3 with length 2.
						gameThreadQueue.InsertRange(0, new ArraySegment<Action>(actions, i + 1, actions.Length - i - 1));
					}
					throw;
				}
			}

			// A callback may have destroyed the instance; sessions are then no longer updated.
			if(destroyed)
				return;

			// A copy, because UpdateOnGameThread may end a session and remove it from sessions
			// through RemoveSession.
			NetSession[] current = sessions.ToArray();
			for(int i = 0; i < current.Length; i++)
				current[i].UpdateOnGameThread();

			if(gracefulDestroying)
			{
				bool pending = false;
				lock(tasksMutex)
				{
					foreach(NetTask task in tasks)
						if(task is NetMasterRegisterQuery)
							pending = true;
				}
				// Destroys once no NetMasterRegisterQuery task is left, or after the timeout. For
				// example, with a timeout of 3000 and a start at 10000 ms, the first Update after
				// 13000 ms destroys even if a query is still pending.
				if(!pending || GetCurrentTimeInMs() - gracefulDestroyStartMs > NetConfig.gracefulDestroyTimeoutMs)
					Destroy();
			}
		}
		#endregion

		#region sessions
		/// <summary>
		/// Hosts a session on the params' game port. Null when the port can't be bound.
		/// </summary>
		public NetSession CreateSession(NetCreateSessionParams p)
		{
			// New sessions are refused once any kind of destroy has begun.
			if(destroyed || gracefulDestroying)
				return null;
			NetSession session = new NetSession(this);
			// The session is added to the list and to the thread only when StartHost succeeds, so
			// a failed host is never stepped.
			if(!session.StartHost(p))
				return null;
			sessions.Add(session);
			AddThreadTask(session);
			return session;
		}

		/// <summary>
		/// Starts joining the session at the info's hostAddress; joinSessionCompleted or
		/// destroyedSession follows.
		/// </summary>
		public NetSession JoinSession(NetJoinSessionParams p)
		{
			// Null params, a null sessionInfo or a null hostAddress give null instead of an
			// exception.
			if(destroyed || gracefulDestroying || p == null || p.sessionInfo == null || p.sessionInfo.hostAddress == null)
				return null;
			NetSession session = new NetSession(this);
			if(!session.StartJoin(p))
				return null;
			sessions.Add(session);
			AddThreadTask(session);
			return session;
		}

		public void GetMasterServerSessions(string customParams, int startIndex, byte maxCount)
		{
			NetMasterSessionsQuery query = new NetMasterSessionsQuery();
			// A query that starts is not kept here; the caller's only result is the
			// finishedReceiveMasterServerSessions event. Otherwise that event is queued with
			// timeout true, so it fires on the next Update.
			if(!query.Start(customParams, startIndex, maxCount))
			{
				InternalLogError("Networking.GetMasterServerSessions: no master server to ask");
				RunOnGameThread(delegate() { RaiseFinishedReceiveMasterServerSessions(true, false, 0); });
			}
		}

		public void DiscoverSessionOnLAN(NetLANDiscoveryParams p, Func<NetSessionInfo, object, bool> filter, object filterParam)
		{
			// Only one LAN discovery runs at a time; a new request first stops the previous one.
			StopSessionOnLANDiscovery();
			// Null params fall back to a default NetLANDiscoveryParams.
			lanDiscovery = new NetLANDiscovery(this, p ?? new NetLANDiscoveryParams(), filter, filterParam);
			AddThreadTask(lanDiscovery);
		}

		public void StopSessionOnLANDiscovery()
		{
			if(lanDiscovery != null)
			{
				lanDiscovery.Stop();
				RemoveThreadTask(lanDiscovery);
				lanDiscovery = null;
			}
		}

		internal void RemoveSession(NetSession session)
		{
			sessions.Remove(session);
			// Takes the session out of both lists, so it is neither updated on the game thread nor
			// stepped by the thread.
			RemoveThreadTask(session);
		}
		#endregion

		#region destroy
		/// <summary>
		/// Leaves every session (peers are told), starts unregistering from the master server, and
		/// destroys the instance once that is answered or after NetConfig.gracefulDestroyTimeoutMs.
		/// </summary>
		public void GracefulDestroy()
		{
			if(destroyed || gracefulDestroying)
				return;
			// Set before anything else, so a second call, or a CreateSession during the wait, is
			// refused.
			gracefulDestroying = true;
			gracefulDestroyStartMs = GetCurrentTimeInMs();

			InternalLog(DebugLevel.Notice, "Networking: graceful destroy");
			// Raised here once; DestroyNow skips it later because gracefulDestroying is set.
			if(destroyingNetworking != null)
				destroyingNetworking();

			StopSessionOnLANDiscovery();
			// A copy, because destroying a session may remove it from sessions.
			NetSession[] current = sessions.ToArray();
			for(int i = 0; i < current.Length; i++)
				current[i].Destroy();
		}

		/// <summary>
		/// Ends everything now.
		/// </summary>
		public void Destroy()
		{
			// Passing true also destroys the GameObject. That triggers OnDestroy, which returns at
			// once because destroyed is already set.
			DestroyNow(true);
		}

		protected void DestroyNow(bool destroyObject)
		{
			if(destroyed)
				return;

			// Raised only when GracefulDestroy has not raised it already.
			if(!gracefulDestroying && destroyingNetworking != null)
				destroyingNetworking();

			StopSessionOnLANDiscovery();
			NetSession[] current = sessions.ToArray();
			for(int i = 0; i < current.Length; i++)
				current[i].Destroy();

			// The thread is stopped, with up to a second to finish its pass, before the leftover
			// tasks are stepped here on the game thread.
			threadStop = true;
			if(thread != null)
				thread.Join(1000);

			// Lets each master query close its socket.
			NetTask[] rest;
			lock(tasksMutex)
			{
				rest = tasks.ToArray();
			}
			foreach(NetTask task in rest)
			{
				NetMasterQuery query = task as NetMasterQuery;
				if(query != null)
				{
					// Each NetMasterQuery left is cancelled and given one last Step on the game
					// thread; any exception it throws is ignored so that shutdown goes on.
					query.CancelQuery();
					try
					{
						query.Step();
					}
					catch(Exception)
					{
					}
				}
			}

			// Set before destroyedNetworking is raised, so handlers already see Instance as null.
			destroyed = true;
			if(instance == this)
				instance = null;

			if(destroyedNetworking != null)
				destroyedNetworking();

			// False when called from OnDestroy, where Unity is already destroying the object.
			if(destroyObject)
				UnityEngine.Object.Destroy(gameObject);
		}

		public virtual void OnDestroy()
		{
			// Covers the object being destroyed by a scene change or by Unity directly; does
			// nothing after Destroy, because destroyed is already set.
			DestroyNow(false);
		}
		#endregion

		#region raising events (game thread)
		internal void RaiseDestroyedSession(NetSession session, SessionDestroyCause cause)
		{
			// Logged at Notice, so it is written only when internal logging is on.
			InternalLog(DebugLevel.Notice, "Networking: session destroyed cause=" + cause);
			if(destroyedSession != null)
				destroyedSession(session, cause);
		}

		internal void RaiseJoinSessionCompleted(NetSession session)
		{
			if(joinSessionCompleted != null)
				joinSessionCompleted(session);
		}

		internal void RaiseFailedRegisterSessionInMasterServer(NetSession session)
		{
			if(failedRegisterSessionInMasterServer != null)
				failedRegisterSessionInMasterServer(session);
		}

		internal void RaiseMasterServerInvalidProtocolVersion(NetSession session, int versionDiff)
		{
			if(masterServerInvalidProtocolVersion != null)
				masterServerInvalidProtocolVersion(session, versionDiff);
		}

		internal void RaiseReceivedMasterServerSession(NetSessionInfo info)
		{
			if(receivedMasterServerSession != null)
				receivedMasterServerSession(info);
		}

		internal void RaiseFinishedReceiveMasterServerSessions(bool timeout, bool haveMoreSessions, int versionDiff)
		{
			if(finishedReceiveMasterServerSessions != null)
				finishedReceiveMasterServerSessions(timeout, haveMoreSessions, versionDiff);
		}

		internal void RaiseLanDiscoveryFound(NetSessionInfo info)
		{
			if(lanDiscoveryFound != null)
				lanDiscoveryFound(info);
		}

		internal void RaiseLanDiscoveryTimeout(int invalidGameVersionOnLAN, bool foundFilteredSession)
		{
			if(lanDiscoveryTimeout != null)
				lanDiscoveryTimeout(invalidGameVersionOnLAN, foundFilteredSession);
		}

		internal void RaiseReceivePacket(NetSession session, short fromPlayerID, sbyte channel, short packetType, byte[] data)
		{
			if(receivePacket != null)
				receivePacket(session, fromPlayerID, channel, packetType, data);
		}

		internal void RaisePlayerJoined(NetSession session, short playerID)
		{
			if(playerJoined != null)
				playerJoined(session, playerID);
		}

		internal void RaisePlayerDisconnected(NetSession session, short playerID, SessionDestroyCause cause)
		{
			if(playerDisconnected != null)
				playerDisconnected(session, playerID, cause);
		}
		#endregion
	};
}
