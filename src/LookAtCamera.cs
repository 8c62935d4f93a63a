/*
 * Turns this object every frame to face CameraMovement.t's position.
 */
using System;
using UnityEngine;

[Serializable]
public class LookAtCamera : MonoBehaviour
{
	public virtual void Update()
	{
		transform.LookAt( CameraMovement.t.position );
	}
}
