using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store AdMob interstitial config
/// </summary>
[Serializable]
public class AdMobInterstitialConfig
{
	/// <summary>
	/// AdMob ad unit unique ID
	/// </summary>
	public string unitID;
}
