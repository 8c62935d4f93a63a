/*
 * Keeps one persistent analytics object only while analytics are enabled; otherwise every copy
 * destroys itself in Awake, leaving static callers no instance. The opt-out is stored in
 * PlayerPrefs under "GoogleAnalyticsDisabled", where a missing key or 0 means enabled.
 */
using UnityEngine;

[System.Serializable]
public class GameAnalytics : MonoBehaviour
{
	[System.NonSerialized]
	public static GameAnalytics instance;
	
	protected bool analyticsEnabled;
	
	protected float startTime;
	
	public virtual void Awake ()
	{
		analyticsEnabled = AreEnabledAnalytics();
		if (instance == null && analyticsEnabled) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	public virtual void Start ()
	{
		startTime = Time.time;
	}
	
	public virtual void Update ()
	{
	}
	
	public static bool AreEnabledAnalytics()
	{
		return (!PlayerPrefs.HasKey("GoogleAnalyticsDisabled") || PlayerPrefs.GetInt("GoogleAnalyticsDisabled") == 0);
	}
	
	/// <summary>
	/// Saves the choice and updates a live instance. It never creates one, so enabling after a
	/// destroyed Awake takes effect only at the next Awake.
	/// </summary>
	public static void EnableAnalytics(bool enable)
	{
		if (enable) {
			PlayerPrefs.SetInt("GoogleAnalyticsDisabled", 0);
		} else {
			PlayerPrefs.SetInt("GoogleAnalyticsDisabled", 1);
		}
		
		if (instance) {
			instance.analyticsEnabled = enable;
		}
	}
	
	public static void LogApplicationExit()
	{
		if (!instance || !instance.analyticsEnabled) {
			return;
		}
	}
	
	/// <summary>
	/// Mission helpers forward with category "Gameplay", the outcome as action, the mission type as
	/// label and value 1.
	/// </summary>
	public static void LogMissionStarted(string type)
	{
		LogAnalyticsEvent("Gameplay", "MissionStarted", type, 1);
	}

	public static void LogMissionVictory(string type)
	{
		LogAnalyticsEvent("Gameplay", "MissionVictory", type, 1);
	}

	public static void LogMissionDefeat(string type)
	{
		LogAnalyticsEvent("Gameplay", "MissionDefeat", type, 1);
	}

	public static void LogAnalyticsEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}
}
