/*
 * Follows the controlled ship on x and z. UpdateY sets the depth through the static t that Awake
 * assigns.
 */
using UnityEngine;

public class SeaBottom : MonoBehaviour {

	[System.NonSerialized]
	public static Transform t;

	public void Awake() {
		t = transform;
	}

	public void Update() {
		Ship s = ShipControl.GetShip();
		if (s) {
			Vector3 position = transform.position;
			position.x = s.transform.position.x;
			position.z = s.transform.position.z;
			transform.position = position;
		}
	}

	/// <summary>
	/// Relies on Awake having already set t.
	/// </summary>
	public static void UpdateY(float y) {
		Vector3 position = t.position;
		position.y = y;
		t.position = position;
	}

}
