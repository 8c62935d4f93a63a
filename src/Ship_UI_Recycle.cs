/*
 * Works out what scrapping a ship returns to the base warehouse and carries it out. SetManifest
 * totals wood, sailcloth and guns from the ship's structure, lets a shipyard raise the wood and
 * sailcloth counts, adds what is already in the hold, shows structure amount plus extra, and
 * enables the recycle button only when a warehouse exists with room for all of it. The wood,
 * sailcloth and guns fields carry these totals to OnRecycle, which stores them in the warehouse
 * and removes the ship.
 */
using UnityEngine;

public class Ship_UI_Recycle : MonoBehaviour {

	public TextMesh valueWood;
	public TextMesh valueSailcloth;
	public TextMesh valueGuns;
	public TextMesh labelWarehouseInfo;
	public TextMesh shipyardInfo;

	public GameObject buttonRecycle;
	public GameObject buttonClose;
	
	Manifest m;
	Manifest mw;
	Manifest msy;

	int wood;
	int sailcloth;
	int guns;
	
	public virtual void OnEnable () {
		SetManifest(ShipControl.GetShip ().manifest);
	}	
	
	public virtual void SetManifest(Manifest mi) {
		int woodCargo;
		int sailclothCargo;
		m = mi;
		mw = Player.GetWarehouseManifestInThisBase();
		msy = Player.GetShipyardManifestInThisBase();
		woodCargo = wood = 0;
		sailclothCargo = sailcloth = 0;
		guns = 0;

		if(m != null) {
			
			if(m.ship) {
				// The structure-only counts are kept apart so the labels can show them separately
				// from the extra.
				woodCargo  = wood			= m.ship.GetWoodsCountForRecycle();
				sailclothCargo = sailcloth 	= m.ship.GetSailClothCountForRecycle();
				guns 						= m.ship.GetGunsCountForRecycle();
			}

			if(msy != null) {	// check if shipyard can recycle more
				// The shipyard may return a larger count than the ship alone yields.
				wood			= BData.GetShipyardRecycleCargoCount(msy, eCargo.wood, wood);
				sailcloth 		= BData.GetShipyardRecycleCargoCount(msy, eCargo.sailCloth, sailcloth);
			}
			
			wood			+= m.hold.GetCount (eCargo.wood);
			sailcloth 		+= m.hold.GetCount (eCargo.sailCloth);
			guns 			+= m.hold.GetCount (eCargo.cannon);

		}

		if(m != null) ShipControl.SelectShip (m.ship);

		// Example: 20 wood from the structure and 35 in total reads "20+15".
		if(wood > woodCargo) 			valueWood.text 		= "" + woodCargo + "+" + (wood - woodCargo); 			else
										valueWood.text 		= "" + wood;
		if(sailcloth > sailclothCargo) 	valueSailcloth.text = "" + sailclothCargo + "+" + (sailcloth - sailclothCargo); 	else
										valueSailcloth.text = "" + sailcloth;
		valueGuns.text 		= "" + guns;

		if(m == null || mw == null) {
			buttonRecycle.SendMessage("SetEnabled", false);
			return;
		}

		// Compared by cargo weight against the warehouse's free space, not by item count.
		int needSpace = Cargo.GetWeight(eCargo.wood, wood) + 
						Cargo.GetWeight (eCargo.sailCloth, sailcloth) + 
						Cargo.GetWeight (eCargo.cannon, guns);
		
		Debug.Log (needSpace + "  warehouse " + mw.hold.GetFreeSpace());
		if(needSpace > mw.hold.GetFreeSpace()) {
			buttonRecycle.SendMessage("SetEnabled", false);
			shipyardInfo.gameObject.SetActive(false);
			labelWarehouseInfo.gameObject.SetActive(true);
		} else {
			buttonRecycle.SendMessage("SetEnabled", true);
			shipyardInfo.gameObject.SetActive(true);
			labelWarehouseInfo.gameObject.SetActive(false);
		}
	}
	
	public virtual void OnRecycle() {
		
		if(mw != null) {
			if(wood > 0)
				mw.hold.Add(eCargo.wood, wood);
			if(sailcloth > 0)
				mw.hold.Add(eCargo.sailCloth, sailcloth);
			if(guns > 0)
				mw.hold.Add(eCargo.cannon, guns);
		}
		
		if(m != null)
			Player.RemoveShip(m);
		
		Player.RaiseChangesCounter();
		
		buttonClose.SendMessage("Click");
	}


}
