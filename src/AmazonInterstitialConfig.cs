using System;
using UnityEngine;
using Reign;

/// <summary>
/// Class used to store Amazon interstitial config
/// </summary>
[Serializable]
public class AmazonInterstitialConfig
{
	/// <summary>
	/// Amazon ad unit application key
	/// </summary>
	public string applicationKey;
}
