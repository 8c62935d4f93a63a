// Ads through the game's own controller with the ad stand-ins: ads are on, but none fills, so the game goes on without them.
using System;
using UnityEngine;
using Xunit;

public class ServicesStandInTests {
	class Reward : Boo.Lang.ICallable {
		public int calls;
		public object Call(object[] args) { calls++; return null; }
	}

	[Fact]
	public void AdsActiveButNoneFillsSoNothingShowsAndNoRewardIsPaid() {
		TestGame.Fresh();
		Player.ClearAllMembers();
		DevConsole.Clear();
		// Not the first day, so NoAdsFirstDay leaves ads on.
		PlayerPrefs.SetString("Ads_FirstTime", DateTime.Now.AddDays(-3).ToString("s"));
		GameAdsController ads = new GameObject("Ads").AddComponent<GameAdsController>();
		// What Unity's serializer would create for the inspector configs.
		ads.bannerConfigWinRTMicrosoft = new GameAdsWinRTMicrosoftBannerConfig();
		ads.bannerConfigWP8Microsoft = new GameAdsWP8MicrosoftBannerConfig();
		ads.bannerConfigWP8AdMob = new GameAdsWP8AdMobBannerConfig();
		ads.bannerConfigAndroidAdMob = new AndroidAdMobBannerConfig();
		ads.bannerConfigAmazon = new AmazonBannerConfig();
		ads.interstitialConfigWP8AdMob = new AdMobInterstitialConfig();
		ads.interstitialConfigAndroidAdMob = new AdMobInterstitialConfig();
		ads.interstitialConfigAmazon = new AmazonInterstitialConfig();
		EngineHost.Wait(6);

		// The game asked for a banner and an interstitial and was told they failed.
		Assert.Contains("Ads: ReignBanner1CreatedCallback: False", DevConsole.lines);
		Assert.Contains("Ads: ReignInterstitial1CreatedCallback: False", DevConsole.lines);
		Assert.True(GameAdsController.AdsAreActive());
		Assert.False(GameAdsController.IsFullScreenReady());
		Assert.False(GameAdsController.ShowFullScreen());
		Assert.False(GameAdsController.ShowTripFullScreen());
		Assert.False(GameAdsController.IsAvailableRewardVideoAd());
		Reward reward = new Reward();
		Assert.False(GameAdsController.ShowRewardVideoAd(reward, "sku_video"));
		EngineHost.Step(3);
		Assert.Equal(0, reward.calls);
	}
}
