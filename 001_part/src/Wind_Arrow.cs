using System;
using UnityEngine;

[Serializable]
public class Wind_Arrow : MonoBehaviour
{
	public Wind_Arrow()
	{
	}

	public virtual void Update()
	{
		if (ShipControl.GetShip())
		{
			// Wind angle relative to the ship's heading, plus 180 so the arrow points with the
			// wind flow.
			float a = -Weather.windAngle + ShipControl.GetShip().transform.eulerAngles.y + 180;
			var vector3 = transform.localEulerAngles;
			vector3.z = a;
			transform.localEulerAngles = vector3;
		}
	}

	public virtual void Main()
	{
	}
}
