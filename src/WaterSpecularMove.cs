/*
 * Keeps this object under the camera at height zero every frame and, after waiting two frames,
 * sets its yaw to SceneBuilder.sunAngle.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class WaterSpecularMove : MonoBehaviour
{
	public virtual IEnumerator Start()
	{
		yield return null;
		yield return null;
		var angles = transform.eulerAngles;
		angles.y = SceneBuilder.sunAngle;
		transform.eulerAngles = angles;
	}

	public virtual void Update()
	{
		var position = CameraMovement.t.position;
		position.y = 0;
		transform.position = position;
	}
}
