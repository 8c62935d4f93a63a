using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store AdMob banner config for WP8 platform
/// </summary>
[Serializable]
public class GameAdsWP8AdMobBannerConfig
{
	/// <summary>
	/// AdMob ad unit unique ID
	/// </summary>
	public string unitID;
    /// <summary>
    /// Ads banner position
    /// </summary>
    public AdGravity position = AdGravity.Top_right;
    /// <summary>
    /// Ads banner size. Must be one of allowed values Reign.WP8_AdMob_AdSize
    /// </summary>
    public WP8_AdMob_AdSize size = WP8_AdMob_AdSize.Banner320x50;
}
