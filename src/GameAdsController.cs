/*
 * Decides once per launch whether ads are active, then manages Reign banners and interstitials and
 * AppLovin rewarded videos through one persistent instance. Start applies the first-day rule,
 * Platform.noAds and the removal purchase. It then initializes AppLovin and requests the first
 * Reign banner and interstitial. Each Update counts down the AppLovin preload and shows or hides
 * banners by scene and by a nesting counter. It also requests a second Reign slot once the first
 * slot's create callback has run. SDK callbacks only set flags that the static entry points poll,
 * and those entry points return false or do nothing while no instance exists.
 */
using UnityEngine;

using Boo.Lang;

[System.Serializable]
public class GameAdsController : MonoBehaviour
{
	/// <summary>
	/// When true, ad descriptors are built in test mode, and every shown Reign interstitial arms a
	/// three-second timer that Update uses to fake a close of slot 1.
	/// </summary>
	public bool testingAds = false;

	// assign from inspector
	public GameAdsWinRTMicrosoftBannerConfig bannerConfigWinRTMicrosoft;
	public GameAdsWP8MicrosoftBannerConfig bannerConfigWP8Microsoft;
	public GameAdsWP8AdMobBannerConfig bannerConfigWP8AdMob;
	public AndroidAdMobBannerConfig bannerConfigAndroidAdMob;
	public AmazonBannerConfig bannerConfigAmazon;
	
	public AdMobInterstitialConfig interstitialConfigWP8AdMob;
	public AdMobInterstitialConfig interstitialConfigAndroidAdMob;
	public AmazonInterstitialConfig interstitialConfigAmazon;
	
	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy; static methods test it with Unity's bool
	/// conversion, so a destroyed object counts as absent.
	/// </summary>
	[System.NonSerialized]
	private static GameAdsController instance;
	
	/// <summary>
	/// Cleared by the first-day rule, Platform.noAds, a removal purchase or OnHasRemovedAds;
	/// nothing in this class sets it back to true.
	/// </summary>
	protected bool adsAreActive = true;
	
	/// <summary>
	/// Slot (1 or 2) of the last banner made visible, used by ShowBanner to alternate; 0 until a
	/// banner has been shown.
	/// </summary>
	protected int lastShowReignBannerNum = 0;
	/// <summary>
	/// Nesting depth from OnEnterBannerOff and OnLeaveBannerOff; any positive value keeps banners
	/// hidden, so each enter needs a matching leave.
	/// </summary>
	protected int bannerOffCounter = 0;
	
	/// <summary>
	/// Slot 1 banner counts as usable only while reignBannerCreated1 is true. That needs a
	/// successful create callback with no Error event before it. An Error event clears it and sets
	/// reignBannerCreateError1 for good.
	/// </summary>
	protected Reign.Ad adReignBanner1 = null;
	protected bool reignBannerCreateCallbackCalled1 = false;
	protected bool reignBannerCreated1 = false;
	protected bool reignBannerCreateError1 = false;
	
	/// <summary>
	/// Makes Update request slot 2 only once, even when CreateReignBanner returns null for it.
	/// </summary>
	protected bool reignBannerCalledCreate2 = false;
	protected Reign.Ad adReignBanner2 = null;
	protected bool reignBannerCreateCallbackCalled2 = false;
	protected bool reignBannerCreated2 = false;
	protected bool reignBannerCreateError2 = false;
	
	/// <summary>
	/// Same alternation marker as lastShowReignBannerNum, for interstitials.
	/// </summary>
	protected int lastShowReignInterstitialNum = 0;
	protected Reign.InterstitialAd adReignInterstitial1 = null;
	protected bool reignInterstitialCreateCallbackCalled1 = false;
	/// <summary>
	/// Set by the Ready event and cleared by Error; IsFullScreenReady reads this rather than the
	/// create result.
	/// </summary>
	protected bool reignInterstitialReady1 = false;
	
	protected bool reignInterstitialCalledCreate2 = false;
	protected Reign.InterstitialAd adReignInterstitial2 = null;
	protected bool reignInterstitialCreateCallbackCalled2 = false;
	protected bool reignInterstitialReady2 = false;
	
	/// <summary>
	/// Time.time of the last recorded interstitial; both cooldowns count from it, so with 0 the
	/// first cooldown runs from app start.
	/// </summary>
	protected float lastInterstitialTime = 0;
	/// <summary>
	/// Zero selects the first-trip timeout, any higher count the next-trip timeout.
	/// </summary>
	protected int tripInterstitialShowCount = 0;
	
