/*
 * Keeps this object under the camera, pinned to height zero every frame.
 */
using UnityEngine;

public class SceneFogMove : MonoBehaviour {

	public void Update() {
		transform.position = CameraMovement.t.position;
		Vector3 position = transform.position;
		position.y = 0;
		transform.position = position;
	}
}
