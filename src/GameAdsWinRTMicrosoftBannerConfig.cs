using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store Microsoft Advertising config for WinRT platform
/// </summary>
[Serializable]
public class GameAdsWinRTMicrosoftBannerConfig
{
    /// <summary>
    /// Microsoft Advertising application unique ID
    /// </summary>
    public string applicationID;
	/// <summary>
	/// Microsoft Advertising ad unit unique ID
	/// </summary>
	public string unitID;
    /// <summary>
    /// Ads banner position
    /// </summary>
    public AdGravity position = AdGravity.Top_right;
    /// <summary>
    /// Ads banner size. Must be one of allowed values Reign.WinRT_MicrosoftAdvertising_AdSize
    /// </summary>
    public WinRT_MicrosoftAdvertising_AdSize size = WinRT_MicrosoftAdvertising_AdSize.Size728x90_IAB_Leaderboard;
}