	protected bool appLovinInitialized = false;
	protected bool appLovinIncentRequested = false;
	/// <summary>
	/// Update calls left before preloading; the value 3 means the preload runs on the third Update
	/// after it is set.
	/// </summary>
	protected int appLovinPreloadDelay = 0;
	/// <summary>
	/// Set by a LOADED event; this class never clears it, so after the first load AppLovin is
	/// always picked first.
	/// </summary>
	protected bool appLovinInterstitialReady = false;
	/// <summary>
	/// Time and result of the last SDK readiness query; IsAvailableRewardVideoAd reuses the result
	/// for up to 5 seconds.
	/// </summary>
	protected float lastAppLovinIncentReadyCheckTime = 0;
	protected bool lastAppLovinIncentReadyCheckResult = false;
	
	/// <summary>
	/// Pending reward for the rewarded video in progress; invoked once with rewardedParam on
	/// REWARDAPPROVED, then cleared.
	/// </summary>
	protected ICallable rewardedCallback = null;
	protected string rewardedParam = null;
	
	/// <summary>
	/// Seconds until the simulated interstitial close in testing mode; 0 means no close is pending.
	/// </summary>
	protected float simulateClickTestingFullscreen = 0;
	
	/// <summary>
	/// Values are minutes from GameConfig; callers multiply by 60 to compare with Time.time
	/// seconds.
	/// </summary>
	public virtual int GetMinNextInterstitialTimeInMin()
	{
		return GameConfig.GetConfigValueAsInt("MinNextInterstitialTimeInMin");
	}

	public virtual int GetTripFirstInterstitialTimeInMin()
	{
		return GameConfig.GetConfigValueAsInt("TripFirstInterstitialTimeInMin");
	}

	public virtual int GetTripNextInterstitialTimeInMin()
	{
		return GameConfig.GetConfigValueAsInt("TripNextInterstitialTimeInMin");
	}
	
	/// <summary>
	/// An empty result means no first launch was ever stored, which Start treats as the first run.
	/// </summary>
	protected static string GetFirstCheckDate()
	{
		if (PlayerPrefs.HasKey("Ads_FirstTime")) {
			return PlayerPrefs.GetString("Ads_FirstTime");
		} else {
			return string.Empty;
		}
	}

	protected static void SetFirstCheckDate(string val)
	{
		PlayerPrefs.SetString("Ads_FirstTime", val);
	}
	
