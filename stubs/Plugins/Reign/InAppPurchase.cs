// Stands in for the Reign plug-in's in-app purchases (the store): it answers at once and unpaid; only a test sets TestAnswerPaid.
using System;
using System.Collections.Generic;

namespace Reign
{
	public enum InAppPurchaseAPIs { MicrosoftStore, BlackBerryWorld, AppleStore, Amazon, GooglePlay }
	public enum InAppPurchaseTypes { Consumable, NonConsumable }

	public class InAppPurchaseID
	{
		public string ID;
		public decimal Price;
		public string CurrencySymbol;
		public InAppPurchaseTypes Type;

		public InAppPurchaseID(string id, decimal price, string currencySymbol, InAppPurchaseTypes type)
		{
			ID = id;
			Price = price;
			CurrencySymbol = currencySymbol;
			Type = type;
		}
	}

	public class InAppPurchaseInfo
	{
		public string ID;
		public string FormattedPrice;
	}

	public class InAppPurchaseDesc
	{
		public bool Testing;
		public InAppPurchaseID[] Editor_InAppIDs, WinRT_MicrosoftStore_InAppIDs, WP8_MicrosoftStore_InAppIDs, BB10_BlackBerryWorld_InAppIDs;
		public InAppPurchaseID[] iOS_AppleStore_InAppIDs, Android_GooglePlay_InAppIDs, Android_Amazon_InAppIDs, Android_Samsung_InAppIDs;
		public InAppPurchaseAPIs WinRT_InAppPurchaseAPI, WP8_InAppPurchaseAPI, BB10_InAppPurchaseAPI, iOS_InAppPurchaseAPI, Android_InAppPurchaseAPI;
		public string iOS_AppleStore_SharedSecretKey, Android_GooglePlay_Base64Key, Android_Samsung_ItemGroupID;
	}

	public class InAppPurchaseAPI
	{
		readonly InAppPurchaseID[] ids;

		public InAppPurchaseAPI(InAppPurchaseID[] ids)
		{
			this.ids = ids ?? new InAppPurchaseID[0];
		}

		public int GetAppIndexForAppID(string appID)
		{
			return Array.FindIndex(ids, x => x.ID == appID);
		}

		public void Buy(string appID, Action<string, string, bool> purchasedCallback)
		{
			bool paid = InAppPurchaseManager.TestAnswerPaid;
			purchasedCallback(appID, paid ? "test-receipt" : string.Empty, paid);
		}

		// Nothing was interrupted.
		public void AwardInterruptedPurchases(Action<string, bool> callback)
		{
		}

		// Nothing is owned: one answer, no purchase. A paid answer restores every non-consumable.
		public void Restore(Action<string, bool> restoreCallback)
		{
			List<string> owned = new List<string>();
			if (InAppPurchaseManager.TestAnswerPaid)
				foreach (InAppPurchaseID id in ids)
					if (id.Type == InAppPurchaseTypes.NonConsumable)
						owned.Add(id.ID);
			if (owned.Count == 0)
				restoreCallback(string.Empty, false);
			foreach (string id in owned)
				restoreCallback(id, true);
		}

		// No store prices: the game shows its own price labels.
		public void GetProductInfo(Action<InAppPurchaseInfo[], bool> productInfoCallback)
		{
			productInfoCallback(new InAppPurchaseInfo[0], true);
		}
	}

	public static class InAppPurchaseManager
	{
		public static InAppPurchaseAPI MainInAppAPI;

		// Test hook: only a test sets it; then Buy and Restore answer paid.
		public static bool TestAnswerPaid;

		public static void Init(InAppPurchaseDesc desc, Action<bool> createdCallback)
		{
			MainInAppAPI = new InAppPurchaseAPI(desc.Editor_InAppIDs);
			createdCallback(true);
		}
	}
}
