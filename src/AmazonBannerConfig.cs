using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store Amazon banner config
/// </summary>
[Serializable]
public class AmazonBannerConfig
{
	/// <summary>
	/// Amazon ad unit application key
	/// </summary>
	public string applicationKey;
    /// <summary>
    /// Ads banner position
    /// </summary>
    public AdGravity position = AdGravity.Top_right;
    /// <summary>
    /// Ads banner size
    /// </summary>
    public Android_AmazonAds_AdSize size = Android_AmazonAds_AdSize.Size320x50;
}
