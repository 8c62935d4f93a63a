using UnityEngine;

/// <summary>
/// An upgrade button of the upgrades screen: Click opens the description of upgrade id (which needs
/// upgrade prev, and costs price) with this button's icon material.
/// </summary>
public class MUI_click_Upgrade : MonoBehaviour
{
	public Ship_UI_Upgrades screen;
	public int id;
	public int prev;
	public int price;
	
	public virtual void Click()
	{
		screen.OpenDescripion(id, prev, price, renderer ? renderer.material : null);
	}
}
