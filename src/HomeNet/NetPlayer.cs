namespace HomeNet
{
	/// <summary>
	/// A player of a session as the game sees it: its id (the host is 0, joiners 1, 2, ...).
	/// </summary>
	public class NetPlayer
	{
		protected short		playerID;

		public NetPlayer(short _playerID)
		{
			playerID = _playerID;
		}

		public short GetPlayerID()
		{
			return playerID;
		}
	};
}
