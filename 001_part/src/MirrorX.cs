using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MirrorX : MonoBehaviour
{
	public MirrorX()
	{
	}
	
	public virtual void Awake()
	{
		// The static flag is cleared while instantiating so the copy's own Awake makes no further
		// mirror copy.
		if (clone) {
			clone = false;
			GameObject gm = (GameObject)Instantiate(gameObject, gameObject.transform.position, gameObject.transform.rotation);
			gm.transform.parent = gameObject.transform.parent;
			var scale = gm.transform.localScale;
			float _x = gm.transform.localScale.x * -1;
			scale.x = _x;
			gm.transform.localScale = scale;
			Transform item;
			var enumerator = UnityRuntimeServices.GetEnumerator(gm.transform);
			while (enumerator.MoveNext()) {
				item = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				// Rename the copy's direct children to "-".
				item.name = "-";
				UnityRuntimeServices.Update(enumerator, item);
			}
			clone = true;
		}
		// The component removes itself once it has run, on both the original and the copy.
		Destroy(this);
	}

	[NonSerialized]
	public static bool clone = true;
}
