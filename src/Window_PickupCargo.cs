using UnityEngine;

/// <summary>
/// A short notice of cargo picked up from a floating crate: its icon and "+amount name", for a few
/// seconds.
/// </summary>
public class Window_PickupCargo : MonoBehaviour {

	public GameObject window;
	public TextMesh text;
	public Renderer icon;
	public float showTime = 3;

	[System.NonSerialized] static Window_PickupCargo inst;
	float hideTime;

	public virtual void Awake () {
		inst = this;
		window.SetActive(false);
	}

	public static void Show (eCargo cargo, int amount) {
		if(!inst)
			return;
		inst.window.SetActive(true);
		inst.text.text = "+" + amount + " " + Cargo.GetName(cargo);
		if(inst.icon)
			inst.icon.material = Cargo.GetIcon(cargo);
		inst.hideTime = Time.time + inst.showTime;
	}

	public virtual void Update () {
		if(window.activeSelf && hideTime < Time.time)
			window.SetActive(false);
	}
}
