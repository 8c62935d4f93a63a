/*
 * Makes one copy of its object mirrored on the x axis, renames the copy's direct children to "-",
 * and then removes this component.
 */
using System;
using UnityEngine;

[Serializable]
public class MirrorX : MonoBehaviour
{
	public virtual void Awake()
	{
		if (clone) {
			// The static flag is cleared during Instantiate so the copy's own MirrorX does not
			// clone again, and it is then restored for other objects.
			clone = false;
			GameObject gm = (GameObject)Instantiate(gameObject, gameObject.transform.position, gameObject.transform.rotation);
			gm.transform.parent = gameObject.transform.parent;
			var scale = gm.transform.localScale;
			scale.x = gm.transform.localScale.x * -1;
			gm.transform.localScale = scale;
			foreach (Transform item in gm.transform) {
				item.name = "-";
			}
			clone = true;
		}
		Destroy(this);
	}

	[NonSerialized]
	public static bool clone = true;
}