	/// <summary>
	/// The first instance becomes the singleton and survives scene loads; a later copy destroys
	/// itself.
	/// </summary>
	public virtual void Awake()
	{
		if (!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else
			Destroy(gameObject);
	}
	
	/// <summary>
	/// Only the registered singleton clears the reference, so a duplicate destroyed in Awake leaves
	/// the live instance in place.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
	
	public virtual void Start()
	{
		// The first run stores local time in the sortable "s" pattern, which DateTime.Parse reads
		// back on later launches.
		System.DateTime currentTimeDate = System.DateTime.Now;
		string firstTime = GetFirstCheckDate();
		if (firstTime.Length == 0) {
			SetFirstCheckDate(currentTimeDate.ToString("s"));
			if (GameConfig.GetConfigValueAsInt("NoAdsFirstDay") != 0) {
				adsAreActive = false;
				DevConsole.Log("Ads: FirstCheckDate 1 -> active=false");
			}
		} else {
			System.DateTime firstTimeDate = System.DateTime.Parse(firstTime);
			System.TimeSpan deltaDate = currentTimeDate - firstTimeDate;
			// Ads stay off only on the same calendar day. Days counts whole elapsed days and Day
			// compares only the day of month. So a first launch at 23:00 and a start at 01:00 the
			// next day give Days 0 but different days, and ads are active.
			if (deltaDate.Days <= 0 && firstTimeDate.Day == currentTimeDate.Day) {
				if (GameConfig.GetConfigValueAsInt("NoAdsFirstDay") != 0) {
					adsAreActive = false;
					DevConsole.Log("Ads: FirstCheckDate 2 -> active=false");
				}
			}
		}
		
		if (Platform.noAds) {
			adsAreActive = false;
			DevConsole.Log("Ads: Platform.noAds -> active=false");
		}

		if (Player.HasRemovedAds()) {
			adsAreActive = false;
			DevConsole.Log("Ads: Player.HasRemovedAds -> active=false");
		}

		// AppLovin is needed even with ads off when rewarded videos are possible, because rewarded
		// videos only go through AppLovin.
		if (adsAreActive || GameIAPShop.IsWatchAdvertisementRewardPossible()) {
			InitializeAppLovin();
		}

		// Only slot 1 is requested here; Update requests slot 2 after slot 1's create callback.
		if (adsAreActive) {
			adReignBanner1 = CreateReignBanner(1);
			adReignInterstitial1 = CreateReignInterstitial(1);
		}
	}
	
	public virtual void Update()
	{
		UpdateAppLovin();
		
		UpdateBannerVisibility();
		
		// Slot 2 is requested once slot 1's callback has run, whether or not it succeeded, so the
		// two requests do not overlap.
		if (adsAreActive && !reignBannerCalledCreate2 && reignBannerCreateCallbackCalled1) {
			reignBannerCalledCreate2 = true;
			adReignBanner2 = CreateReignBanner(2);
		}
		
		if (adsAreActive && !reignInterstitialCalledCreate2 && reignInterstitialCreateCallbackCalled1) {
			reignInterstitialCalledCreate2 = true;
			adReignInterstitial2 = CreateReignInterstitial(2);
		}
		
		// Testing aid: three seconds after a Reign interstitial was shown, slot 1 is disposed,
		// re-cached and sent a Closed event.
		if (simulateClickTestingFullscreen > 0) {
			simulateClickTestingFullscreen -= Time.deltaTime;
			if (simulateClickTestingFullscreen <= 0) {
				simulateClickTestingFullscreen = 0;
				if (adReignInterstitial1 != null) {
					Reign.InterstitialAdManager.DisposeAd(adReignInterstitial1);
					adReignInterstitial1.Cache();
					ReignInterstitial1EventCallback(Reign.InterstitialAdEvents.Closed, string.Empty);
				}
			}
		}
	}

	public static bool AdsAreActive()
	{
		if (instance) {
			return instance.adsAreActive;
		}
		return false;
	}

	/// <summary>
	/// Banners are hidden before the flag is cleared; HideBanner works regardless of adsAreActive,
	/// while ShowBanner refuses to run once it is false.
	/// </summary>
	public static void OnHasRemovedAds()
	{
		if (instance) {
			if (instance.adsAreActive) {
				HideBanner();
				instance.adsAreActive = false;
			}
		}
	}
	
	/// <summary>
	/// With TripFirstInterstitialTimeInMin at 5 and no ad yet, timeout is 300 seconds. The first
	/// trip ad may therefore show once Time.time reaches 300 and an ad is ready.
	/// </summary>
	public static bool CanShowNextTripFullScreenAd()
	{		
		float timeout;
		if (!instance || !instance.adsAreActive) {
			return false;
		} else {
			if (instance.tripInterstitialShowCount > 0) {
				timeout = instance.GetTripNextInterstitialTimeInMin() * 60;
			} else {
				timeout = instance.GetTripFirstInterstitialTimeInMin() * 60;
			}
			
			return (Time.time >= instance.lastInterstitialTime + timeout && IsFullScreenReady());
		}
	}
	
	/// <summary>
	/// Example: MinNextInterstitialTimeInMin 3 and last ad at 100 seconds allow the next one from
	/// Time.time 280, if any source is ready.
	/// </summary>
	public static bool CanShowNextFullScreenAd()
	{
		return (instance && instance.adsAreActive && Time.time >= instance.lastInterstitialTime + instance.GetMinNextInterstitialTimeInMin() * 60 && IsFullScreenReady());
	}
	
	public static bool IsFullScreenReady()
	{
		return (instance && instance.adsAreActive && (instance.appLovinInterstitialReady || instance.reignInterstitialReady1 || instance.reignInterstitialReady2));
	}
	
	/// <summary>
	/// The trip cooldown is checked here, so ShowFullScreen is told to skip its own main-menu
	/// cooldown; the trip count grows only when an ad was shown.
	/// </summary>
	public static bool ShowTripFullScreen()
	{		
		if (!CanShowNextTripFullScreenAd()) {
			DevConsole.Log("Ads: ShowTripFullScreen -> !CanShowNextTripFullScreenAd");
			return false;
		}
		
		bool showed = ShowFullScreen(false, true, true, "Trip");
		if (showed && instance) {
			instance.tripInterstitialShowCount++;
		}
		return showed;
	}
	
	public static bool ShowFullScreen()
	{
		return ShowFullScreen(false, false, true, "MainMenu");
	}
	
	/// <summary>
	/// notCheckActive skips the adsAreActive test and notCheckCanShow skips the main-menu cooldown.
	/// setLastInterstitialTime restarts the cooldown timer, and type prefixes the analytics action.
	/// Returns true when a show call was issued.
	/// </summary>
	public static bool ShowFullScreen(bool notCheckActive, bool notCheckCanShow, bool setLastInterstitialTime, string type)
	{
		if (!instance) {
			return false;
		}
		
		if (!notCheckActive && !instance.adsAreActive) {
			return false;
		}
		
		if (!notCheckCanShow && !CanShowNextFullScreenAd()) {
			return false;
		}
		
		DevConsole.Log("Ads: ShowFullScreen");
		
		if (instance.appLovinInterstitialReady) {
			DevConsole.Log("Ads: -> AppLovin.ShowInterstitial");
			GameAnalytics.LogAnalyticsEvent("Ads", type + "Interstitial", "AppLovin", 1);
			AppLovin.ShowInterstitial();
			if (setLastInterstitialTime) {
				instance.lastInterstitialTime = Time.time;
			}
			return true;
		} else {
			bool reignInterstitialFoundAd1 = instance.adReignInterstitial1 != null && instance.reignInterstitialReady1;
			bool reignInterstitialFoundAd2 = instance.adReignInterstitial2 != null && instance.reignInterstitialReady2;
			
			// Slot 1 is picked when it is ready and slot 2 is not, or slot 1 was not shown last.
			// With both ready and last=1, slot 2 is shown; with last=2, slot 1 is; with only slot
			// 2 ready, slot 2 is.
			if (reignInterstitialFoundAd1 && (!reignInterstitialFoundAd2 || instance.lastShowReignInterstitialNum != 1)) {
				DevConsole.Log("Ads: -> adReignInterstitial1.Show");
				GameAnalytics.LogAnalyticsEvent("Ads", type + "Interstitial", "Reign", 1);
				instance.lastShowReignInterstitialNum = 1;
				instance.adReignInterstitial1.Show();
				if (setLastInterstitialTime) {
					instance.lastInterstitialTime = Time.time;
				}
				// Arms the simulated close that Update runs in testing mode.
				if (instance.testingAds) {
					instance.simulateClickTestingFullscreen = 3;
				}
				return true;
			} else if (reignInterstitialFoundAd2) {
				DevConsole.Log("Ads: -> adReignInterstitial2.Show");
				GameAnalytics.LogAnalyticsEvent("Ads", type + "Interstitial", "Reign", 1);
				instance.lastShowReignInterstitialNum = 2;
				instance.adReignInterstitial2.Show();
				if (setLastInterstitialTime) {
					instance.lastInterstitialTime = Time.time;
				}
				if (instance.testingAds) {
					instance.simulateClickTestingFullscreen = 3;
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Each call must be paired with OnLeaveBannerOff; the counter is not clamped at zero.
	/// </summary>
	public static void OnEnterBannerOff()
	{
		if (instance) {
			instance.bannerOffCounter = instance.bannerOffCounter + 1;
		}
	}
	
	public static void OnLeaveBannerOff()
	{
		if (instance) {
			instance.bannerOffCounter = instance.bannerOffCounter - 1;
		}
	}
	
	/// <summary>
	/// Banners are wanted only in the main-menu scene (case-insensitive name) and while no
	/// banner-off section is open. Show and hide run only on a change, not every frame.
	/// </summary>
	public virtual void UpdateBannerVisibility()
	{
		if (!IsAnyBannerCreated()) {
			return;
		}
		
		bool need = false;
		if (string.Equals(Application.loadedLevelName, LoadingLevel.levelMainMenu, System.StringComparison.OrdinalIgnoreCase)) {
			need = true;
		}
		
		if (bannerOffCounter > 0) {
			need = false;
		}
		
		if (need) {
			if (!IsAnyBannerVisible()) {
				ShowBanner();
			}
		} else {
			if (IsAnyBannerVisible()) {
				HideBanner();
			}
		}
	}
	
	/// <summary>
	/// A slot counts only if its object exists and its created flag is set, so errored slots are
	/// ignored.
	/// </summary>
	protected static bool IsAnyBannerCreated()
	{
		return instance && ((instance.adReignBanner1 != null && instance.reignBannerCreated1) || (instance.adReignBanner2 != null && instance.reignBannerCreated2));
	}
	
	protected static bool IsAnyBannerVisible()
	{
		return instance && ((instance.adReignBanner1 != null && instance.reignBannerCreated1 && instance.adReignBanner1.Visible) || (instance.adReignBanner2 != null && instance.reignBannerCreated2 && instance.adReignBanner2.Visible));
	}
	
	protected static void HideBanner()
	{
		if (!instance) {
			return;
		}
		
		DevConsole.Log("Ads: HideBanner");
		if (instance.adReignBanner1 != null && instance.reignBannerCreated1 && instance.adReignBanner1.Visible) {
			DevConsole.Log("Ads: -> adReignBanner1.Visible = false");
			instance.adReignBanner1.Visible = false;
		}
		
		if (instance.adReignBanner2 != null && instance.reignBannerCreated2 && instance.adReignBanner2.Visible) {
			DevConsole.Log("Ads: -> adReignBanner2.Visible = false");
			instance.adReignBanner2.Visible = false;
		}
	}
	
	/// <summary>
	/// Returns true whenever an active instance exists, even if neither slot could be made visible.
	/// </summary>
	protected static bool ShowBanner()
	{
		if (!instance || !instance.adsAreActive) {
			return false;
		}
		
		DevConsole.Log("Ads: ShowBaner");
		if (IsAnyBannerVisible()) {
			DevConsole.Log("Ads: -> already visible");
		} else {
			bool reignBannerFoundAd1 = instance.adReignBanner1 != null && instance.reignBannerCreated1;
			bool reignBannerFoundAd2 = instance.adReignBanner2 != null && instance.reignBannerCreated2;
			
			// Same alternation rule as for interstitials, so successive shows switch slots when
			// both banners exist.
			if (reignBannerFoundAd1 && (!reignBannerFoundAd2 || instance.lastShowReignBannerNum != 1)) {
				DevConsole.Log("Ads: -> adReignBanner1.Visible = true");
				instance.lastShowReignBannerNum = 1;
				instance.adReignBanner1.Visible = true;
				GameAnalytics.LogAnalyticsEvent("Ads", "Banner", "Reign", 1);
			} else if (reignBannerFoundAd2) {
				DevConsole.Log("Ads: -> adReignBanner2.Visible = true");
				instance.lastShowReignBannerNum = 2;
				instance.adReignBanner2.Visible = true;
				GameAnalytics.LogAnalyticsEvent("Ads", "Banner", "Reign", 1);
			}
		}
		return true;
	}

	/// <summary>
	/// False until AppLovin is initialized and a rewarded load was requested. After that the SDK is
	/// queried at most every 5 seconds. For example, a query at 10 s is reused for a call at 12 s,
	/// and a call at 15.5 s queries again.
	/// </summary>
	public static bool IsAvailableRewardVideoAd()
	{
		if (!instance) {
			return false;
		} else {
			if (instance.appLovinInitialized && instance.appLovinIncentRequested) {
				float lastCheckDiffTime = Time.time - instance.lastAppLovinIncentReadyCheckTime;
				if (lastCheckDiffTime > 5f) {
					instance.lastAppLovinIncentReadyCheckTime = Time.time;
					instance.lastAppLovinIncentReadyCheckResult = AppLovin.IsIncentInterstitialReady();
					DevConsole.Log("Ads: AppLovin IsIncentInterstitialReady=" + instance.lastAppLovinIncentReadyCheckResult);
				}
				return instance.lastAppLovinIncentReadyCheckResult;
			} else {
				return false;
			}
		}
	}
	
	/// <summary>
	/// The callback is stored before the video starts so the later REWARDAPPROVED event can invoke
	/// it; the preload delay reloads three Update calls later.
	/// </summary>
	public static bool ShowRewardVideoAd(ICallable rewardCallback, string rewardParam)
	{
		if (!instance) {
			return false;
		} else {
			if (!IsAvailableRewardVideoAd()) {
				return false;
			} else {
				GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoStarted", "AppLovin", 1);
				
				// The cache is cleared so the next check asks the SDK. IsAvailableRewardVideoAd
				// stays false until appLovinIncentRequested is set again, when the preload below
				// requests the next video.
				instance.lastAppLovinIncentReadyCheckResult = false;
				instance.lastAppLovinIncentReadyCheckTime = 0;
				instance.appLovinIncentRequested = false;
				instance.rewardedCallback = rewardCallback;
				instance.rewardedParam = rewardParam;
				AppLovin.ShowRewardedInterstitial();
				instance.appLovinPreloadDelay = 3;
				return true;
			}
		}
	}

	private void InitializeAppLovin()
	{
		DevConsole.Log("Ads: AppLovin.InitializeSdk");
		AppLovin.InitializeSdk();
		// Passes this object's name as the listener target, so SDK events are addressed to this
		// game object by name.
		AppLovin.SetUnityAdListener(gameObject.name);
		appLovinInitialized = true;
		appLovinPreloadDelay = 3;
	}
	
	/// <summary>
	/// Runs once per Update. At zero it preloads an interstitial and, if rewards are possible,
	/// requests a rewarded video and sets appLovinIncentRequested, which IsAvailableRewardVideoAd
	/// requires.
	/// </summary>
	private void UpdateAppLovin()
	{
		if (!appLovinInitialized) {
			return;
		}
		
		if (appLovinPreloadDelay > 0) {
			appLovinPreloadDelay--;
			if (appLovinPreloadDelay == 0) {
				DevConsole.Log("Ads: - AppLovin.PreloadInterstitial");
				AppLovin.PreloadInterstitial();
				if (GameIAPShop.IsWatchAdvertisementRewardPossible()) {
					DevConsole.Log("Ads: - IsWatchAdvertisementRewardPossible -> AppLovin.LoadRewardedInterstitial");
					appLovinIncentRequested = true;
					AppLovin.LoadRewardedInterstitial();
				} else {
					DevConsole.Log("Ads: - !IsWatchAdvertisementRewardPossible");
				}
			}
		}
	}
	
	/// <summary>
	/// Needs at least three '|'-separated fields and truncates the second as a float. "a|2.9|b"
	/// gives 2, while fewer fields or a non-number give -1. TryParse follows the current culture's
	/// decimal separator.
	/// </summary>
	protected virtual int ParseAppLovinRewardValue(string serializedEventData)
	{
		string[] parsedInfo = serializedEventData.Split('|');
		
		if (parsedInfo.Length >= 3) {
			float rewardValue;
			return float.TryParse(parsedInfo[1], out rewardValue) ? (int)rewardValue : -1;
		} else {
			return -1;
		}
	}
	
	/// <summary>
	/// Events are matched by substring in order. "REWARDINFOAPPROVED" does not contain
	/// "REWARDAPPROVED", so the two branches never catch each other's events. DISPLAYED and
	/// VIDEOSTOPPED are accepted with no action.
	/// </summary>
	public virtual void onAppLovinEventReceived(string ev)
	{
		DevConsole.Log("Ads: onAppLovinEventReceived " + ev);
		
		if (ev.Contains("LOADED")) {
			appLovinInterstitialReady = true;

		} else if (ev.Contains("DISPLAYED") || ev.Contains("VIDEOSTOPPED")) {
		} else if (ev.Contains("REWARDINFOAPPROVED")) {
			int addRewardedValueParsed = ParseAppLovinRewardValue(ev);
			if (addRewardedValueParsed > 0) {
				GameIAPShop.OnReceivedAppLovinRewardInfoValue(addRewardedValueParsed);
			}	
		} else if (ev.Contains("REWARDAPPROVED")) {
			// Cleared after the call so a repeated approval event grants nothing more.
			if (rewardedCallback != null) {
				GameAnalytics.LogAnalyticsEvent("Ads", "RewardVideoApproved", "AppLovin", 1);
				rewardedCallback.Call(new object[] { rewardedParam });
				rewardedCallback = null;
			}
		}
	}
	
	#region CreateReignBanner
	/// <summary>
	/// Slot 2 exists only on Amazon builds with an Amazon key and returns null otherwise. On
	/// Android, slot 1 uses Amazon when a key is set and AdMob otherwise, and slot 2 uses AdMob. On
	/// WP8, slot 1 uses Microsoft and slot 2 AdMob.
	/// </summary>
	protected Reign.Ad CreateReignBanner(int slot)
	{
		if (Platform.amazonAppstore || Platform.amazonUnderground) {
			if (bannerConfigAmazon.applicationKey.Length > 0) {
				
			} else if (slot == 2) {
				return null;
			}
		} else if (slot == 2) {
			return null;
		}
		
		Reign.AdDesc adDesc = new Reign.AdDesc();
		adDesc.Testing = testingAds;
		// Banners start hidden; UpdateBannerVisibility decides when one becomes visible.
		adDesc.Visible = false;
		if (slot == 1) {
			adDesc.EventCallback = ReignBanner1EventCallback;
		} else {
			adDesc.EventCallback = ReignBanner2EventCallback;
		}
		adDesc.UseClassicGUI = false;
		adDesc.GUIOverrideEnabled = false;
		// Interstitials use 1001, one above this, on the same sort index scale.
		adDesc.UnityUI_SortIndex = 1000;
		adDesc.Editor_AdAPI = Reign.AdAPIs.FakeGUI;
		adDesc.Editor_AdGravity = Reign.AdGravity.Top;
		adDesc.Editor_FixedWidthOverride = 320;
		adDesc.Editor_FixedHeightOverride = 50;
		adDesc.Editor_MillennialMediaAdvertising_APID = string.Empty;
		adDesc.Editor_MillennialMediaAdvertising_AdGravity = Reign.AdGravity.Top;
		adDesc.WinRT_AdAPI = Reign.AdAPIs.MicrosoftAdvertising;
		adDesc.WinRT_MicrosoftAdvertising_ApplicationID = bannerConfigWinRTMicrosoft.applicationID;
		adDesc.WinRT_MicrosoftAdvertising_UnitID = bannerConfigWinRTMicrosoft.unitID;
		adDesc.WinRT_MicrosoftAdvertising_AdGravity = bannerConfigWinRTMicrosoft.position;
		adDesc.WinRT_MicrosoftAdvertising_AdSize = bannerConfigWinRTMicrosoft.size;
		if (slot == 1) {
			adDesc.WP8_AdAPI = Reign.AdAPIs.MicrosoftAdvertising;
		} else {
			adDesc.WP8_AdAPI = Reign.AdAPIs.AdMob;
		}
		adDesc.WP8_MicrosoftAdvertising_ApplicationID = bannerConfigWP8Microsoft.applicationID;
		adDesc.WP8_MicrosoftAdvertising_UnitID = bannerConfigWP8Microsoft.unitID;
		adDesc.WP8_MicrosoftAdvertising_AdGravity = bannerConfigWP8Microsoft.position;
		adDesc.WP8_MicrosoftAdvertising_AdSize = bannerConfigWP8Microsoft.size;
		adDesc.WP8_AdMob_UnitID = bannerConfigWP8AdMob.unitID;
		adDesc.WP8_AdMob_AdGravity = bannerConfigWP8AdMob.position;
		adDesc.WP8_AdMob_AdSize = bannerConfigWP8AdMob.size;
		if (Platform.amazonAppstore || Platform.amazonUnderground) {
			if (slot == 1 && bannerConfigAmazon.applicationKey.Length > 0) {
				adDesc.Android_AdAPI = Reign.AdAPIs.AmazonAds;
			} else {
				adDesc.Android_AdAPI = Reign.AdAPIs.AdMob;
			}
		} else {
			adDesc.Android_AdAPI = Reign.AdAPIs.AdMob;
		}
		adDesc.Android_AdMob_UnitID = bannerConfigAndroidAdMob.unitID;
		adDesc.Android_AdMob_AdGravity = bannerConfigAndroidAdMob.position;
		adDesc.Android_AdMob_AdSize = bannerConfigAndroidAdMob.size;
		adDesc.Android_AmazonAds_ApplicationKey = bannerConfigAmazon.applicationKey;
		adDesc.Android_AmazonAds_AdSize = bannerConfigAmazon.size;
		adDesc.Android_AmazonAds_AdGravity = bannerConfigAmazon.position;
		
		DevConsole.Log("Ads: Creating banner " + slot);
		if (slot == 1) {
			return Reign.AdManager.CreateAd(adDesc, ReignBanner1CreatedCallback);
		} else {
			return Reign.AdManager.CreateAd(adDesc, ReignBanner2CreatedCallback);
		}
	}
	
	/// <summary>
	/// The called flag is set even on failure, because Update waits for it before requesting slot
	/// 2.
	/// </summary>
	protected void ReignBanner1CreatedCallback(bool succeeded)
	{
		DevConsole.Log("Ads: ReignBanner1CreatedCallback: " + succeeded);
		reignBannerCreateCallbackCalled1 = true;
		if (succeeded && !reignBannerCreateError1) {
			reignBannerCreated1 = true;
		}
	}
	
	/// <summary>
	/// An Error at any time disables slot 1 for good, since the error flag stops a later successful
	/// create callback from re-marking it.
	/// </summary>
	protected void ReignBanner1EventCallback(Reign.AdEvents adEvent, string eventMessage)
	{
		DevConsole.Log("Ads: ReignBanner1EventCallback: " + adEvent + " " + eventMessage);
		if (adEvent == Reign.AdEvents.Error) {
			reignBannerCreated1 = false;
			reignBannerCreateError1 = true;
		}
	}
	
	protected void ReignBanner2CreatedCallback(bool succeeded)
	{
		DevConsole.Log("Ads: ReignBanner2CreatedCallback: " + succeeded);
		reignBannerCreateCallbackCalled2 = true;
		if (succeeded && !reignBannerCreateError2) {
			reignBannerCreated2 = true;
		}
	}
	
	/// <summary>
	/// Same rule as the slot 1 event callback, for slot 2.
	/// </summary>
	protected void ReignBanner2EventCallback(Reign.AdEvents adEvent, string eventMessage)
	{
		DevConsole.Log("Ads: ReignBanner2EventCallback: " + adEvent + " " + eventMessage);
		if (adEvent == Reign.AdEvents.Error) {
			reignBannerCreated2 = false;
			reignBannerCreateError2 = true;
		}
	}
	#endregion CreateReignBanner
	
	#region CreateReignInterstitial
	/// <summary>
	/// Same slot rule as CreateReignBanner: slot 2 only on Amazon builds with an Amazon
	/// interstitial key, and null otherwise.
	/// </summary>
	protected Reign.InterstitialAd CreateReignInterstitial(int slot)
	{
		if (Platform.amazonAppstore || Platform.amazonUnderground) {
			if (interstitialConfigAmazon.applicationKey.Length > 0) {
				
			} else if (slot == 2) {
				return null;
			}
		} else if (slot == 2) {
			return null;
		}
		
		Reign.InterstitialAdDesc adDesc = new Reign.InterstitialAdDesc();
		adDesc.Testing = testingAds;
		if (slot == 1) {
			adDesc.EventCallback = ReignInterstitial1EventCallback;
		} else {
			adDesc.EventCallback = ReignInterstitial2EventCallback;
		}
		adDesc.UseClassicGUI = false;
		adDesc.GUIOverrideEnabled = false;
		adDesc.UnityUI_SortIndex = 1001;
		adDesc.WinRT_AdAPI = Reign.InterstitialAdAPIs.WinRTStoreServices;
		adDesc.WP8_AdAPI = Reign.InterstitialAdAPIs.AdMob;
		adDesc.WP8_AdMob_UnitID = interstitialConfigWP8AdMob.unitID;
		if (Platform.amazonAppstore || Platform.amazonUnderground) {
			if (slot == 1 && interstitialConfigAmazon.applicationKey.Length > 0) {
				adDesc.Android_AdAPI = Reign.InterstitialAdAPIs.AmazonAds;
			} else {
				adDesc.Android_AdAPI = Reign.InterstitialAdAPIs.AdMob;
			}
		} else {
			adDesc.Android_AdAPI = Reign.InterstitialAdAPIs.AdMob;
		}
		adDesc.Android_AdMob_UnitID = interstitialConfigAndroidAdMob.unitID;
		adDesc.Android_Amazon_ApplicationKey = interstitialConfigAmazon.applicationKey;
		
		DevConsole.Log("Ads: Creating interstitial " + slot);
		if (slot == 1) {
			return Reign.InterstitialAdManager.CreateAd(adDesc, ReignInterstitial1CreatedCallback);
		} else {
			return Reign.InterstitialAdManager.CreateAd(adDesc, ReignInterstitial2CreatedCallback);
		}
	}
	
	/// <summary>
	/// Cache requests loading; the slot becomes showable only when the Ready event arrives later.
	/// </summary>
	protected void ReignInterstitial1CreatedCallback(bool succeeded)
	{
		DevConsole.Log("Ads: ReignInterstitial1CreatedCallback: " + succeeded);
		reignInterstitialCreateCallbackCalled1 = true;
		if (adReignInterstitial1 != null) {
			if (succeeded) {
				adReignInterstitial1.Cache();
			}
		}
	}
	
	/// <summary>
	/// An Error re-requests caching so the slot keeps retrying. Closed changes nothing, so the
	/// ready flag stays true after a show.
	/// </summary>
	protected void ReignInterstitial1EventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
	{
		DevConsole.Log("Ads: ReignInterstitial1EventCallback: " + adEvent + " " + eventMessage);
		switch (adEvent) {
			case Reign.InterstitialAdEvents.Ready: {
				reignInterstitialReady1 = true;
				break;
			}
			case Reign.InterstitialAdEvents.Error: {
				reignInterstitialReady1 = false;
				if (adReignInterstitial1 != null) {
					adReignInterstitial1.Cache();
				}
				break;
			}
			case Reign.InterstitialAdEvents.AutoCached: {
				break;
			}
			case Reign.InterstitialAdEvents.Closed: {
				break;
			}
			case Reign.InterstitialAdEvents.Skipped: {
				break;
			}
		}
	}
	
	/// <summary>
	/// Same as the slot 1 create callback, for slot 2.
	/// </summary>
	protected void ReignInterstitial2CreatedCallback(bool succeeded)
	{
		DevConsole.Log("Ads: ReignInterstitial2CreatedCallback: " + succeeded);
		reignInterstitialCreateCallbackCalled2 = true;
		if (adReignInterstitial2 != null) {
			if (succeeded) {
				adReignInterstitial2.Cache();
			}
		}
	}
	
	/// <summary>
	/// Same handling as the slot 1 event callback, for slot 2.
	/// </summary>
	protected void ReignInterstitial2EventCallback(Reign.InterstitialAdEvents adEvent, string eventMessage)
	{
		DevConsole.Log("Ads: ReignInterstitial2EventCallback: " + adEvent + " " + eventMessage);
		switch (adEvent) {
			case Reign.InterstitialAdEvents.Ready: {
				reignInterstitialReady2 = true;
				break;
			}
			case Reign.InterstitialAdEvents.Error: {
				reignInterstitialReady2 = false;
				if (adReignInterstitial2 != null) {
					adReignInterstitial2.Cache();
				}
				break;
			}
			case Reign.InterstitialAdEvents.AutoCached: {
				break;
			}
			case Reign.InterstitialAdEvents.Closed: {
				break;
			}
			case Reign.InterstitialAdEvents.Skipped: {
				break;
			}
		}
	}

	#endregion CreateReignInterstitial
}
