/*
 * Plain serializable holders for the shop UI's scene references, filled in the Unity Inspector:
 * one for a purchasable item row, one for a description panel, and a ship variant of that panel
 * with stat text fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IAPItemObject
{
    public GameObject group;
    public GameObject button;
    public GameObject buttondisabled;

    public GameObject itemIcon;

    public TextMesh name;
    public TextMesh price;
    public TextMesh priceGold;
    public GameObject iconGold;

    public TextMesh priceDisabled;
    public TextMesh priceGoldDisabled;
    public GameObject iconGoldDisabled;

    public GameObject newtext;
    public GameObject saletext;

    public GameObject descriptionButton;
    public GameObject nextPos;

    /// <summary>
    /// Not saved or shown in the Inspector, so it is empty after load until code assigns it at
    /// runtime.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public string descriptionText;

    [System.NonSerialized]
    [HideInInspector]
    public IAPShopItem shopItem;

    [System.NonSerialized]
    [HideInInspector]
    public string sku;
}

[System.Serializable]
public class IAPItemDescription
{
    public GameObject group;

    public GameObject bkg;
    public TextMesh name;
    public TextMesh descr;
    public GameObject button;
    public GameObject buttonDisabled;
	
    /// <summary>
    /// Each of these starts at -1 on every new instance, because NonSerialized stops Unity from
    /// restoring a saved value.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public float initLineSize = -1;
    
    [System.NonSerialized]
    [HideInInspector]
    public float initBkgScale = -1;
	
    [System.NonSerialized]
    [HideInInspector]
    public float initBkgPos = -1;
}

[System.Serializable]
public class IAPItemDescriptionShip : IAPItemDescription
{
    public TextMesh sails;
    public TextMesh hull;
    public TextMesh cargo;
    public TextMesh crew;
    public TextMesh cannons;
    public TextMesh speed;
    public TextMesh sideSpeed;
    public TextMesh deadAngle;
}
