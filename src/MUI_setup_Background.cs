using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A framed background that is stretched by setting its scale: Calculate keeps the children (the
/// frame's corners and edges) at their first size, so only the inside stretches.
/// </summary>
public class MUI_setup_Background : MonoBehaviour
{
	Vector3 orgScale;
	Dictionary<Transform, Vector3> childScale;
	
	void Awake()
	{
		orgScale = transform.localScale;
		childScale = new Dictionary<Transform, Vector3>();
		foreach (Transform c in transform) childScale[c] = c.localScale;
	}
	
	public void Calculate()
	{
		if (childScale == null) Awake();
		Vector3 s = transform.localScale;
		foreach (KeyValuePair<Transform, Vector3> c in childScale)
		{
			if (!c.Key) continue;
			Vector3 v = c.Value;
			if (s.x != 0) v.x *= orgScale.x / s.x;
			if (s.y != 0) v.y *= orgScale.y / s.y;
			c.Key.localScale = v;
		}
	}
}
