/*
 * Destroys its whole GameObject on Awake when the show-smokes option is off.
 */
using UnityEngine;

public class RemoveWhenNoSmoke : MonoBehaviour {

	public void Awake () {
		if (!MUI_data.Get(eCheck.showSmokes)) Destroy(gameObject);
	}
}
