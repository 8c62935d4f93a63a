/*
 * Shows two manifests, ships or a warehouse, side by side and moves cargo or crew between them. m1
 * on the left is the selected ship when one exists, m2 another manifest in this base. A click on a
 * cargo icon reaches ManagePutCargo or ManageGetCargo, StartHelper picks the direction and slider
 * range and opens the helper, SliderTextCo refreshes the amount from the slider every 0.3 s
 * through Print, and ProceedMove applies it. Crew takes the same path with cargoType set to
 * (eCargo)(-1) as a marker. Camera movement is off while the helper is open and is restored when
 * it closes.
 */
using UnityEngine;
using System.Collections;

public class Ship_UI_CargoExchange : MonoBehaviour {
	
	public GameObject noSpaceWondow;

	public GameObject[] 	nextButton;
	public TextMesh name1;
	public TextMesh name2;
	public TextMesh weight1;
	public TextMesh weight2;
	public TextMesh crew1;
	public TextMesh crew2;
	public TextMesh cannon1;
	public TextMesh cannon2;
	
	public Transform cargo1;
	public Transform cargo2;
	public Renderer darker1;
	public Renderer darker2;
	public Material matShip;
	public Material matWarehouse;
	
	public GameObject helper;
	public TextMesh sliderText;
	public TextMesh sliderWeightText;
	public GameObject[] button;
	/// <summary>
	/// Derived from the slider in Print; it is the number actually moved.
	/// </summary>
	int moveAmount = 1;
	eCargo cargoType = eCargo.ball;
	bool moveDown = true;

	bool manage = false;

	Manifest	m1;
	Manifest	m2;


	float y1 = 2.3f;
	int y2 = -2;
	
	/// <summary>
	/// One less than the most that can move, so slider 0..1 maps to 1..max+1; -1 means nothing can
	/// move.
	/// </summary>
	int maxCargoAmount = 1;
	public virtual void OnEnable () {
		// With only two manifests there is nothing to cycle to, so the next buttons are hidden.
		bool enable = Player.GetNumberOfManifestsForShop () > 2;
		foreach(GameObject go in nextButton)
			go.SetActive(enable);

		helper.SetActive(false);
		cargo1.gameObject.SetActive(false);
		cargo2.gameObject.SetActive(false);
		ManageShips();


	}

	

	public virtual void OnDisable() {
		CameraMovement.moveEnabled = true;
		EndManage ();
	}


	public virtual void ManageShips () {

		// The selected ship is preferred as the left side; otherwise the first manifest in the
		// base is used.
		if(ShipControl.GetShip() != null)
			m1 = ShipControl.GetShip().manifest;
		else
			m1 =Player.GetNextManifestInThisBase(null, null);

		if(m1 != null) {
			m2 = Player.GetNextManifestInThisBase(m1, null);
			
			// Show registers this object and a message name, so icon clicks in the left hold call
			// ManagePutCargo and in the right hold ManageGetCargo.
			m1.hold.Show(cargo1.position, gameObject, "ManagePutCargo");
			m2.hold.Show(cargo2.position, gameObject, "ManageGetCargo");
			ShowName1();
			ShowName2();
			UpdateCrewButtons();	
			cannon1.gameObject.SetActive(false);
			cannon2.gameObject.SetActive(false);

			StartCoroutine(SliderTextCo());
		} else {
			name1.text = "";
			name2.text = "";
		}
	}

	public virtual void NextManifest(int i) {
		helper.SetActive(false);
		CameraMovement.moveEnabled = true;
		
		if(m1 == null)
			return;

		Manifest m;
		// Each side passes the other side's manifest to the lookup so both sides never show the
		// same one; when the lookup returns the current manifest nothing changes. Only a left-side
		// change also selects the ship.
		if(i == 1) {
			m = Player.GetNextManifestInThisBase(m1, m2);
			if(m != m1) { // there is min 2 manifests to show
				m1.hold.Hide();
				m1 = m;
				m1.hold.Show(cargo1.position, gameObject, "ManagePutCargo");
				if(m1.ship != null)
					ShipControl.SelectShip (m1.ship);
				ShowName1();
			}
		} else {
			m = Player.GetNextManifestInThisBase(m2, m1);
			if(m != m2) { // there is min 2 manifests to show
				m2.hold.Hide();
				m2 = m;
				m2.hold.Show(cargo2.position, gameObject, "ManageGetCargo");
				ShowName2();
			}
		}

		UpdateCrewButtons();
	}
	
	public virtual void ShowName1() {
		name1.text = "";
		if(m1.IsShip ()) 	darker1.material = matShip; 	else 
							darker1.material = matWarehouse;

		name1.text = name1.text + m1.myName;
		name1.gameObject.SendMessage("TextChanged");
		// Shown as used/size, e.g. "40/100".
		weight1.text = "" + m1.hold.GetTotalWeight () + "/" + m1.hold.GetSize ();
	}
	
	
	public virtual void ShowName2() {
		name2.text = "";
		if(m2.IsShip()) 	darker2.material = matShip; 	else 
							darker2.material = matWarehouse;
		
		name2.text = name2.text + m2.myName;
		name2.gameObject.SendMessage("TextChanged");
		weight2.text = "" + m2.hold.GetTotalWeight () + "/" + m2.hold.GetSize ();
	}	
	
	
	public virtual void UpdateCrewButtons() {
		crew1.gameObject.SetActive(true);
		crew2.gameObject.SetActive(true);
		// Crew appears as current/capacity and is hidden for a warehouse.
		if(m1.IsShip ())
			crew1.text = "" + m1.crew + "/" + ShipData.GetCrew(m1);
		else
			crew1.gameObject.SetActive(false);

		if(m2.IsShip ())
			crew2.text = "" + m2.crew + "/" + ShipData.GetCrew(m2);
		else
			crew2.gameObject.SetActive(false);
	}
	
	
	public virtual void EndManage() {
		if(m1 != null)	m1.hold.Hide();
		if(m2 != null)	m2.hold.Hide();
	}



