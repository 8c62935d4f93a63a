/*
 * Lifts the sign 4 world units above its parent's origin with world-aligned rotation, detaching
 * briefly so the parent's rotation is ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class WarningSign : MonoBehaviour
{
	public virtual void Init()
	{
		transform.localPosition = Vector3.zero;
		var parent = transform.parent;
		transform.parent = null;
		var pos = transform.position;
		pos.y += 4;
		transform.position = pos;
		transform.rotation = Quaternion.identity;
		transform.parent = parent;
	}
}
