using UnityEngine;

/// <summary>
/// An upgrade button of the upgrades screen: Click opens the description of upgrade id (which needs
/// upgrade prev, and costs price scaled by the shown ship's class) with this button's icon material.
/// </summary>
public class MUI_click_Upgrade : MonoBehaviour
{
	public Ship_UI_Upgrades screen;
	public int id;
	public int prev;
	public int price;
	
	public virtual void Click()
	{
		int shipPrice = (int)(price * ShipData.GetUpgradePriceMul(ShipControl.GetShip().manifest.typeID));
		screen.OpenDescripion(id, prev, shipPrice, renderer ? renderer.material : null);
	}
}
