using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store Microsoft Advertising config for WP8 platform
/// </summary>
[Serializable]
public class GameAdsWP8MicrosoftBannerConfig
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
    /// Ads banner size. Must be one of allowed values Reign.WP8_MicrosoftAdvertising_AdSize
    /// </summary>
    public WP8_MicrosoftAdvertising_AdSize size = WP8_MicrosoftAdvertising_AdSize.Size480x80;
}
