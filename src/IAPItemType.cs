// How a shop item is paid for.
public enum IAPItemType { InAppPurchase, GoldPrice, FreeDailyReward, FreeWatchRewardVideoAd }
