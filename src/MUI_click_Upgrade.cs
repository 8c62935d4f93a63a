using UnityEngine;

/// <summary>
/// An upgrade button of the upgrades screen: Click opens the description of upgrade id (which needs
/// upgrade prev, and costs price scaled by the shown ship's class) with this button's icon material. With skills set it is a button
/// of the captain skills screen instead (skill id, needing skill prev).
/// </summary>
public class MUI_click_Upgrade : MonoBehaviour
{
	public Ship_UI_Upgrades screen;
	public Ship_UI_Skills skills;
	public int id;
	public int prev;
	public int price;
	
	public virtual void Click()
	{
		if (skills) skills.OpenDescripion(id, prev, renderer ? renderer.material : null);
		else screen.OpenDescripion(id, prev, (int)(price * ShipData.GetUpgradePriceMul(ShipControl.GetShip().manifest.typeID)), renderer ? renderer.material : null);
	}
}
