// Multiplayer teams (sent as int).
public enum MultiplayerTeam { TeamA = 0, TeamB = 1 }
