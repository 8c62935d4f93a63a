namespace HomeNet
{
	public enum SessionDestroyCause
	{
		SessionDestroyedLocally				= 0,	// the host ended its own session
		LeavedSession						= 1,	// a client left its session
		ClientLeft							= 2,	// a client left (reported to the others)
		ServerLeft							= 3,
		ServerClosed						= 4,	// the host closed the session before the match
		ServerQuitByGUI						= 5,	// the host quit after new players were disabled
		ClientDisconnected					= 6,	// the link timed out
		FailConnectionWithServer			= 7,	// socket failure towards the host
		NotAuthenticated					= 8,	// game id or protocol version differ
		JoinSessionFailedTimeout			= 9,
		JoinSessionFailedMaxPlayersInSession	= 10,
	};
}
