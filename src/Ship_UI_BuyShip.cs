/*
 * Offers three ships for sale and fills each slot's text fields from them when the window is
 * enabled; UpdateDescriptions reads the array GenerateShips builds, so it must run second. Slots 0
 * and 1 hold civil ships and slot 2 a military one. The offers are kept while the static lastArea
 * still matches Player.area, so reopening in the same area shows the same ships. OnBuyShip charges
 * the price, hides the slot and closes the window, destroying the opening button once no slot is
 * left visible.
 */
using UnityEngine;

public class Ship_UI_BuyShip : MonoBehaviour {
	
	public GameObject[] shipSlot;

	public TextMesh[] textName;
	public TextMesh[] textType;
	public TextMesh[] textHull;
	public TextMesh[] textSails;
	public TextMesh[] textCrew;
	public TextMesh[] textCargo;
	public TextMesh[] textSpeed;
	public TextMesh[] textSpeed2;
	public TextMesh[] textDeadAngle;
	public TextMesh[] textCannons;
	public TextMesh[] textPrice;

	
	public GameObject[] buttonBuy;

	
	public GameObject buttonClose;
	public GameObject buttonOpenWindow;

	Manifest[] m;
	/// <summary>
	/// Static, so the remembered area survives the window being disabled and re-enabled; while m is
	/// still null the first call generates ships whatever its value.
	/// </summary>
	[System.NonSerialized] static public int lastArea = -1;

	public virtual void OnEnable () {
		GenerateShips ();
		UpdateDescriptions ();

	}

	public virtual void GenerateShips() {
		if(m != null && lastArea == Player.area)
			return;
		
		lastArea = Player.area;

		// Every slot is hidden first and only the first three are shown again, so shipSlot needs
		// at least three entries.
		foreach(GameObject go in shipSlot)
			go.SetActive(false);

		int count = 3;

		// generate 3 random ships
		m = new Manifest[count];
		for(int i = 0; i < count; i++) {
			
			// generate random ship
			shipSlot[i].SetActive(true);
			
			m[i] = new Manifest();

			int ship;
			if(i<2) 	ship = ShipData.GetCivilShipForShop (Player.maxMap, Player.area, i);
			else 		ship = ShipData.GetMilitaryShipForShop (Player.maxMap, Player.area, i);
			

			// Rerolls with the non-shop generators when the type equals the previous slot's, at
			// most five times, after which a duplicate is kept.
			if(i > 0) {
				int chance = 5;
				while(ship == m[i-1].typeID && chance > 0) {
					if(i<2) 	ship = ShipData.GetCivilShip (Player.maxMap);
					else 		ship = ShipData.GetMilitaryShip (Player.maxMap);
					chance--;
				}
			}
			
			m[i].Init(eManifest.ship, ship);
			// Empties the hold so the offered ship comes without cargo.
			m[i].hold.Clear();

		}

	}

	public virtual void UpdateDescriptions () {

		// Slots hidden after a purchase keep their old text and are skipped.
		for(int i = 0; i < m.Length; i++) {
			if(shipSlot[i].activeSelf) {
				ShipDataElement sde = ShipData.Get (m[i].typeID);
				
				textName[i].text = m[i].myName;
				textType[i].text = ShipData.GetTypeName (m[i].typeID);
				textHull[i].text = Ship_Info.HullTextNum(m[i]);
				textSails[i].text = Ship_Info.SailTextNum(m[i]);
				textCrew[i].text = Ship_Info.CrewTextNum(m[i]);
				textCargo[i].text = Ship_Info.CargoTextNum(m[i], false);
				textSpeed[i].text = "" + sde.speed.x + " kn";
				textSpeed2[i].text = "" + sde.speed.y;
				// Shows twice the stored value, so a deadAngle of 40 reads "80°".
				textDeadAngle[i].text = "" + (sde.deadAngle * 2) + "°";
				textCannons[i].text = Ship_Info.GunsTextNum(m[i]);
				textPrice[i].text = "" + m[i].GetBuyPrice();

				// The buy button is enabled only when price <= gold at the moment the window
				// opens.
				buttonBuy[i].SendMessage("SetEnabled", m[i].GetBuyPrice() <= Player.gold);
			}
		}
	}

	
	public virtual void OnBuyShip(int idx) {
		
		// Reputation gets a third of the price by integer division, e.g. 1000 gives 333; the slot
		// is still hidden and the window closed even when this check fails.
		if(m[idx] != null && Player.gold >= m[idx].GetBuyPrice()) {
			Player.AddReputationFromShopTransaction(m[idx].GetBuyPrice() / 3);
			Player.gold -= m[idx].GetBuyPrice();
			Player.CreateBoughtShip(m[idx]);
		}

		Player.RaiseChangesCounter();
		
		shipSlot[idx].SetActive(false);

		int count = 0;
		foreach(GameObject go in shipSlot)
			if(go.activeSelf) count ++;

		// When no slot is visible any more the shop cannot be opened again.
		if(count < 1) 
			Destroy(buttonOpenWindow);

		buttonClose.SendMessage("Click");
	}

	
}
