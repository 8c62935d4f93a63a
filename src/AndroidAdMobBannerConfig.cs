using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store AdMob banner config for Android platform
/// </summary>
[Serializable]
public class AndroidAdMobBannerConfig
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
    /// Ads banner size. Must be one of allowed values Reign.Android_AdMob_AdSize
    /// </summary>
    public Android_AdMob_AdSize size = Android_AdMob_AdSize.BannerWide320x50;
}
