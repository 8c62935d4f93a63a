/*
 * Rotates the arrow on z to show the wind relative to the player's ship heading, when a ship
 * exists.
 */
using System;
using UnityEngine;

[Serializable]
public class Wind_Arrow : MonoBehaviour
{
	public virtual void Update()
	{
		if (ShipControl.GetShip())
		{
			var angles = transform.localEulerAngles;
			angles.z = -Weather.windAngle + ShipControl.GetShip().transform.eulerAngles.y + 180;
			transform.localEulerAngles = angles;
		}
	}
}
