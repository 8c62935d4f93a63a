/*
 * Runs the shop screen. It sets up the in-app purchase backend once per process, and Update then
 * waits through three steps: backend creation, the product price lookup and the restore of earlier
 * purchases. After that it builds one scrolling row per shop item from a template and keeps each
 * row's buttons, prices and texts current. Rows hand their sku back to OnClickBuy and
 * OnShowDescription. A click either starts a store purchase, grants a daily or video-ad gold
 * reward, or spends gold, and every purchase ends in OnPurchasedItem, which passes the item to
 * gameCallbacks. Static flags hold the backend state for all instances, while the sale schedule
 * and the ad cooldown live in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Reign;

[System.Serializable]
public class GameIAPShop: MonoBehaviour
{	
	/// <summary>
	/// Passed to the purchase backend as its Testing flag in InitReign.
	/// </summary>
	public bool testingShop = false;
	/// <summary>
	/// When set, the first IsSaleNow call reports a sale without checking any dates, and that
	/// answer is then cached.
	/// </summary>
	public bool testingSale = false;
	/// <summary>
	/// Template row: each clone's parts are found by the child names of this prefab, and the
	/// distance from group to nextPos sets the spacing between rows.
	/// </summary>
	public IAPItemObject itemPrefab;
	public GameObject screenBackground;
	public IAPItemDescription description;
	public IAPItemDescriptionShip descriptionShip;
	public TextMesh itemInfoText;
	public GameObject anchorItems;
	public GameObject anchorCenter;
	public GameObject shopScreen;
	public GameObject backScreen;
	public GameObject closeScreen;
	/// <summary>
	/// Forwarded to the backend as the Google Play base64 key.
	/// </summary>
	public string googlePlayKey;
	public GameIAPShop_Callbacks gameCallbacks;
	/// <summary>
	/// Seconds a close request is held while a store purchase is pending; zero or less closes at
	/// once.
	/// </summary>
	public float closePurchasingTimeout = 15.0f;
	
	[Tooltip("Co tyle dni wyprzedaż gdy gracz jeszcze nic nie kupił")]
	public int saleNotPurchasedDaysDelay = 3;
	[Tooltip("Co tyle dni wyprzedaż gdy gracz coś kupił")]
	public int salePurchasedDaysDelay = 7;
	/// <summary>
	/// Tints the price text of sale items and of available free rewards.
	/// </summary>
	public Color salePriceColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);

	/// <summary>
	/// Static, so the backend is set up once per process and every shop instance sees the same
	/// result; reignCreatedValid is false when creation failed.
	/// </summary>
	[System.NonSerialized] static bool reignInitialized;
	[System.NonSerialized] static bool reignCreated;
	[System.NonSerialized] static bool reignCreatedValid;
	[System.NonSerialized] static bool reignRestored;

	/// <summary>
	/// After a video-ad row has been listed once, later fills keep listing it while no ad is
	/// loaded, so it shows as disabled instead of vanishing.
	/// </summary>
	[System.NonSerialized] static bool wasAdvertisementRewardVisible;
	/// <summary>
	/// IsSaleNow computes its answer once and caches it in isSaleNow for the rest of the process.
	/// </summary>
	[System.NonSerialized] static bool checkSaleInitialized;
	[System.NonSerialized] static bool isSaleNow;
	
	/// <summary>
	/// allIAPShopItems is every store product, used only to set up the backend; shopItems is the
	/// current list from gameCallbacks; itemsObjects are the spawned rows in screen order.
	/// </summary>
	protected List<IAPShopItem> allIAPShopItems = new List<IAPShopItem>();
	protected List<IAPShopItem> shopItems = new List<IAPShopItem>();
	protected List<IAPItemObject> itemsObjects = new List<IAPItemObject>();
	/// <summary>
	/// Store IDs reported as restored, drained by StepRestorePurchasedItems after setup finishes.
	/// </summary>
	protected List<string> restorePurchasedItems = new List<string>();
	/// <summary>
	/// Stays null until the price reply arrives; Update treats null as not yet received.
	/// </summary>
	protected Reign.InAppPurchaseInfo[] reignPriceInfos;

	/// <summary>
	/// The wait flags are this instance's progress through create, price lookup and restore, and
	/// they are cleared strictly in that order in Update.
	/// </summary>
	protected bool firstEnable = true;
	protected bool waitForReignCreate;
	protected bool waitForReignPriceInfos;
	protected bool waitForReignRestore;
	/// <summary>
	/// True from a store Buy call until ReignBuyAppCallback. While it is true, restore steps are
	/// held back and closing is delayed.
	/// </summary>
	protected bool requestingPurchase;
	/// <summary>
	/// Countdown for a held close; timeoutBack records whether the held close should open the back
	/// screen or the close screen.
	/// </summary>
	protected float closeTimeout;
	protected bool timeoutBack;
	/// <summary>
	/// Vector3.zero here means InitAnchorItems has not run yet.
	/// </summary>
	protected Vector3 posAnchorStart = Vector3.zero;
	protected Vector3 posAnchorLocalStart = Vector3.zero;
	protected bool resetScrollPos;
	/// <summary>
	/// Negative means the background's original scale and position have not been captured yet.
	/// </summary>
	protected float screenBackgroundInitScale = -1.0f;
	protected float screenBackgroundInitPos = -1.0f;
	/// <summary>
	/// Time.time at which the info text hides itself; -1 keeps it up until other code hides it.
	/// </summary>
	protected float hideInfoTextTime = -1;

	/// <summary>
	/// A positive value from the ad network replaces the configured reward; -1 or 0 falls back to
	/// the config.
	/// </summary>
	[System.NonSerialized] static int rewardVideoGoldValue = -1;
    
	/// <summary>
	/// Cooldown between rewarded video views, read from GameConfig and used by
	/// IsWatchAdvertisementRewardPossible.
	/// </summary>
	public static int GetWatchRewardVideoAdDelayInMinutes()
	{
		return GameConfig.GetConfigValueAsInt("WatchRewardVideoAdDelayInMinutes");
	}

	public static int GetWatchRewardVideoAdGold()
	{
		// For example, after OnReceivedAppLovinRewardInfoValue(50) this returns 50; before that
		// call, or after a value of 0, it returns the configured amount.
		if(rewardVideoGoldValue <= 0)
			return GameConfig.GetConfigValueAsInt("WatchRewardVideoAdGold");
		else
			return rewardVideoGoldValue;
	}
	
	public static void OnReceivedAppLovinRewardInfoValue(int val)
	{
		DevConsole.Log("IAPShop: OnReceivedAppLovinRewardInfoValue=" + val);
		rewardVideoGoldValue = val;
	}

	public void Start()
	{
		// The template row and both description panels are hidden so that only clones are visible.
		itemPrefab.group.SetActive(false);
		itemPrefab.nextPos.SetActive(false);
		if(description.group)
			description.group.SetActive(false);
		if(descriptionShip.group)
			descriptionShip.group.SetActive(false);

		DailyReward.InitializeDailyReward();
		// Runs only once per process because of the static reignInitialized guard.
		InitReign();
	}
	
	public void OnEnable()
	{
		GameAnalytics.LogAnalyticsEvent ("IAP", "Screen", "Show", 1);		
		anchorItems.SetActive(true);
		if(description.group)
			description.group.SetActive(false);
		if(descriptionShip.group)
			descriptionShip.group.SetActive(false);
		// Every opening starts with the list scrolled back to its start.
		resetScrollPos = true;
		if(firstEnable)
		{
			firstEnable = false;
			waitForReignCreate = true;
			waitForReignPriceInfos = false;
			waitForReignRestore = false;
			
			// On the first opening the backend is not ready yet. The fill below skips
			// gameCallbacks while waitForReignCreate is set, so this first pass shows no rows.
			itemInfoText.text = Trl.Get("tIAPWaitForInitialization");
			itemInfoText.gameObject.SetActive(true);
			hideInfoTextTime = -1;
			
			FillShopItems();		
		}
		else
		{
			// Later openings keep showing the wait text while a setup step is pending; otherwise
			// they rebuild the rows at once.
			if(waitForReignCreate || waitForReignPriceInfos || waitForReignRestore)
			{
				itemInfoText.text = Trl.Get("tIAPWaitForInitialization");
				itemInfoText.gameObject.SetActive(true);
				hideInfoTextTime = -1;
			}
			else
				FillShopItems();
			// Calling Update here applies any setup step that finished while the screen was
			// hidden, before the first frame is drawn.
			Update();
		}
	}
	
	public void OnDisable()
	{
		// Rows are destroyed on disable and rebuilt on the next enable, so row state never
		// outlives one opening.
		for(int iStr = 0; iStr < itemsObjects.Count; iStr ++)
			Destroy(itemsObjects[iStr].group);
		itemsObjects.Clear();

	}
	
	public void Update()
	{
		// Step one: once creation is reported, a valid backend moves on to the price lookup. A
		// failed one shows the failure for 4 seconds and fills without store purchases.
		if(waitForReignCreate && reignCreated)
		{
			waitForReignCreate = false;
			
			if(reignCreatedValid)
			{
				waitForReignPriceInfos = true;
				// The price lookup is requested only if no earlier instance already received the
				// prices.
				if(reignPriceInfos == null)
					ReignGetProductsInfo();
			}
			else
			{
				itemInfoText.text = Trl.Get("tIAPInitializationFailed");
				hideInfoTextTime = Time.time + 4.0f;
				FillShopItems();
			}
		}
		
		// A failed lookup still stores an empty array, so this step always advances once any reply
		// arrives.
		if(waitForReignPriceInfos && reignPriceInfos != null)
		{
			waitForReignPriceInfos = false;
			waitForReignRestore = true;
			if(!reignRestored)
				ReignRestore();
		}
		
		// The first restore callback ends setup: the wait text goes and the rows are rebuilt with
		// store prices.
		if(waitForReignRestore && reignRestored)
		{
			waitForReignRestore = false;

			itemInfoText.gameObject.SetActive(false);
			hideInfoTextTime = -1;
			FillShopItems();
		}
		
		// Restored purchases are handled only after setup and only when no purchase is pending,
		// because each store re-buy must finish before the next starts.
		if( !waitForReignCreate &&  !waitForReignPriceInfos &&  !waitForReignRestore && restorePurchasedItems.Count > 0 && !requestingPurchase)
			StepRestorePurchasedItems();
		
		if(hideInfoTextTime > 0 && hideInfoTextTime < Time.time)
		{
			itemInfoText.gameObject.SetActive(false);
			hideInfoTextTime = -1;
		}
		
		// Held close: once the purchase ends, requestingPurchase is false, so closeTimeout drops
		// to 0 and then below 0, and the shop closes on that same frame. Otherwise it closes after
		// closePurchasingTimeout seconds.
		if(closeTimeout > 0)
		{
			if(!requestingPurchase)
				closeTimeout = 0;
			
			closeTimeout -= Time.deltaTime;
			if(closeTimeout <= 0)
			{
				closeTimeout = 0;
				CloseShop(true, timeoutBack);
			}
		}
	}
	
	public void InitAnchorItems()
	{
		// Moves the anchor half a row step in the direction rows are laid out. With the prefab at
		// y=0 and nextPos at y=-2, nextStep.y is 2 and the anchor moves down by 1.
		Vector3 nextStep = new Vector3();
		nextStep = itemPrefab.group.transform.position - itemPrefab.nextPos.transform.position;
		nextStep.z = 0;
		posAnchorStart = anchorItems.transform.position;
		anchorItems.transform.position = anchorItems.transform.position - nextStep / 2;

		posAnchorLocalStart = anchorItems.transform.localPosition;
	}
	
	public void FillShopItems()
	{
		int iStr;
		Vector3 nextPos = new Vector3();	
		Vector3 itemSpace = new Vector3();
		GameObject child = null;
		
		// Runs only on the first fill, using the zero sentinel.
		if(posAnchorStart == Vector3.zero)
			InitAnchorItems();
		
		// While creation is pending, the previous shopItems are kept, which is empty on the very
		// first fill.
		if(!waitForReignCreate)
		{
			shopItems.Clear();
			gameCallbacks.FillShopItems(shopItems);
		}
		
		for(iStr = 0; iStr < itemsObjects.Count; iStr ++)
			Destroy(itemsObjects[iStr].group);
		itemsObjects.Clear();
		
		// Scale is reset before the rows are placed at world positions and parented, and
		// UpdateScale is sent to the anchor once all rows exist.
		anchorItems.transform.localScale = new Vector3(1, 1, 1);
		nextPos = itemPrefab.group.transform.position;
		itemSpace = itemPrefab.group.transform.position - itemPrefab.nextPos.transform.position;
		itemSpace.z = 0;
		for(iStr = 0; iStr < shopItems.Count; iStr ++)
		{
			// Daily reward rows are always listed; this empty branch lets them reach row creation
			// unconditionally.
			if(shopItems[iStr].type == IAPItemType.FreeDailyReward)
			{
			}
			else if(shopItems[iStr].type == IAPItemType.FreeWatchRewardVideoAd)
			{
				if(!GameAdsController.IsAvailableRewardVideoAd() && !wasAdvertisementRewardVisible)
				{
					continue;
				}
				wasAdvertisementRewardVisible = true;
			}
			else if(shopItems[iStr].type == IAPItemType.InAppPurchase && reignCreatedValid == false)
			{
				// Store purchase rows are left out when the backend failed to start.
				continue;
			}
				
			IAPItemObject item = new IAPItemObject();
			itemsObjects.Add(item);

			item.shopItem = shopItems[iStr];
			// During a sale, a row that has a salesku uses it, so clicks, lookups and the store
			// price all refer to the sale product.
			if(IsSaleNow() && shopItems[iStr].salesku.Length > 0)
				item.sku = shopItems[iStr].salesku;
			else
				item.sku = shopItems[iStr].sku;
			
			item.group = (GameObject) Instantiate(itemPrefab.group, nextPos, itemPrefab.group.transform.rotation);
			// Each clone is one step further along. With itemSpace.y = 2, rows land at y = 0, -2,
			// -4 and so on.
			nextPos -= itemSpace;
			item.group.SetActive(true);
			item.group.transform.parent = anchorItems.transform;
		
			// Each part is found by the template's child name; a clone missing that name makes
			// .gameObject throw.
			item.button = item.group.transform.Find(itemPrefab.button.gameObject.name).gameObject;
			item.buttondisabled = item.group.transform.Find(itemPrefab.buttondisabled.gameObject.name).gameObject;
			item.itemIcon = item.group.transform.Find(itemPrefab.itemIcon.gameObject.name).gameObject;
		
			child = item.group.transform.Find(itemPrefab.name.gameObject.name).gameObject;
			item.name = (TextMesh) child.GetComponent(typeof(TextMesh));
			
			child = item.button.transform.Find(itemPrefab.price.gameObject.name).gameObject;
			item.price = (TextMesh) child.GetComponent(typeof(TextMesh));
			
			child = item.button.transform.Find(itemPrefab.priceGold.gameObject.name).gameObject;
			item.priceGold = (TextMesh) child.GetComponent(typeof(TextMesh));
			item.iconGold = item.button.transform.Find(itemPrefab.iconGold.gameObject.name).gameObject;
			
			child = item.buttondisabled.transform.Find(itemPrefab.priceDisabled.gameObject.name).gameObject;
			item.priceDisabled = (TextMesh) child.GetComponent(typeof(TextMesh));
			
			child = item.buttondisabled.transform.Find(itemPrefab.priceGoldDisabled.gameObject.name).gameObject;
			item.priceGoldDisabled = (TextMesh) child.GetComponent(typeof(TextMesh));
			item.iconGoldDisabled = item.buttondisabled.transform.Find(itemPrefab.iconGoldDisabled.gameObject.name).gameObject;
						
			item.newtext = item.group.transform.Find(itemPrefab.newtext.gameObject.name).gameObject;
			item.saletext = item.group.transform.Find(itemPrefab.saletext.gameObject.name).gameObject;
			
			item.descriptionButton = item.group.transform.Find(itemPrefab.descriptionButton.gameObject.name).gameObject;
			
			UpdateItem(item);
		}
		nextPos += itemSpace;
		
		anchorItems.SendMessage("UpdateScale");
		
		// The anchor must carry an MUI_Scroll component; the sizing below depends on it.
		MUI_Scroll scroll = (MUI_Scroll) anchorItems.GetComponent(typeof(MUI_Scroll));
		
		scroll.ResetOrgPos(posAnchorLocalStart);
		
		if(itemsObjects.Count > 1)
		{
			Vector2 size = scroll.size;
		
			// The spacing is measured again from the placed rows, so the scale applied by
			// UpdateScale is taken into account.
			itemSpace.y = itemsObjects[0].group.transform.position.y - itemsObjects[1].group.transform.position.y;
			float posLastItem = itemsObjects[0].group.transform.position.y - itemsObjects[itemsObjects.Count - 1].group.transform.position.y + itemSpace.y;
	
			float dif = (posAnchorStart.y - anchorCenter.transform.position.y) * 2;
			
			// Example: 5 rows 2 apart give posLastItem = 8 + 2 = 10. With dif = 4, size.y = max(10
			// - 4 + 4, 0) = 10; at anchor scale 1, adding 10 gives 20, and 40 is passed after
			// doubling.
			size.y = Mathf.Max(posLastItem - dif + itemSpace.y * 2, 0);
			
			size.y /= anchorItems.transform.localScale.y;
			size.y += 10;
			
			scroll.SetSize(size * 2);
		}
		
		scroll.SetSizeMinY(0);
		
		// Only an opening resets the scroll position; refills after a purchase use Clamp to keep
		// the current offset within the new size.
		if(resetScrollPos)
		{
			resetScrollPos = false;			
			scroll.ResetScroll();
		}
		else
			scroll.Clamp();
		
		// The background is stretched only with three or more rows, measured from the second row's
		// icon down to the last row's.
		if(screenBackground && itemsObjects.Count > 2)
		{
			if(screenBackgroundInitScale < 0)
			{
				screenBackgroundInitScale = screenBackground.transform.localScale.y;
				screenBackgroundInitPos = screenBackground.transform.localPosition.y;
			}
			
			Bounds bndFirst = itemsObjects[1].itemIcon.GetComponent<Renderer>().bounds;
			Bounds bndLast = itemsObjects[itemsObjects.Count - 1].itemIcon.GetComponent<Renderer>().bounds;
			
			// Example: initial scale 1 and position 0, with icons 3 apart at anchor scale 1, give
			// scale 4 and, below, position -1.5, shifting it by half of the added scale.
			float scaleY = screenBackgroundInitScale + Mathf.Max(bndFirst.min.y - bndLast.min.y, 0) / anchorItems.transform.localScale.y;
			
			Vector3 scale = screenBackground.transform.localScale;
			scale.y = scaleY;
			screenBackground.transform.localScale = scale;

			float posY = screenBackgroundInitPos - (screenBackground.transform.localScale.y - screenBackgroundInitScale)/2.0f;

			Vector3 pos = screenBackground.transform.localPosition;
			pos.y = posY;
			screenBackground.transform.localPosition = pos;
			
			screenBackground.SendMessage("Calculate", SendMessageOptions.DontRequireReceiver);
		}
		
		// Baselines are captured once, while the description still holds its default text;
		// OnShowDescription grows each panel relative to them.
		if(description.group && description.initLineSize < 0)
		{
			description.initLineSize = description.descr.GetComponent<Renderer>().bounds.size.y;
			description.initBkgScale = description.bkg.transform.localScale.y;
			description.initBkgPos = description.bkg.transform.localPosition.y;
		}
	
		if(description.group)
			description.group.SetActive(false);		
			
		if(descriptionShip.group && descriptionShip.initLineSize < 0)
		{
			descriptionShip.initLineSize = descriptionShip.descr.GetComponent<Renderer>().bounds.size.y;
			descriptionShip.initBkgScale = descriptionShip.bkg.transform.localScale.y;
			descriptionShip.initBkgPos = descriptionShip.bkg.transform.localPosition.y;
		}
	
		if(descriptionShip.group)
			descriptionShip.group.SetActive(false);		
	}
	
	public void UpdateItem(IAPItemObject item)
	{
		// Chooses between the enabled and the disabled button by item type and availability. Both
		// price texts are always set, so whichever button is shown is correct.
		int iVal;
		string reignPriceInfo;
		
		if(item.shopItem.type == IAPItemType.FreeDailyReward)
		{
			// The daily reward uses the bonus text keys, filled with the reward value and the
			// bonus day count, when DailyReward reports a bonus; otherwise it uses the plain keys,
			// or the unavailable keys with the one-day gold amount.
			if(DailyReward.HaveDailyReward())
			{
				item.button.SetActive(true);
				item.buttondisabled.SetActive(false);
								
				if(DailyReward.HaveDailyRewardBonus())
				{
					item.name.text = Trl.GetFormat("tName_" + item.sku + "_bonus", DailyReward.GetDailyRewardValue().ToString(), DailyReward.dailyRewardBonusDays.ToString());					
					item.descriptionText = Trl.GetFormat("tDescription_" + item.sku + "_bonus", DailyReward.GetDailyRewardValue().ToString(), DailyReward.dailyRewardBonusDays.ToString());					
				}
				else
				{
					item.name.text = Trl.GetFormat("tName_" + item.sku, DailyReward.GetDailyRewardValue().ToString());					
					item.descriptionText = Trl.GetFormat("tDescription_" + item.sku, DailyReward.GetDailyRewardValue().ToString());					
				}
				item.price.renderer.material.color = salePriceColor;
			}
			else
			{
				item.button.SetActive(false);
				item.buttondisabled.SetActive(true);
				
				item.name.text = Trl.GetFormat("tName_" + item.sku + "_unavailable", DailyReward.dailyReward1dayGold.ToString());				
				item.descriptionText = Trl.GetFormat("tDescription_" + item.sku+ "_unavailable", DailyReward.dailyReward1dayGold.ToString());
			}
			
			item.saletext.SetActive(false);
			
			item.price.text = item.priceDisabled.text = Trl.Get("tIAPPriceSpecialFree");
			item.price.gameObject.SetActive(true);
			item.priceDisabled.gameObject.SetActive(true);
			
			item.priceGold.gameObject.SetActive(false);
			item.priceGoldDisabled.gameObject.SetActive(false);
			item.iconGold.SetActive(false);
			item.iconGoldDisabled.SetActive(false);
		}
		else if(item.shopItem.type == IAPItemType.FreeWatchRewardVideoAd)
		{
			// The video reward is available only when an ad is loaded and the cooldown in
			// IsWatchAdvertisementRewardPossible has passed.
			if(GameAdsController.IsAvailableRewardVideoAd() && IsWatchAdvertisementRewardPossible())
			{
				item.button.SetActive(true);
				item.buttondisabled.SetActive(false);
				
				item.name.text = Trl.GetFormat("tName_" + item.sku + "_video", GetWatchRewardVideoAdGold().ToString());				
				item.descriptionText = Trl.GetFormat("tDescription_" + item.sku + "_video", GetWatchRewardVideoAdGold().ToString());
				item.price.renderer.material.color = salePriceColor;
			}
			else
			{
				item.button.SetActive(false);
				item.buttondisabled.SetActive(true);
				
				item.name.text = Trl.GetFormat("tName_" + item.sku + "_unavailable", GetWatchRewardVideoAdGold().ToString());				
				item.descriptionText = Trl.GetFormat("tDescription_" + item.sku + "_unavailable", GetWatchRewardVideoAdGold().ToString());
			}
			
			item.saletext.SetActive(false);
			
			item.price.text = item.priceDisabled.text = Trl.Get("tIAPPriceSpecialFree");
			item.price.gameObject.SetActive(true);
			item.priceDisabled.gameObject.SetActive(true);
			
			item.priceGold.gameObject.SetActive(false);
			item.priceGoldDisabled.gameObject.SetActive(false);
			item.iconGoldDisabled.SetActive(false);
		}
		else if(item.shopItem.type == IAPItemType.GoldPrice)
		{
			// The price must be an integer string, or int.Parse throws. For example, a price of
			// 100 with 80 gold shows the disabled button.
			iVal = int.Parse(item.shopItem.price);
			if(iVal <= Player.gold)
			{
				item.button.SetActive(true);
				item.buttondisabled.SetActive(false);
			}
			else
			{
				item.button.SetActive(false);
				item.buttondisabled.SetActive(true);
			}
			item.saletext.SetActive(false);
			
			item.priceGold.text = item.priceGoldDisabled.text = item.shopItem.price;
			item.priceGold.gameObject.SetActive(true);
			item.priceGoldDisabled.gameObject.SetActive(true);
			item.iconGold.SetActive(true);
			item.iconGoldDisabled.SetActive(true);
			
			item.price.gameObject.SetActive(false);
			item.priceDisabled.gameObject.SetActive(false);
			
			item.name.text = Trl.Get("tName_" + item.sku);
			item.descriptionText = Trl.Get("tDescription_" + item.sku);					
		}
		else 
		{
			// Store rows are always enabled. The price shown is the store's formatted price first,
			// then the translated sale price key during a sale, then the regular price key.
			item.button.SetActive(true);
			item.buttondisabled.SetActive(false);
			
			reignPriceInfo = GetReignRealPriceInfo(item.sku);
			if(reignPriceInfo.Length > 0)
				item.price.text = item.priceDisabled.text = reignPriceInfo;
			else if(IsSaleNow() && item.shopItem.salesku.Length > 0)
				item.price.text = item.priceDisabled.text = Trl.Get(item.shopItem.saleprice);
			else
				item.price.text = item.priceDisabled.text = Trl.Get(item.shopItem.price);
			
			if(IsSaleNow() && item.shopItem.salesku.Length > 0)
			{
				item.saletext.SetActive(true);
				item.price.renderer.material.color = item.priceDisabled.renderer.material.color = salePriceColor;
			}
			else
				item.saletext.SetActive(false);
			
			item.price.gameObject.SetActive(true);
			item.priceDisabled.gameObject.SetActive(true);
			
			item.priceGold.gameObject.SetActive(false);
			item.priceGoldDisabled.gameObject.SetActive(false);
			item.iconGold.SetActive(false);
			item.iconGoldDisabled.SetActive(false);
			
			item.name.text = Trl.Get("tName_" + item.sku);
			item.descriptionText = Trl.Get("tDescription_" + item.sku);
		}
		
		// The row's sku is handed to the SetParam receivers of the description button and both
		// buttons; DontRequireReceiver means no error if nothing handles it.
		item.descriptionButton.SendMessage("SetParam", item.sku, SendMessageOptions.DontRequireReceiver);
		item.button.SendMessage("SetParam", item.sku, SendMessageOptions.DontRequireReceiver);		
		item.buttondisabled.SendMessage("SetParam", item.sku, SendMessageOptions.DontRequireReceiver);		
		
		// The icon material is replaced only when both the icon object and the item's material
		// exist.
		if(item.itemIcon && item.shopItem.iconMaterial)
			item.itemIcon.GetComponent<Renderer>().material = item.shopItem.iconMaterial;
		
		item.newtext.SetActive(item.shopItem.isnew);
	}
	
	public void OnClickClose()
	{
		// Close and Back differ only in which screen CloseShop opens after hiding the shop.
		CloseShop(false, false);
	}
	
	public void OnClickBack()
	{
		CloseShop(false, true);
	}
	
	public void CloseShop(bool fromTimeout, bool back)
	{
		// A user close during a pending purchase is held. The rows are hidden and the wait text is
		// shown, and Update finishes the close when the purchase ends or the countdown runs out.
		if(!fromTimeout && requestingPurchase && closePurchasingTimeout > 0)
		{
			// Repeated clicks while the close is held do not restart the countdown.
			if(closeTimeout > 0)
				return;
			closeTimeout = closePurchasingTimeout;
			timeoutBack = back;
			
			itemInfoText.text = Trl.Get("tIAPWaitForFinishPurchase");
			itemInfoText.gameObject.SetActive(true);
			hideInfoTextTime = -1;
			
			anchorItems.SetActive(false);
			
			return;
		}
		
		closeTimeout = 0;
		// A close held for a pending purchase took the wait message down with it.
		if(fromTimeout)
			itemInfoText.gameObject.SetActive(false);
		if(shopScreen)
			shopScreen.SetActive(false);
			
		if(back)
		{
			if(backScreen)
				backScreen.SetActive(true);
		}
		else
		{
			if(closeScreen)
				closeScreen.SetActive(true);
		}
	}
	public void  OnShowDescription(string sku)
	{
		// Any open panel is hidden first, so at most one description is visible.
		OnHideDescription();
		IAPItemObject item = FindSkuItem(sku);
		if(item == null)
			return;
		
		bool shipDescription = false;
		// Skus starting with prefix2 followed by "ship_" use the ship panel, which also shows ship
		// statistics.
		if(item.shopItem.sku.StartsWith(GameIAPShop_Callbacks.prefix2 + "ship_"))
			shipDescription = true;
		
		IAPItemDescription d = !shipDescription ? description : descriptionShip;
		
		if(!d.group)
			return;
		
		d.name.text = item.name.text;
		d.descr.text = item.descriptionText;
		d.group.SetActive(true);
		d.descr.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		
		// Example: with baseline scale 1, baseline line height 0.5 and text height 1.7 at anchor
		// scale 1, scaleY is 2.2, and the background below moves down by 0.6.
		float scaleY = d.initBkgScale + Mathf.Max(d.descr.GetComponent<Renderer>().bounds.size.y - d.initLineSize, 0) / anchorItems.transform.localScale.y;
		Vector3 scale = d.bkg.transform.localScale;
		scale.y = scaleY;
		d.bkg.transform.localScale = scale;
		d.bkg.SendMessage("Calculate", SendMessageOptions.DontRequireReceiver);
				
		// The panel is aligned vertically with the clicked row.
		float posY = item.group.transform.position.y;
		Vector3 pos = d.group.transform.position;
		pos.y = posY;
		d.group.transform.position = pos;
		
		float posScaleY = d.initBkgPos - (d.bkg.transform.localScale.y - d.initBkgScale)/2.0f;

		Vector3 posScale = d.bkg.transform.localPosition;
		posScale.y = posScaleY;
		d.bkg.transform.localPosition = posScale;
				
		// The panel's buttons copy the row's enabled state, so a purchase the row cannot make
		// cannot be made from the panel either.
		d.button.SetActive(item.button.activeSelf);
		d.buttonDisabled.SetActive(item.buttondisabled.activeSelf);
		
		// Unlike the row buttons, this SendMessage requires a receiver, so Unity logs an error if
		// none handles SetParam.
		if(d.button.activeSelf)
			d.button.SendMessage("SetParam", item.sku);
			
		string key = null;
		// Free rewards use the "get" label key; everything else uses "buy".
		if(item.shopItem.type == IAPItemType.FreeDailyReward || item.shopItem.type == IAPItemType.FreeWatchRewardVideoAd)
			key = "tIAPGet";
		else
			key = "tIAPBuy";
		
		TextMesh text = null;
		text = (TextMesh) d.button.GetComponentInChildren(typeof(TextMesh));
		if(text)
			text.text = Trl.Get(key);
		text = (TextMesh) d.buttonDisabled.GetComponentInChildren(typeof(TextMesh));
		if(text)
			text.text = Trl.Get(key);
			
		if(shipDescription)
		{
			// customValInt1 holds the ship id. The id comparison confirms that ShipData.Get
			// returned that exact ship.
			int id = item.shopItem.customValInt1;
			ShipDataElement data = ShipData.Get(id);
			if(data == null || data.id != id)
			{
				DevConsole.Log("IAP: Not found ship " + id + " description " + sku);
				Debug.LogError("IAP: Not found ship " + id + " description " + sku);
			}
			else
			{
				Manifest m = new Manifest();
				m.Init(eManifest.ship, id);
				
				descriptionShip.sails.text = Ship_Info.SailTextNum(m);
				descriptionShip.hull.text = Ship_Info.HullTextNum(m);
				descriptionShip.cargo.text = Ship_Info.CargoTextNum(m, false);
				descriptionShip.crew.text = Ship_Info.CrewTextNum(m);
				descriptionShip.cannons.text = Ship_Info.GunsTextNum(m);
				descriptionShip.speed.text = "" + data.speed.x + " kn";
				descriptionShip.sideSpeed.text = "" + data.speed.y;
				// The dead angle is shown as twice data.deadAngle, followed by a degree sign.
				descriptionShip.deadAngle.text = "" + (data.deadAngle * 2) + "°";
			}				
		}
	}
	
	public void OnHideDescription()
	{
		if(description.group && description.group.activeSelf)
			description.group.SetActive(false);
			
		if(descriptionShip.group && descriptionShip.group.activeSelf)
			descriptionShip.group.SetActive(false);
	}
	
	public void OnClickBuy(string sku)
	{
		// Rows are looked up by their active sku, which is the sale sku during a sale.
		IAPItemObject item = FindSkuItem(sku);
		bool updateGoldItems = false;
		int val;
		if(item == null)
			return;
						
		if(item.shopItem.type == IAPItemType.InAppPurchase)
		{			
			DevConsole.Log("IAP: Reign.Buy " + sku);
			
			requestingPurchase = true;
			GameAnalytics.LogAnalyticsEvent ("IAP", "CashPurchaseStarted", item.shopItem.sku, 1);
			// The outcome arrives in ReignBuyAppCallback, and requestingPurchase stays true until
			// then.
			InAppPurchaseManager.MainInAppAPI.Buy(sku, ReignBuyAppCallback);
		}
		else if(item.shopItem.type == IAPItemType.FreeDailyReward)
		{
			DevConsole.Log("IAP: Get " + sku);
			
			if(gameCallbacks)
			{
				gameCallbacks.OnAddGoldReward(DailyReward.ConsumeDailyReward());
			
				// Gold rows are refreshed after the reward because whether they are enabled
				// depends on Player.gold.
				UpdateItem(item);
				updateGoldItems = true;
			}
		}
		else if(item.shopItem.type == IAPItemType.FreeWatchRewardVideoAd)
		{
			DevConsole.Log("IAP: Get " + sku);
			// The reward is granted in RewardVideoAdWatchedCallback, which receives the same sku.
			GameAdsController.ShowRewardVideoAd(new Mission_UI.BoolCallable(RewardVideoAdWatchedCallback), sku);				
		}
		else if(item.shopItem.type == IAPItemType.GoldPrice)
		{
			val = int.Parse(item.shopItem.price);
			// Gold is checked again at click time; OnPurchasedItem then rebuilds the rows if the
			// shop is visible.
			if(val <= Player.gold)
			{
				Player.gold -= val;
				GameAnalytics.LogAnalyticsEvent("IAP", "GoldPurchase", item.shopItem.sku, 1);
				OnPurchasedItem(item.shopItem.sku);
			}
		}
		
		if(updateGoldItems)
		{
			for(int iStr = 0; iStr < itemsObjects.Count; iStr ++)
			{
				if(itemsObjects[iStr].shopItem.type == IAPItemType.GoldPrice)
					UpdateItem(itemsObjects[iStr]);
			}		
		}
	}
	
	public void RewardVideoAdWatchedCallback(string sku)
	{
		DevConsole.Log("IAP: RewardVideoAdWatchedCallback " + sku);
		int gold = GetWatchRewardVideoAdGold();
		if(gameCallbacks)
			gameCallbacks.OnAddGoldReward(gold);
			
		// Stored in the sortable "s" format that IsWatchAdvertisementRewardPossible parses back.
		SetAdvertisementRewardLastWatchTime(System.DateTime.Now.ToString("s"));
		
		// The row is refreshed only if the shop is showing, because its rows are destroyed on
		// disable.
		if(gameObject.activeInHierarchy)
		{
			IAPItemObject item = FindSkuItem(sku);
			if(item != null)
				UpdateItem(item);		
		}
	}
	
	public bool CanShowFreeGoldTooltip()
	{
		// True when a free reward can be collected right now: either the daily reward, or a loaded
		// video ad whose cooldown has passed.
		return (DailyReward.HaveDailyReward() || (IsWatchAdvertisementRewardPossible() && GameAdsController.IsAvailableRewardVideoAd()));
	}
	
	public bool IsSaleNow()
	{
		int iStr, daysDelay;
		DateTime dtm, dtm2;
		DateTime now;
		TimeSpan dif;
		// The answer is fixed by the first call for the whole process; if shopItems is still empty
		// at that moment, it is false.
		if(checkSaleInitialized)
			return isSaleNow;
		checkSaleInitialized = true;
		
		if(testingSale)
		{
			isSaleNow = true;
			return isSaleNow;
		}
		
		// With no item that has a salesku, there is never a sale.
		for(iStr = 0; iStr < shopItems.Count; iStr++)
		{
			if(shopItems[iStr].salesku.Length > 0)
				break;
		}		
		if(iStr >= shopItems.Count)
		{
			isSaleNow = false;
			return isSaleNow;
		}
		
		now = DateTime.Now;
			
		if(PlayerPrefs.HasKey("IAP_LastSaleDate"))
		{
			dtm = DateTime.Parse(PlayerPrefs.GetString("IAP_LastSaleDate"));
			// A sale already started today stays on for the rest of that calendar day, even across
			// restarts.
			if(dtm.Day == now.Day && dtm.Month == now.Month && dtm.Year == now.Year)
			{
				isSaleNow = true;
				return isSaleNow;
			}
			
		}
		else //jeżeli nie ma zmiennej to ustaw, żeby za żaden nie było wyprzedaży
		{
			// The first run records yesterday as the last sale date. With no purchases and a delay
			// of 3, a run two days later gives dif = 3 days, and the sale starts.
			dtm = now.AddDays(-1);
			PlayerPrefs.SetString("IAP_LastSaleDate", dtm.ToString("s"));
			PlayerPrefs.Save();
		}
		
		if(PlayerPrefs.HasKey("IAP_LastPurchaseDate"))
		{
			daysDelay = salePurchasedDaysDelay;
			dtm2 = DateTime.Parse(PlayerPrefs.GetString("IAP_LastPurchaseDate"));
			// The later of the last sale and the last purchase starts the wait, so any store
			// purchase restarts it with the purchased delay.
			if(DateTime.Compare(dtm2, dtm) > 0)
				dtm = dtm2;
		}
		else
			daysDelay = saleNotPurchasedDaysDelay;
				
		dif = now - dtm;
		// dif.Days counts whole days only, so 2 days and 23 hours counts as 2.
		if(dif.Days >= daysDelay)
		{
			isSaleNow = true;
			PlayerPrefs.SetString("IAP_LastSaleDate", DateTime.Now.ToString("s"));
		}
		else
			isSaleNow = false;
		
		return isSaleNow;
	}
	
	public void OnPurchasedItem(string sku)
	{
		DevConsole.Log("IAP: OnPurchasedItem " + sku);
		// Without gameCallbacks nothing is granted and no dates are stored.
		if(!gameCallbacks)
			return;
		
		// A purchase made under either the regular or the sale sku resolves to the same item.
		IAPShopItem item = FindSkuShopItem(sku);
		if(item == null)
		{
			Debug.LogError("OnPurchasedItem - not found sku");
			return;
		}
		
		gameCallbacks.OnPurchasedItem(item);
		
		// Only real-money purchases stamp the date that IsSaleNow uses to reset its schedule.
		if(item.type == IAPItemType.InAppPurchase)
		{
			PlayerPrefs.SetString("IAP_LastPurchaseDate", DateTime.Now.ToString("s"));
		}
		
		// Rows are rebuilt only while the shop is showing, since rows exist only then.
		if(shopScreen.activeSelf)
			FillShopItems();
	}
	
	public void StepRestorePurchasedItems()
	{
		// Non-consumables on the current list are granted directly, and unknown skus are dropped.
		// Consumables stay in the list, and the index advances only past them.
		for(int iStr = 0; iStr < restorePurchasedItems.Count;)
		{
			string item = restorePurchasedItems[iStr];
			IAPShopItem itemInfo = FindSkuShopItem(item);
			if(itemInfo != null)
			{
				if(itemInfo.consumable == false)
				{
					DevConsole.Log("IAP: StepRestorePurchasedItems -> purchasing non-consumable" + item);
					OnPurchasedItem(item);
					restorePurchasedItems.RemoveAt(iStr);
					continue;
				}
			}
			else
			{
				DevConsole.Log("IAP: StepRestorePurchasedItems -> already purchased non-consumable" + item);
				restorePurchasedItems.RemoveAt(iStr);
				continue;
			}
			iStr++;
		}
		
		if(restorePurchasedItems.Count == 0)
			return;
			
		//Amazon forced to use ReceiptVerifier
		if(!Platform.amazonAppstore)
		{
			// The first remaining item is bought again through the store, one per step, because
			// Update waits for requestingPurchase to clear before the next step.
			string item = restorePurchasedItems[0];
			restorePurchasedItems.RemoveAt(0);
			DevConsole.Log("IAP: StepRestorePurchasedItems -> buying non-consumable" + item);
	
			requestingPurchase = true;
				
			InAppPurchaseManager.MainInAppAPI.Buy(item, ReignBuyAppCallback);
		}
		else
		{
			restorePurchasedItems.Clear();
		}
	}
	public IAPItemObject FindSkuItem(string sku)
	{
		for(int iStr = 0; iStr < itemsObjects.Count; iStr ++)
		{
			// The match ignores case, and the first matching row wins.
			if(string.Equals(itemsObjects[iStr].sku, sku, StringComparison.InvariantCultureIgnoreCase))
				return itemsObjects[iStr];
		}
		return null;
	}
	public IAPShopItem FindSkuShopItem(string sku)
	{
		for(int iStr = 0; iStr < shopItems.Count; iStr ++)
		{
			// Matches either sku field; the first matching item wins.
			if(string.Equals(shopItems[iStr].sku, sku, StringComparison.InvariantCultureIgnoreCase)
				|| string.Equals(shopItems[iStr].salesku, sku, StringComparison.InvariantCultureIgnoreCase))
				return shopItems[iStr];
		}
		return null;
	}

	//** REIGN *****************************	
	public void InitReign()
	{
		// Builds one backend product ID per sku and per salesku of every store item, and gives the
		// same ID array to each store API.
		if(reignInitialized)
			return;
		reignInitialized = true;
		if(Platform.noIAPshop)
		{
			// With no shop on this platform, creation counts as valid, so Update moves on to the
			// price and restore steps, which also finish at once.
			reignCreatedValid = true;
			reignCreated = true;
			return;
		}
		
		allIAPShopItems.Clear();
		gameCallbacks.FillAllIAPShopItems(allIAPShopItems);

		List<Reign.InAppPurchaseID> appAppsIds = new List<Reign.InAppPurchaseID>();
		for(int iStr = 0; iStr < allIAPShopItems.Count; iStr++)
		{
			if(allIAPShopItems[iStr].type != IAPItemType.InAppPurchase)
			{
				// Non-store items in this list are logged and skipped.
				Debug.LogError("FillAllIAPShopItems - only InAppPurchase");
				continue;
			}

			float priceVal;
			priceVal = 0;
			// A price that fails to parse is registered as 0.
			float.TryParse(allIAPShopItems[iStr].price, out priceVal);

			appAppsIds.Add(new Reign.InAppPurchaseID(allIAPShopItems[iStr].sku, (decimal) priceVal, "$", allIAPShopItems[iStr].consumable ? Reign.InAppPurchaseTypes.Consumable : Reign.InAppPurchaseTypes.NonConsumable));
			// The sale product is registered separately with the sale price and the same
			// consumable type.
			if(allIAPShopItems[iStr].salesku.Length > 0)
			{
				priceVal = 0;
				float.TryParse(allIAPShopItems[iStr].saleprice, out priceVal);
				appAppsIds.Add(new Reign.InAppPurchaseID(allIAPShopItems[iStr].salesku, (decimal) priceVal, "$", allIAPShopItems[iStr].consumable ? Reign.InAppPurchaseTypes.Consumable : Reign.InAppPurchaseTypes.NonConsumable));
			}
		}

		Reign.InAppPurchaseID[] appKeys = appAppsIds.ToArray();
		
		var desc = new Reign.InAppPurchaseDesc();
		desc.Testing = testingShop;

		desc.Editor_InAppIDs = appKeys;
		desc.WinRT_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.MicrosoftStore;
		desc.WinRT_MicrosoftStore_InAppIDs = appKeys;
		desc.WP8_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.MicrosoftStore;
		desc.WP8_MicrosoftStore_InAppIDs = appKeys;
		desc.BB10_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.BlackBerryWorld;
		desc.BB10_BlackBerryWorld_InAppIDs = appKeys;
		desc.iOS_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.AppleStore;
		desc.iOS_AppleStore_InAppIDs = appKeys;
		desc.iOS_AppleStore_SharedSecretKey = string.Empty;
		// On Android, the store API depends on the Amazon platform flags; every other Android
		// build uses Google Play.
		if(Platform.amazonAppstore || Platform.amazonUnderground)
			desc.Android_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.Amazon;
		else
			desc.Android_InAppPurchaseAPI = Reign.InAppPurchaseAPIs.GooglePlay;
		desc.Android_GooglePlay_InAppIDs = appKeys;
		desc.Android_GooglePlay_Base64Key = googlePlayKey;
		desc.Android_Amazon_InAppIDs = appKeys;
		desc.Android_Samsung_InAppIDs = appKeys;
		desc.Android_Samsung_ItemGroupID = string.Empty;

		// The result arrives in ReignCreatedCallback, and Update polls the flags it sets.
		InAppPurchaseManager.Init(desc, ReignCreatedCallback);
	}

	/// <summary>
	/// Static because it writes only static flags, which the callback can reach without an
	/// instance.
	/// </summary>
	static void ReignCreatedCallback(bool succeeded)
	{
		DevConsole.Log("IAP: ReignCreatedCallback: " + succeeded);
		reignCreatedValid = succeeded;
		reignCreated = true;
	}

	void ReignRestore()
	{
		// Interrupted purchases are each granted through ReignAwardInterruptedPurchase. Restored
		// items arrive one by one in ReignRestoreAppsCallback.
		if(Platform.noIAPshop)
		{
			reignRestored = true;
			return;
		}
		DevConsole.Log("IAP: AwardInterruptedPurchases");
		InAppPurchaseManager.MainInAppAPI.AwardInterruptedPurchases(ReignAwardInterruptedPurchase);

		DevConsole.Log("IAP: ReignRestore");		
		InAppPurchaseManager.MainInAppAPI.Restore(ReignRestoreAppsCallback);
	}
	
	void ReignRestoreAppsCallback(string inAppID, bool succeeded)
	{
		DevConsole.Log("IAP: ReignRestoreAppsCallback: " + inAppID + " -> " + succeeded);
		// The first callback marks restore as done, so Update may finish setup after the first
		// reported item. Only successful IDs known to the backend are queued.
		reignRestored = true;
		int appIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		if(appIndex != -1)
		{
			DevConsole.Log("IAP: Restore Status: " + inAppID + ": " + succeeded + " Index: " + appIndex);
			if(succeeded)
			{
				DevConsole.Log("IAP: Restore -> add to restorePurchasedItems " + inAppID);
				restorePurchasedItems.Add(inAppID);

			}			
		}
	}

	void ReignGetProductsInfo()
	{
		if(Platform.noIAPshop)
		{
			// An empty array counts as received, so the Update chain still advances.
			reignPriceInfos = new Reign.InAppPurchaseInfo[0];
			return;
		}
		
		DevConsole.Log("IAP: ReignGetProductsInfo");
		InAppPurchaseManager.MainInAppAPI.GetProductInfo(ReignProductInfoCallback);
	}

	void ReignProductInfoCallback(Reign.InAppPurchaseInfo[] priceInfos, bool succeeded)
	{
		DevConsole.Log("IAP: ReignGetProductsInfo succeeded=" + succeeded + " itemsCount=" + (priceInfos == null ? -1 : priceInfos.Length));
		// On failure an empty array is stored, so every row falls back to its price key.
		if(succeeded)
			reignPriceInfos = priceInfos;
		else
			reignPriceInfos = new Reign.InAppPurchaseInfo[0];
	}

	/// <summary>
	/// Looks the sku up in reignPriceInfos with an exact, case-sensitive match; an empty result
	/// makes UpdateItem use the price keys instead.
	/// </summary>
	string GetReignRealPriceInfo(string sku)
	{
		string r;
		
		if(Platform.noIAPshop)
			return string.Empty;

		for(int iStr = 0; iStr < reignPriceInfos.Length; iStr ++)
		{
			if(reignPriceInfos[iStr].ID == sku)
			{
				r = reignPriceInfos[iStr].FormattedPrice;
				return r;
			}
		}
		return string.Empty;
	}
	
	void ReignAwardInterruptedPurchase(string inAppID, bool succeeded)
	{
		// The index is used only for the log line; granting depends on succeeded alone.
		int appIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		DevConsole.Log("IAP: ReignAwardInterruptedPurchase: " + inAppID + "\n Success: " + succeeded + "\n Index: " + appIndex);
		if(succeeded)
		{
			GameAnalytics.LogAnalyticsEvent ("IAP", "CashPurchaseFinished", inAppID, 1);
			
			OnPurchasedItem(inAppID);
		}
	}
	
	void ReignBuyAppCallback(string inAppID, string receipt, bool succeeded)
	{
		int appIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
		DevConsole.Log("IAP: ReignBuyAppCallback: " + inAppID + "\n Success: " + succeeded + "\n Index: " + appIndex + "\n receipt: " + receipt);
		// Cleared on both success and failure, so a held close and pending restore steps can
		// continue; only success grants the item.
		requestingPurchase = false;
		if(succeeded)
		{
			GameAnalytics.LogAnalyticsEvent ("IAP", "CashPurchaseFinished", inAppID, 1);
			OnPurchasedItem(inAppID);
		}
	}
	
	public static bool IsWatchAdvertisementRewardPossible()
	{
		// Returns false on platforms without rewarded ads, true if no view has ever been recorded,
		// and otherwise true only once the cooldown has passed.
		if(Platform.noRewardAds)
			return false;
		
		string last = GetAdvertisementRewardLastWatchTime();
		if(last.Length == 0)
			return true;
		
		DateTime lastWatchTime = System.DateTime.Parse(last);
		// Example: with a 30-minute delay, a view 20 minutes ago gives false.
		if((DateTime.Now - lastWatchTime).TotalMinutes < GetWatchRewardVideoAdDelayInMinutes())
			return false;
		
		return true;
	}
	
	public static string GetAdvertisementRewardLastWatchTime()
	{
		// An empty string means no view has been recorded yet.
		if(PlayerPrefs.HasKey("DailyReward_LastAdvTime"))
			return PlayerPrefs.GetString("DailyReward_LastAdvTime");
		return string.Empty;
	}
	
	public static void SetAdvertisementRewardLastWatchTime(string val)
	{
		// The key is only written here, without PlayerPrefs.Save.
		PlayerPrefs.SetString("DailyReward_LastAdvTime", val);
	}
}
