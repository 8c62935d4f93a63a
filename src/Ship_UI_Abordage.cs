using UnityEngine;

/// <summary>
/// Boarding: while the player's ship is near a slow white-flag ship (or one of its own within 50 m)
/// the board button shows (buttonVisible). Boarding stops both ships and opens the screen with both
/// holds (abordage); a tapped cargo opens the amount helper, which moves it between the holds.
/// </summary>
public class Ship_UI_Abordage : MonoBehaviour {

	public GameObject abordageButton;
	public GameObject mainScreen;
	public GameObject abordageScreen;
	public GameObject noSpaceWindow;
	public CargoHelper helper;
	public Transform cargo1;
	public Transform cargo2;
	public TextMesh name1;
	public TextMesh name2;
	public float range = 30;

	[System.NonSerialized] static public bool abordage = false;
	[System.NonSerialized] static public bool buttonVisible = false;

	Ship myShip;
	Ship aShip;
	CargoHold from;
	CargoHold to;
	eCargo cargoType;
	float time;

	public virtual void Awake () {
		abordage = false;
		buttonVisible = false;
		abordageButton.SetActive(false);
		abordageScreen.SetActive(false);

		// disable this script
		if(MultiplayerGame.instance)
			Destroy (this);
	}

	public virtual void Update () {
		if(abordage) {
			if(!aShip || !myShip || !aShip.IsAlive() || !myShip.IsAlive())
				EndAbordage();
			return;
		}

		if(time > Time.time)
			return;
		time = Time.time + 0.5f;

		// look for ship to board
		aShip = null;
		Ship mship = ShipControl.GetShip();
		if(!Player.IsInBaseOrTown() && mship && mship.IsAlive())
			aShip = ShipsManager.FindShipToBoard(mship, range);
		buttonVisible = aShip != null;
		abordageButton.SetActive(buttonVisible);
	}

	public virtual void StartAbordage () {
		myShip = ShipControl.GetShip();
		if(!aShip || !myShip)
			return;

		myShip.Stop();
		aShip.Stop();
		abordage = true;
		buttonVisible = false;
		abordageButton.SetActive(false);
		mainScreen.SetActive(false);
		abordageScreen.SetActive(true);
		helper.gameObject.SetActive(false);

		myShip.manifest.hold.Show(cargo1.position, gameObject, "PutCargo");
		aShip.manifest.hold.Show(cargo2.position, gameObject, "GetCargo");
		ShowNames();
		TaskManager.SolveAbordage();
	}

	public virtual void ShowNames () {
		name1.text = myShip.manifest.myName + "\n" + myShip.manifest.hold.GetTotalWeight() + "/" + myShip.manifest.hold.GetSize();
		name2.text = aShip.manifest.myName + "\n" + aShip.manifest.hold.GetTotalWeight() + "/" + aShip.manifest.hold.GetSize();
	}

	// cargo of the boarded ship taken aboard
	public virtual void GetCargo (int i) {
		StartMove((eCargo)i, aShip.manifest.hold, myShip.manifest.hold);
	}

	public virtual void PutCargo (int i) {
		StartMove((eCargo)i, myShip.manifest.hold, aShip.manifest.hold);
	}

	public virtual void StartMove (eCargo type, CargoHold f, CargoHold t) {
		cargoType = type;
		from = f;
		to = t;
		if(to.GetFreeSpaceFor(type) < 1) {
			noSpaceWindow.SetActive(true);
			return;
		}
		// The helper adds 1 to its slider, so its maximum is one less than the movable amount.
		int max = Mathf.Min(to.GetFreeSpaceFor(type), from.GetCount(type)) - 1;
		helper.StartHelper(max, Cargo.weight[(int)type], Cargo.GetName(type), Cargo.GetIcon(type), gameObject);
	}

	public virtual void CargoHelperEnd (int count) {
		if(!abordage || count < 1)
			return;
		// What the target could not take goes back to the source.
		from.Add(cargoType, -count);
		count = to.Add(cargoType, count);
		if(count > 0)
			from.Add(cargoType, count);
		Player.RaiseChangesCounter();
		from.ResetButtons();
		to.ResetButtons();
		ShowNames();
	}

	public virtual void EndAbordage () {
		if(myShip) myShip.manifest.hold.Hide();
		if(aShip) aShip.manifest.hold.Hide();
		helper.gameObject.SetActive(false);
		abordageScreen.SetActive(false);
		mainScreen.SetActive(true);
		abordage = false;
	}
}
