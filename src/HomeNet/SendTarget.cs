namespace HomeNet
{
	public enum SendTarget
	{
		All				= 0,	// every other peer
		AllInclusive	= 1,	// every peer, the sender too (delivered back through receivePacket)
		Host			= 2,	// the session's host only
	};
}
