/*
 * Runs the upgrade screen for the active ship's manifest. OnEnable resets the view and fetches the
 * manifest. UpdateText writes the title. OpenDescripion fills the description window for one
 * upgrade and picks which action buttons appear. UpgradeNow charges the player and applies that
 * upgrade. Texts are looked up through Trl by key, with the upgrade number appended to the key.
 */
using UnityEngine;

[System.Serializable()]
	public class Ship_UI_Upgrades : MonoBehaviour {

	public TextMesh title;
	public GameObject buttons;
	public GameObject descriptionWindow;
	public TextMesh descriptionTitle;
	public TextMesh descriptionText;
	public GameObject upgradeButton;
	public GameObject getGoldButton;
	public Renderer icon;

	private Manifest m;
	/// <summary>
	/// uid and uprice hold the upgrade picked in the latest OpenDescripion call. UpgradeNow spends
	/// and applies exactly these values, so it must follow that call.
	/// </summary>
	private int uid;
	private int uprice;

	///////////////////////////////////////////////////////////////////////////////
	//  OnEnable
	///////////////////////////////////////////////////////////////////////////////
	public  void OnEnable() {
		buttons.SetActive(true);
		descriptionWindow.SetActive(false);
		// A missing active ship leaves m null, so the title shows a fallback, the upgrade buttons,
		// which read m, are hidden and UpdateText, which reads m too, is skipped.
		m = ShipControl.GetShip() ? ShipControl.GetShip().manifest : null;
		if(m == null) { title.text = "No active ship"; buttons.SetActive(false); } else UpdateText();
	}

	///////////////////////////////////////////////////////////////////////////////
	//  UpdateText
	///////////////////////////////////////////////////////////////////////////////
	public  void UpdateText() {
	
		title.text = Trl.Get("tShipUpgrades");
		title.text += "\n" + ShipData.GetTypeName(m.typeID) + "   " + m.myName;
	}

	///////////////////////////////////////////////////////////////////////////////
	//  OpenDescripion
	///////////////////////////////////////////////////////////////////////////////
	public  void OpenDescripion(int i, int prev, int price, Material mat) {
			
		uid = i; 
		uprice = price;
		icon.material = mat;

		// open window
		descriptionWindow.SetActive(true);

		// update data
		descriptionTitle.text = Trl.Get("tUpgrade" + i);
		descriptionText.text = Trl.Get("tUpgradeD" + i) + "\n\n";


		// Price and reason lines appear only for an upgrade not yet owned; an owned one shows just
		// its description. A missing prerequisite is reported in preference to a gold shortage.
		if(!m.upgrade.Has(i)) {
			
			descriptionText.text += Trl.Get("tPrice") + ": " + price + "\n";
			if(!m.upgrade.Has(prev)) descriptionText.text += Trl.Get("tNeedUpgrade")+" "+Trl.Get("tUpgrade"+prev);
			else if(Player.gold < price)
				descriptionText.text+=Trl.Get("tNotEnoughGold");	
		}

		descriptionText.gameObject.SendMessage("BreakNow");

		// buttons
		upgradeButton.SetActive(!m.upgrade.Has(i) && m.upgrade.Has(prev) && Player.gold >= price);
		// Shown whenever gold is below the price while in a base or town, even when the upgrade is
		// already owned.
		getGoldButton.SetActive(!(Player.gold >= price) && Player.IsInBaseOrTown());

						
		// disable buttons
		buttons.SetActive(false);
	}

	///////////////////////////////////////////////////////////////////////////////
	//  UpgradeNow
	///////////////////////////////////////////////////////////////////////////////
	public  void UpgradeNow() {
				
		// sub gold
		Player.gold -= uprice;
		m.AddUpgrade((eUpgrade)uid);
		Player.RaiseChangesCounter();
		// Refreshes only the title; the description window and buttons keep the state
		// OpenDescripion gave them.
		UpdateText();
	}		
		
}