	/// <summary>
	/// Clicking in the right hold moves cargo up, from m2 to m1.
	/// </summary>
	public virtual void ManageGetCargo(int i) {
		if(m1 == null)
			return;
		StartHelper((eCargo)i, false);
	}
	
	public virtual void ManagePutCargo(int i) {
		if(m1 == null)
			return;
		StartHelper((eCargo)i, true);
	}


	
	Manifest from;
	Manifest to;

	
	public virtual void StartHelper (eCargo i, bool down)
	{
		moveDown = down;
		cargoType = i;
		if(moveDown) {
			from = m1; to = m2;
		} else {
			from = m2; to = m1;
		}
		// With no room in the target the no-space window opens instead of the slider.
		if(to.hold.GetFreeSpaceFor(cargoType) < 1)
			noSpaceWondow.SetActive(true);
		else {
			// Example: target has room for 5, source holds 3, so max is min(5,3)-1 = 2 and the
			// slider gives 1 to 3; an empty source gives -1, leaving the helper hidden and the
			// camera free.
			maxCargoAmount = Mathf.Min(to.hold.GetFreeSpaceFor(cargoType), from.hold.GetCount(cargoType)) - 1;
			button[0].SetActive(moveDown);
			button[1].SetActive(!moveDown);
			button[2].renderer.material = Cargo.GetIcon(i);
			helper.SetActive(maxCargoAmount >= 0);
			CameraMovement.moveEnabled = maxCargoAmount < 0;
			
			Print ();
		}
	}


	public virtual IEnumerator SliderTextCo () {
		while(true) {
			Print();
			yield return new WaitForSeconds(0.3f);
		}
	}

	public virtual void Print () {
		// Truncated, so with max 2 a slider at 0.5 gives 2 and at 1 gives 3.
		moveAmount = (int) (1 + MUI_data.GetFloat (eSlider.usage) * maxCargoAmount );
		// (eCargo)(-1) is the crew marker set by StartHelperCrew.
		if(cargoType == (eCargo)(-1)) {
			sliderText.text = Trl.Get ("tCrew") + "    " + moveAmount + "x";
			sliderWeightText.gameObject.SetActive(false);
		} else {
			sliderText.text = Cargo.GetName(cargoType) + "    " + moveAmount + "x";
			sliderWeightText.gameObject.SetActive(true);
			sliderWeightText.text = "" + Cargo.GetWeight(cargoType, moveAmount);
		}
	}


	public virtual void ProceedMove() {
		helper.SetActive(false);
		CameraMovement.moveEnabled = true;

		if(cargoType == (eCargo)(-1)) 
			MoveCrew (from, to);
		else
			MoveCargo (from.hold, to.hold);
			
		ShowName1();
		ShowName2();

	}

	
		
	public virtual void MoveCargo (CargoHold from, CargoHold to) {
		
		TaskManager.MoveCargo();
		
		eCargo type = cargoType;
		int count = moveAmount;
		if(count < 1)
			return;
		
		// The whole amount is taken first; Add returns what did not fit, which goes back to the
		// source. Moving 5 into room for 3 returns 2.
		from.Add(type, -count);
		count = to.Add(type, count);
		if(count > 0)
			from.Add (type, count);	// if some cargo left we need to hold it back where it was
		
		Player.RaiseChangesCounter();
		
		from.ResetButtons();
		to.ResetButtons();
		
	}

	public virtual void StartHelperCrew(bool down) {
		moveDown = down;
		cargoType = (eCargo)(-1);
		if(moveDown) {
			from = m1; to = m2;
		} else {
			from = m2; to = m1;
		}
		// Example: source crew 12, target with capacity 20 holding 15, so min(12,5)-1 = 4 and the
		// slider gives 1 to 5.
		maxCargoAmount = Mathf.Min(from.crew, ShipData.GetCrew(to) - to.crew) - 1;

		button[0].SetActive(moveDown);
		button[1].SetActive(!moveDown);
		button[2].renderer.material = (Material)Resources.Load("cargo/crew");
		helper.SetActive(maxCargoAmount >= 0);
		CameraMovement.moveEnabled = maxCargoAmount < 0;


	}

	
	public virtual void MoveCrew1() {
		// Crew can move only between two ships.
		if(!m1.IsShip() || !m2.IsShip())
			return;
		StartHelperCrew(true);
	}
	
	public virtual void MoveCrew2() {
		if(!m1.IsShip() || !m2.IsShip())
			return;
		StartHelperCrew(false);
	}

	public virtual void MoveCrew(Manifest m1, Manifest m2)
	{
		if(!m1.IsShip() || !m2.IsShip())
			return;
		
		if(m1.crew > 0 && m2.crew < ShipData.GetCrew(m2)) {
			
			// Here m1 and m2 are the parameters (source and target), not the fields; moveAmount is
			// clamped again to what currently fits.
			int max = Mathf.Min(m1.crew, ShipData.GetCrew(m2) - m2.crew);
			if(moveAmount > max)
				moveAmount = max;
			
			m1.crew = m1.crew - moveAmount;
			m2.crew = m2.crew + moveAmount;
			Player.RaiseChangesCounter();
			UpdateCrewButtons();
		}

	}
	

}
