/*
 * Builds the shop's item lists from player state and applies each purchase's reward to the player.
 * FillShopItems pairs every item with a reward method wrapped by Callback. When a purchase
 * completes, OnPurchasedItem invokes the item's wrapped method and then saves the player. Each
 * reward method reads the item's customValInt1 as its amount, index or id. When Platform.noIAPshop
 * is set, prices become gold amounts and every InAppPurchase item is retyped as GoldPrice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GameIAPShop_Callbacks : MonoBehaviour
{
	/// <summary>
	/// Icon materials handed to the items built in FillShopItems; several items share the same
	/// icon, such as all ships using iconShip.
	/// </summary>
	public Material iconGold;
	public Material iconShip;
	public Material iconMap;
	public Material iconLetter;
	public Material iconSkillPoint;
	public Material iconRepair;
	public Material iconBuildings;
	public Material iconRemoveAds;
	public Material iconGift;

	/// <summary>
	/// prefix1 is tested first in StripPrefixFromSku because it begins with prefix2; testing
	/// prefix2 first would leave "sale_" on sale SKUs.
	/// </summary>
	[NonSerialized] public static string prefix1 = "sku_pirates_sale_";
	[NonSerialized] public static string prefix2 = "sku_pirates_";

	/// <summary>
	/// Adapts a typed delegate to the Boo.Lang.ICallable that IAPShopItem stores as its purchase
	/// callback.
	/// </summary>
	private class PurchaseCallable : Boo.Lang.ICallable
	{
		private readonly Action<IAPShopItem> action;

		public PurchaseCallable(Action<IAPShopItem> action)
		{
			this.action = action;
		}

		/// <summary>
		/// Casts args[0] to IAPShopItem, so callers must pass the item as the first argument, as
		/// OnPurchasedItem does; the return value is always null.
		/// </summary>
		public object Call(object[] args)
		{
			action((IAPShopItem)args[0]);
			return null;
		}
	}

	/// <summary>
	/// Wraps a reward method so it can be stored on an item; FillShopItems uses it for every
	/// callback it sets.
	/// </summary>
	protected Boo.Lang.ICallable Callback(Action<IAPShopItem> action)
	{
		return new PurchaseCallable(action);
	}

    /// <summary>
    /// Appends a fixed catalogue of SKUs with dollar price strings without looking at player state,
    /// so one-time items such as remove_ads stay listed after they are owned.
    /// </summary>
    public virtual void FillAllIAPShopItems(List<IAPShopItem> items)
    {
    	items.AddRange(new IAPShopItem[] {
    		new IAPShopItem("sku_pirates_gold_500", "0.99$"),
    		new IAPShopItem("sku_pirates_gold_1000", "1.49$"),
    		new IAPShopItem("sku_pirates_gold_2500", "1.99$"),

    		new IAPShopItem("sku_pirates_skill_point_2", "0.99$"),
    		new IAPShopItem("sku_pirates_skill_point_5", "1.99$"),
    		new IAPShopItem("sku_pirates_skill_point_9", "2.99$"),

    		new IAPShopItem("sku_pirates_ship_281", "0.99$"),
    		new IAPShopItem("sku_pirates_ship_481", "0.99$"),
    		new IAPShopItem("sku_pirates_ship_681", "1.49$"),
    		new IAPShopItem("sku_pirates_ship_781", "1.49$"),
    		new IAPShopItem("sku_pirates_ship_881", "1.99$"),
    		new IAPShopItem("sku_pirates_ship_981", "1.99$"),
    		new IAPShopItem("sku_pirates_ship_1181", "2.49$"),
    		new IAPShopItem("sku_pirates_ship_1281", "2.99$"),

    		new IAPShopItem("sku_pirates_repair_kit_3", "0.99$"),
    		new IAPShopItem("sku_pirates_repair_kit_6", "1.49$"),
    		new IAPShopItem("sku_pirates_repair_kit_9", "1.99$"),

    		new IAPShopItem("sku_pirates_big_pack_1", "3.99$"),
    		new IAPShopItem("sku_pirates_big_pack_2", "5.99$"),

    		new IAPShopItem(false, "sku_pirates_all_maps", "1.49$"),
    		new IAPShopItem(false, "sku_pirates_premium_towns", "0.99$"),
    		new IAPShopItem(false, "sku_pirates_premium_houses", "1.49$"),
    		new IAPShopItem(false, "sku_pirates_remove_ads", "1.49$"),
    	});
    }

    public virtual void FillShopItems(List<IAPShopItem> items)
    {
    	// The maxMap checks exclude each other, so at most one map is offered: with maxMap 3 only
    	// map_4 appears, at 1500 gold with customValInt1 4; at 10 or above no map is offered.
    	if (Player.maxMap == 0) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_1", "300", iconMap, Callback(PurchaseMap), 1));
    	if (Player.maxMap == 1) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_2", "500", iconMap, Callback(PurchaseMap), 2));
    	if (Player.maxMap == 2) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_3", "1000", iconMap, Callback(PurchaseMap), 3));
    	if (Player.maxMap == 3) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_4", "1500", iconMap, Callback(PurchaseMap), 4));
    	if (Player.maxMap == 4) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_5", "2000", iconMap, Callback(PurchaseMap), 5));
    	if (Player.maxMap == 5) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_6", "3500", iconMap, Callback(PurchaseMap), 6));
    	if (Player.maxMap == 6) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_7", "5000", iconMap, Callback(PurchaseMap), 7));
    	if (Player.maxMap == 7) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_8", "7000", iconMap, Callback(PurchaseMap), 8));
    	if (Player.maxMap == 8) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_9", "9000", iconMap, Callback(PurchaseMap), 9));
    	if (Player.maxMap == 9) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_map_10", "12000", iconMap, Callback(PurchaseMap), 10));
    	// A parole is offered for each nation whose reputation is below sailor; PurchaseParole
    	// casts customValInt1 straight to eParty, so the values 1 to 5 here are what
    	// ClearReputation receives.
    	if (Player.GetReputation(eParty.british) < Reputation.sailor) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_parole_1", "2000", iconLetter, Callback(PurchaseParole), 1));
    	if (Player.GetReputation(eParty.spain) < Reputation.sailor) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_parole_2", "2000", iconLetter, Callback(PurchaseParole), 2));
    	if (Player.GetReputation(eParty.french) < Reputation.sailor) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_parole_3", "2000", iconLetter, Callback(PurchaseParole), 3));
    	if (Player.GetReputation(eParty.denmark) < Reputation.sailor) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_parole_4", "2000", iconLetter, Callback(PurchaseParole), 4));
    	if (Player.GetReputation(eParty.netherland) < Reputation.sailor) items.Add(new IAPShopItem(
    		IAPItemType.GoldPrice, false, "sku_pirates_parole_5", "2000", iconLetter, Callback(PurchaseParole), 5));

    	// Each price string switches on Platform.noIAPshop, giving a dollar string when the store
    	// is available and a gold amount otherwise, e.g. "1000" for premium towns.
    	if (!Player.special.HasPremiumTowns())  items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, false, "sku_pirates_premium_towns", Platform.noIAPshop == false ? "0.99$" : "1000", iconMap, Callback(PurchaseNonConsumable), 1));

    	// Gold packs are only added when the store is available; the other paid items stay in the
    	// list and fall back to a gold price instead.
    	if (Platform.noIAPshop == false)
    	{
    		items.Add(new IAPShopItem(
    			IAPItemType.InAppPurchase, true, "sku_pirates_gold_500", "0.99$", iconGold, Callback(PurchaseGold), 500));
    		items.Add(new IAPShopItem(
    			IAPItemType.InAppPurchase, true, "sku_pirates_gold_1000", "1.49$", iconGold, Callback(PurchaseGold), 1000));
    		items.Add(new IAPShopItem(
    			IAPItemType.InAppPurchase, true, "sku_pirates_gold_2500", "1.99$", iconGold, Callback(PurchaseGold), 2500));
    	}
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_skill_point_2", Platform.noIAPshop == false ? "0.99$" : "1500", iconSkillPoint, Callback(PurchaseSkillPoint), 2));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_skill_point_5", Platform.noIAPshop == false ? "1.99$" : "3000", iconSkillPoint, Callback(PurchaseSkillPoint), 5));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_skill_point_9", Platform.noIAPshop == false ? "2.99$" : "5000", iconSkillPoint, Callback(PurchaseSkillPoint), 9));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_repair_kit_3", Platform.noIAPshop == false ? "0.99$" : "1000", iconRepair, Callback(PurchaseRepairKit), 3));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_repair_kit_6", Platform.noIAPshop == false ? "1.49$" : "1500", iconRepair, Callback(PurchaseRepairKit), 6));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_repair_kit_9", Platform.noIAPshop == false ? "1.99$" : "2000", iconRepair, Callback(PurchaseRepairKit), 9));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_big_pack_1", Platform.noIAPshop == false ? "3.99$" : "4000", iconGift, Callback(PurchaseGiftPack), 1));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_big_pack_2", Platform.noIAPshop == false ? "5.99$" : "6000", iconGift, Callback(PurchaseGiftPack), 2));

    	// Remove-ads is offered only while ads have not been removed and ads are active.
    	if (Player.special.HasRemovedAds() == false &&
    		GameAdsController.AdsAreActive())
    	{
    		items.Add(new IAPShopItem(
    			IAPItemType.InAppPurchase, false, "sku_pirates_remove_ads", Platform.noIAPshop == false ? "1.49$" : "1500", iconRemoveAds, Callback(PurchaseNonConsumable), 1));
    	}

    	// The ship id in customValInt1 is looked up by PurchaseShip when the purchase completes.
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_281", Platform.noIAPshop == false ? "0.99$" : "1000", iconShip, Callback(PurchaseShip), 281));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_481", Platform.noIAPshop == false ? "0.99$" : "1000", iconShip, Callback(PurchaseShip), 481));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_681", Platform.noIAPshop == false ? "1.49$" : "1500", iconShip, Callback(PurchaseShip), 681));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_781", Platform.noIAPshop == false ? "1.49$" : "1500", iconShip, Callback(PurchaseShip), 781));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_881", Platform.noIAPshop == false ? "1.99$" : "2000", iconShip, Callback(PurchaseShip), 881));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_981", Platform.noIAPshop == false ? "1.99$" : "2000", iconShip, Callback(PurchaseShip), 981));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_1181", Platform.noIAPshop == false ? "2.49$" : "2500", iconShip, Callback(PurchaseShip), 1181));
    	items.Add(new IAPShopItem(
    		IAPItemType.InAppPurchase, true, "sku_pirates_ship_1281", Platform.noIAPshop == false ? "2.99$" : "3000", iconShip, Callback(PurchaseShip), 1281));

    	// Every InAppPurchase entry in the list, including any the caller added before this call,
    	// is retyped to GoldPrice to match the gold amounts chosen as prices above.
    	if (Platform.noIAPshop)
    	{
    		for (int i = 0; i < items.Count; i++)
    		{
    			if (items[i].type == IAPItemType.InAppPurchase) items[i].type = IAPItemType.GoldPrice;
    		}
    	}
    }

    /// <summary>
    /// customValInt1 selects the pack: 1 gives 8 repair kits, 3 skill points, 1000 gold and premium
    /// towns; 2 gives 15 kits, 6 points, 3000 gold and premium towns; any other value gives
    /// nothing.
    /// </summary>
    public virtual void PurchaseGiftPack(IAPShopItem item)
    {
    	if (item.customValInt1 == 1)
    	{
    		Player.special.AddRepairKit(4 + 4);
    		Player.AddSkillPoints(3);
    		Player.gold += 1000;
       		Player.special.SetPremiumTowns();
    	}
    	if (item.customValInt1 == 2)
    	{
    		Player.special.AddRepairKit(6 + 9);
    		Player.AddSkillPoints(6);
    		Player.gold += 3000;
       		Player.special.SetPremiumTowns();
    	}
    }

    /// <summary>
    /// customValInt1 is the gold amount itself, e.g. 500 for sku_pirates_gold_500.
    /// </summary>
    public virtual void PurchaseGold(IAPShopItem item)
    {
    	int val = (int)item.customValInt1;
    	Player.gold += val;
    }

    public virtual void PurchaseShip(IAPShopItem item)
    {
    	int shipID = (int)item.customValInt1;
    	// The ship is rejected when ShipData.Get returns null or a record whose id differs from
    	// the one requested; then no ship is created, although OnPurchasedItem still saves.
    	if (ShipData.Get(shipID) == null ||
    		ShipData.Get(shipID).id != shipID) 
    	{
    		DevConsole.Log("IAP: Not found ship " + shipID + " bought as " + item.sku);
    		Debug.LogError("IAP: Not found ship " + shipID + " bought as " + item.sku);
    	}
    	else Player.CreateBoughtShip(shipID);
    }

    public virtual void PurchaseRepairKit(IAPShopItem item)
    {
    	Player.special.AddRepairKit((int)item.customValInt1);
    }

    /// <summary>
    /// maxMap only ever rises: with maxMap 5, buying map 3 leaves it at 5.
    /// </summary>
    public virtual void PurchaseMap(IAPShopItem item)
    {
    	int map = (int)item.customValInt1;
    	if (Player.maxMap < map) Player.maxMap = map;
    }

    public virtual void PurchaseParole(IAPShopItem item)
    {
    	int nation = (int)item.customValInt1;
    	Player.ClearReputation((eParty)nation);
    }

    public virtual void PurchaseSkillPoint(IAPShopItem item)
    {
    	Player.AddSkillPoints((int)item.customValInt1);
    }

    /// <summary>
    /// Removes at most one prefix: "sku_pirates_sale_gold_500" and "sku_pirates_gold_500" both give
    /// "gold_500", and other strings are returned unchanged.
    /// </summary>
    public virtual string StripPrefixFromSku(string _sku)
    {
    	string s = _sku;
    	if (s.StartsWith(prefix1)) s = s.Substring(prefix1.Length);
    	else if (s.StartsWith(prefix2)) s = s.Substring(prefix2.Length);
    	return s;
    }

    /// <summary>
    /// Runs the item's callback with the item as its only argument, then saves the player; items
    /// without a callback are only saved.
    /// </summary>
    public virtual void OnPurchasedItem(IAPShopItem item)
    {
    	DevConsole.Log("IAP: callback OnPurchasedItem " + item.sku);
    	string s = StripPrefixFromSku(item.sku);

     	// The callback has to run before the save so that the reward it applies is included in the
     	// saved state.
     	if (item.purchaseItemCallback != null) item.purchaseItemCallback.Call(new object[] {item});

    	Player.SaveAfterBoughtPaidSku();
    }

    /// <summary>
    /// Grants gold that is not tied to a shop item and saves straight away.
    /// </summary>
    public virtual void OnAddGoldReward(int val)
    {
    	DevConsole.Log("IAP: callback OnAddGoldReward " + val);
    	Player.gold += val;
    	Player.SaveAfterBoughtPaidSku();
    }

    /// <summary>
    /// Matches the exact SKU. all_maps raises maxMap to at least 10 and never lowers it. Any other
    /// SKU changes nothing.
    /// </summary>
    public virtual void PurchaseNonConsumable(IAPShopItem item)
    {
    	if (item.sku == "sku_pirates_all_maps") Player.maxMap = Mathf.Max(Player.maxMap, 10);
    	else if (item.sku == "sku_pirates_premium_towns") Player.special.SetPremiumTowns();
    	else if (item.sku == "sku_pirates_premium_houses") Player.special.SetPremiumHouses();
    	else if (item.sku == "sku_pirates_remove_ads") Player.special.SetRemovedAds();
    }
}
