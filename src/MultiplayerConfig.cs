using UnityEngine;
using HomeNet;

public class MultiplayerConfig : MonoBehaviour
{
	public static bool addDebugAmmo = false;

	static public int defaultMap = 0;
	/// <summary>
	/// Every valid map index satisfies minMap &lt;= map &lt; maxMap.
	/// </summary>
	static public int minMap = 0;             // Maps range = [minMap, maxMap)
	public static float positionPacketSendFrequency = 0.3f;   // Send transform packet every 0.3 sec
	/// <summary>
	/// At 0.1, one in ten game packets is resent to cover lost UDP packets.
	/// </summary>
	public static float sendGamePacketsRatio = 0.1f;         // 10% failed UDP packes - resend
	public static int getMaxSessionsFromMaster = 3;
	public static int maxMap = 4;
	/// <summary>
	/// Allowed player counts for a session; defaultPlayersCount is one of them.
	/// </summary>
	public static int[] playersCount = { 2, 4 };
	public static int defaultPlayersCount = 2;
	public static eMultiGameType[] gameTypes = { eMultiGameType.eMultiGameTypePvP, eMultiGameType.eMultiGameTypePvE };
	public static eMultiGameType defaultGameType = eMultiGameType.eMultiGameTypePvP;
	/// <summary>
	/// A tier gap of up to this value is allowed between matched players.
	/// </summary>
	public static int shipsTierAllowedDifference = 1;   // Player can play with enemy player if his ship tier != enemy player ship tier else can not

	public static void StartupIninitialize()
	{

	}

	public static void SetupHomeNetConfig()
	{
		NetConfig.debugLevel = DebugLevel.DEBUG;
		NetConfig.debugInternalLog = true;
		NetConfig.outputToDefaultLog = true;
		// Specific config
		NetConfig.gameID = "Pirates";  // Do not change it!
		NetConfig.gameProtocolVersion = 0;
		NetConfig.masterIPReplyHost = "203.0.113.10";
		NetConfig.masterIPReplyPort = 19760;
		NetConfig.masterSessionsHost = "203.0.113.10";
		NetConfig.masterSessionsPort = 19770;
		NetConfig.defaultLanDiscoveryTimeoutMs = 8000;
		NetMasterSetting.Apply();	// the master's address comes from the setting HOMENET_MASTER (127.0.0.1 by default)
	}
}
