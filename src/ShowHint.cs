/*
 * On wake, shows one random translated hint, from keys tHint0 to tHint12, in the object's
 * TextMesh.
 */
using UnityEngine;

[System.Serializable()]
	public class ShowHint : MonoBehaviour {
	
	public  void Awake () {
		((TextMesh)GetComponent(typeof(TextMesh))).text = Trl.Get("tHint" + Random.Range(0, 13));
	}
}
