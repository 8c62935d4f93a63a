/*
 * Keeps the shadow on the water plane, offset from its parent toward the sun and turned to the
 * parent's heading.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipShadow : MonoBehaviour
{
	public  void Update()
	{
		Vector3 p=transform.parent.position;
		p+=Weather.sunDir*1.5f;
		p.y=-0.1f;
		transform.position=p;
		Vector3 e=transform.eulerAngles;
		e.y=transform.parent.eulerAngles.y;
		transform.eulerAngles=e;
	}
}
