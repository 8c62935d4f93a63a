/// <summary>
/// Holds the settings for one multiplayer session: local ship and name, map, hour, player count,
/// game type and LAN-only mode. Defaults are an empty name and hour 12.
/// </summary>
[System.Serializable]
public class MultiplayerGameConfig
{
	public MultiplayerShipInfo localPlayerShip;
	public string localPlayerName;
	public int map;					// 0 - random, 1 - Isla Oreja, 2 - Bl.Reefs S, 3 - Bl.Reefs N
	public int hour;				// 0 - day
	public int playersCount;        // eMultiGameType.eMultiGameTypePvP:2, eMultiGameType.eMultiGameTypePvE:4
	public eMultiGameType gameType;
	public bool onlyLANSession;     // Creates session only in LAN and discovers only Lan sessions

	public MultiplayerGameConfig()
	{
		localPlayerName = string.Empty;
		hour = 12;
	}

	/// <summary>
	/// Copies field by field; the ship info is rebuilt as a new instance so the two configs don't
	/// share it, and a null ship in the source stays null.
	/// </summary>
	public virtual void Copy(MultiplayerGameConfig config)
	{
		if (config.localPlayerShip != null)
		{
			localPlayerShip = new MultiplayerShipInfo();
			localPlayerShip.type = config.localPlayerShip.type;
			localPlayerShip.localIndex = config.localPlayerShip.localIndex;
			localPlayerShip.uid = config.localPlayerShip.uid;
			localPlayerShip.save = config.localPlayerShip.save;
		}
		else
			localPlayerShip = null;
		localPlayerName = config.localPlayerName;
		map = config.map;
		hour = config.hour;
		playersCount = config.playersCount;
		gameType = config.gameType;
		onlyLANSession = config.onlyLANSession;
	}
}
