// Stands in for the Reign plug-in's ads (banners and interstitials): no ad ever fills, creation and caching report an error.
using System;

namespace Reign
{
	public enum AdAPIs { FakeGUI, MicrosoftAdvertising, AdMob, AmazonAds }
	public enum InterstitialAdAPIs { WinRTStoreServices, AdMob, AmazonAds }
	public enum AdEvents { Error }
	public enum InterstitialAdEvents { Ready, Error, AutoCached, Closed, Skipped }
	public enum AdGravity { Top, Top_right }
	public enum Android_AdMob_AdSize { BannerWide320x50 }
	public enum Android_AmazonAds_AdSize { Size320x50 }
	public enum WP8_AdMob_AdSize { Banner320x50 }
	public enum WP8_MicrosoftAdvertising_AdSize { Size480x80 }
	public enum WinRT_MicrosoftAdvertising_AdSize { Size728x90_IAB_Leaderboard }

	public class AdDesc
	{
		public bool Testing, Visible, UseClassicGUI, GUIOverrideEnabled;
		public int UnityUI_SortIndex;
		public Action<AdEvents, string> EventCallback;
		public AdAPIs Editor_AdAPI, WinRT_AdAPI, WP8_AdAPI, Android_AdAPI;
		public AdGravity Editor_AdGravity, Editor_MillennialMediaAdvertising_AdGravity, WinRT_MicrosoftAdvertising_AdGravity;
		public AdGravity WP8_MicrosoftAdvertising_AdGravity, WP8_AdMob_AdGravity, Android_AdMob_AdGravity, Android_AmazonAds_AdGravity;
		public int Editor_FixedWidthOverride, Editor_FixedHeightOverride;
		public string Editor_MillennialMediaAdvertising_APID;
		public string WinRT_MicrosoftAdvertising_ApplicationID, WinRT_MicrosoftAdvertising_UnitID;
		public string WP8_MicrosoftAdvertising_ApplicationID, WP8_MicrosoftAdvertising_UnitID, WP8_AdMob_UnitID;
		public string Android_AdMob_UnitID, Android_AmazonAds_ApplicationKey;
		public WinRT_MicrosoftAdvertising_AdSize WinRT_MicrosoftAdvertising_AdSize;
		public WP8_MicrosoftAdvertising_AdSize WP8_MicrosoftAdvertising_AdSize;
		public WP8_AdMob_AdSize WP8_AdMob_AdSize;
		public Android_AdMob_AdSize Android_AdMob_AdSize;
		public Android_AmazonAds_AdSize Android_AmazonAds_AdSize;
	}

	public class Ad
	{
		public bool Visible;
	}

	public static class AdManager
	{
		// The banner fails: an Error event, then the created callback with false.
		public static Ad CreateAd(AdDesc desc, Action<bool> createdCallback)
		{
			Ad ad = new Ad();
			ad.Visible = desc.Visible;
			if (desc.EventCallback != null)
				desc.EventCallback(AdEvents.Error, "no fill");
			if (createdCallback != null)
				createdCallback(false);
			return ad;
		}
	}

	public class InterstitialAdDesc
	{
		public bool Testing, UseClassicGUI, GUIOverrideEnabled;
		public int UnityUI_SortIndex;
		public Action<InterstitialAdEvents, string> EventCallback;
		public InterstitialAdAPIs WinRT_AdAPI, WP8_AdAPI, Android_AdAPI;
		public string WP8_AdMob_UnitID, Android_AdMob_UnitID, Android_Amazon_ApplicationKey;
	}

	public class InterstitialAd
	{
		internal InterstitialAdDesc desc;
		bool reporting;

		// Caching never fills: it reports an Error event. The game's Error handler caches again,
		// so a Cache made while that report runs is dropped.
		public void Cache()
		{
			if (reporting || desc.EventCallback == null)
				return;
			reporting = true;
			desc.EventCallback(InterstitialAdEvents.Error, "no fill");
			reporting = false;
		}

		public void Show()
		{
		}
	}

	public static class InterstitialAdManager
	{
		// The interstitial fails: an Error event, then the created callback with false.
		public static InterstitialAd CreateAd(InterstitialAdDesc desc, Action<bool> createdCallback)
		{
			InterstitialAd ad = new InterstitialAd();
			ad.desc = desc;
			if (desc.EventCallback != null)
				desc.EventCallback(InterstitialAdEvents.Error, "no fill");
			if (createdCallback != null)
				createdCallback(false);
			return ad;
		}

		public static void DisposeAd(InterstitialAd ad)
		{
		}
	}
}
