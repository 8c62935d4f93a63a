using System.Collections.Generic;

[System.Serializable]
public class MultiplayerPlayer
{
	public int networkNum;
	public string name;
	public MultiplayerTeam team;
	public eParty party;
	public List<MultiplayerShipInfo> selectedShips;
	public bool isReady; // Ready to start game scene
	public uint holdRand;
	public int startingLevel;
	public int lastPositionPacketNum;
	public bool lostShips;
	public bool defeat;
	public bool victory;
	public int controlledShipMultiplayerID;

	/// <summary>
	/// Defaults are party netPlayer1, an empty ship list and a controlled ship ID of -1 instead of
	/// 0.
	/// </summary>
	public MultiplayerPlayer()
	{
		party = eParty.netPlayer1;
		selectedShips = new List<MultiplayerShipInfo>();
		controlledShipMultiplayerID = -1;
	}
}
