/*
 * Describes one shop entry: its store SKU and display price, an optional sale SKU and price,
 * consumable and new flags, an icon material, a callback of Boo's ICallable type, and two int and
 * two string slots for extra values. Every constructor assigns every field. Unset strings become
 * String.Empty and unset references become null. The overloads differ only in which fields come
 * from arguments.
 */
using System;

[System.Serializable]
public class IAPShopItem
{
	/// <summary>
	/// Set to IAPItemType.InAppPurchase by each constructor that takes no type argument.
	/// </summary>
	public IAPItemType type;
	/// <summary>
	/// True unless the constructor takes a consumable argument.
	/// </summary>
	public bool consumable;
    
	public string sku;
	public string price;
    
	public UnityEngine.Material iconMaterial;
	public Boo.Lang.ICallable purchaseItemCallback;
    
	/// <summary>
	/// The constructors without sale arguments set both of these to String.Empty, not null.
	/// </summary>
	public string salesku;
	public string saleprice;
    
	public bool isnew;
	public int customValInt1;
	public int customValInt2;
	public string customValStr1;
	public string customValStr2;

	/// <summary>
	/// Shortest form. For example, new IAPShopItem(sku, price) gives type InAppPurchase, consumable
	/// true, no icon, no callback, no sale, isnew false and both custom ints 0.
	/// </summary>
	public IAPShopItem( string _sku, string _price )
	{
		type = IAPItemType.InAppPurchase;
		consumable = true;

		sku = _sku;
		price = _price;
		iconMaterial = null;
		purchaseItemCallback = null;

		salesku = String.Empty;
		saleprice = String.Empty;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	public IAPShopItem( bool _consumable, string _sku, string _price )
	{
		type = IAPItemType.InAppPurchase;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = null;
		purchaseItemCallback = null;

		salesku = String.Empty;
		saleprice = String.Empty;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	/// <summary>
	/// Adds a sale SKU and sale price to the two-argument form; the item is still consumable and of
	/// type InAppPurchase.
	/// </summary>
	public IAPShopItem( string _sku, string _price, string _salesku, string _saleprice )
	{
		type = IAPItemType.InAppPurchase;
		consumable = true;

		sku = _sku;
		price = _price;
		iconMaterial = null;
		purchaseItemCallback = null;

		salesku = _salesku;
		saleprice = _saleprice;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	public IAPShopItem( bool _consumable, string _sku, string _price, string _salesku, string _saleprice )
	{
		type = IAPItemType.InAppPurchase;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = null;
		purchaseItemCallback = null;

		salesku = _salesku;
		saleprice = _saleprice;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	/// <summary>
	/// First overload that takes a type, an icon and a callback; the sale fields, isnew and the
	/// custom slots keep their defaults.
	/// </summary>
	public IAPShopItem( IAPItemType _type, bool _consumable, string _sku, string _price, UnityEngine.Material _iconMaterial, Boo.Lang.ICallable _purchaseItemCallback )
	{
		type = _type;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = _iconMaterial;
		purchaseItemCallback = _purchaseItemCallback;

		salesku = String.Empty;
		saleprice = String.Empty;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	/// <summary>
	/// Same as the six-argument form, but also sets customValInt1; customValInt2 stays 0.
	/// </summary>
	public IAPShopItem( IAPItemType _type, bool _consumable, string _sku, string _price, UnityEngine.Material _iconMaterial, Boo.Lang.ICallable _purchaseItemCallback, int _customValInt1 )
	{
		type = _type;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = _iconMaterial;
		purchaseItemCallback = _purchaseItemCallback;

		salesku = String.Empty;
		saleprice = String.Empty;
		isnew = false;
		customValInt1 = _customValInt1;
		customValInt2 = 0;
		customValStr1 = String.Empty;
		customValStr2 = String.Empty;
	}
    
	/// <summary>
	/// Same as the six-argument form, but also sets customValStr1. This overload and the int one
	/// differ only by the last argument's type, so passing an int or a string literal picks between
	/// them.
	/// </summary>
	public IAPShopItem( IAPItemType _type, bool _consumable, string _sku, string _price, UnityEngine.Material _iconMaterial, Boo.Lang.ICallable _purchaseItemCallback, string _customValStr1 )
	{
		type = _type;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = _iconMaterial;
		purchaseItemCallback = _purchaseItemCallback;

		salesku = String.Empty;
		saleprice = String.Empty;
		isnew = false;
		customValInt1 = 0;
		customValInt2 = 0;
		customValStr1 = _customValStr1;
		customValStr2 = String.Empty;
	}
    
	/// <summary>
	/// Sets every field from its arguments, including the sale fields. A null string passed here
	/// stays null, while the shorter overloads use String.Empty.
	/// </summary>
	public IAPShopItem( IAPItemType _type, bool _consumable, string _sku, string _price, UnityEngine.Material _iconMaterial, Boo.Lang.ICallable _purchaseItemCallback, string _salesku, string _saleprice, bool _isnew, int _customValInt1, int _customValInt2, string _customValStr1, string _customValStr2 )
	{
		type = _type;
		consumable = _consumable;

		sku = _sku;
		price = _price;
		iconMaterial = _iconMaterial;
		purchaseItemCallback = _purchaseItemCallback;

		salesku = _salesku;
		saleprice = _saleprice;
		isnew = _isnew;

		salesku = _salesku;
		saleprice = _saleprice;
		isnew = _isnew;
		customValInt1 = _customValInt1;
		customValInt2 = _customValInt2;
		customValStr1 = _customValStr1;
		customValStr2 = _customValStr2;
	}
}
