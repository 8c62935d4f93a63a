/*
 * Serializable data holders for offer-wall entries and cached icons: OfferWallItem carries an
 * offer's identity, links, text, gold reward, install and reward flags and downloaded icon, while
 * OfferTextureCache pairs an icon file name with its loaded texture.
 */
using UnityEngine;

[System.Serializable]
public class OfferWallItem
{
	public string id = string.Empty;
	public string bundleID = string.Empty;
	public string installLink = string.Empty;
	public string name = string.Empty;
	public string description = string.Empty;
	public string iconFile = string.Empty;
	public int goldReward = 0;

	public bool installedCheckReceived = false;
	public bool installed = false;

	public bool rewarded = false;

	public Texture iconTexture = null;
	public bool iconTextureDownloadFailed = false;
}

[System.Serializable]
public class OfferTextureCache
{
	public string iconFile = string.Empty;
	public Texture iconTexture = null;

	public OfferTextureCache(string file, Texture texture)
	{
		iconFile = file;
		iconTexture = texture;
	}
}
