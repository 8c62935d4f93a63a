// State of the multiplayer session setup.
public enum SessionState
{
	nothing, searchingLanSession, waitingForSessionsListFromMaster, creatingSession, createdSession,
	joiningToSession, joinedSession, restarting
}
