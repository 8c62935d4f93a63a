// Message ids of the multiplayer session (sent as short).
public enum MultiplayerMessages : short
{
	SetPlayerInfo = 100, SetGameConfig, LoadLevel, OnSetControlledShip, OnRemovedPlayer, SetPlayerStartingLevel,
	SetPlayerEventsPacket, SetPlayerPositionsPacket, SetPlayerLostShips, SetPlayerDefeat, SetPlayerVictory,
	SetThrowBarrel, SetDestroyedShip, SetDestroyedBarrelTrap, SetUsesRum, MoveMortar
}
