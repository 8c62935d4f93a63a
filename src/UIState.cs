// Screen shown by MultiplayerSession.
public enum UIState
{
	quickStartScreen, waitForStartScreen, failedInfo, failedInfoRegisterServer, failedInfoInvalidMasterServerVersion,
	infoLanFoundFilteredSession
}
