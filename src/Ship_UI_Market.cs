using UnityEngine;

/// <summary>
/// A town's market: the active ship's hold and the market's stock (StartShop, kept while the port is loaded), its icons
/// labelled with the buy / sell prices. A tapped market icon buys, a tapped ship icon sells, the amount picked with the
/// helper; each deal pays at Cargo.BuyPrice or Cargo.SellPrice and counts for the town's reputation.
/// </summary>
public class Ship_UI_Market : MonoBehaviour {

	public GameObject noSpaceWindow;
	public CargoHelper helper;
	public Transform cargo1;
	public Transform cargo2;
	public TextMesh name1;

	CargoHold shop;
	Manifest m;
	eCargo cargoType;
	bool buy;

	public virtual void OnEnable () {
		helper.gameObject.SetActive(false);
		m = ShipControl.GetShip() ? ShipControl.GetShip().manifest : null;
		if(m == null)
			return;
		if(shop == null) {
			shop = new CargoHold();
			shop.StartShop();
		}
		m.hold.Show(cargo1.position, gameObject, "Sell");
		shop.Show(cargo2.position, gameObject, "Buy");
		shop.ResetShopButtons();
		ShowName();
	}

	public virtual void OnDisable () {
		if(m != null) m.hold.Hide();
		if(shop != null) shop.Hide();
	}

	// The tutorial may swap the active ship while the market is open; the market then shows and trades with the new one.
	public virtual void Update () {
		if(ShipControl.GetShip() && ShipControl.GetShip().manifest != m) {
			OnDisable();
			OnEnable();
		}
	}

	public virtual void ShowName () {
		name1.text = m.myName + "\n" + m.hold.GetTotalWeight() + "/" + m.hold.GetSize();
	}

	public virtual void Sell (int i) {
		buy = false;
		StartHelper((eCargo)i, m.hold.GetCount((eCargo)i));
	}

	// Limited by the free space, the stock and the gold.
	public virtual void Buy (int i) {
		buy = true;
		eCargo type = (eCargo)i;
		int price = Cargo.BuyPrice(type);
		if(m.hold.GetFreeSpaceFor(type) < 1)
			noSpaceWindow.SetActive(true);
		else if(Player.gold < price)
			Message.Show(Trl.Get("tNotEnoughGold"), 3);
		else
			StartHelper(type, Mathf.Min(Mathf.Min(m.hold.GetFreeSpaceFor(type), shop.GetCount(type)), Player.gold / price));
	}

	public virtual void StartHelper (eCargo type, int max) {
		cargoType = type;
		// The helper adds 1 to its slider, so its maximum is one less than the amount.
		helper.StartHelper(max - 1, Cargo.weight[(int)type], Cargo.GetName(type), Cargo.GetIcon(type), gameObject);
	}

	public virtual void CargoHelperEnd (int count) {
		int value = count * (buy ? Cargo.BuyPrice(cargoType) : Cargo.SellPrice((int)cargoType));
		(buy ? shop : m.hold).Add(cargoType, -count);
		(buy ? m.hold : shop).Add(cargoType, count);
		Player.gold += buy ? -value : value;
		Player.AddReputationFromShopTransaction(value);
		Player.RaiseChangesCounter();
		m.hold.ResetButtons();
		shop.ResetButtons();
		shop.ResetShopButtons();
		ShowName();
	}
}
