	/*
	 * Climbs the transform hierarchy to find a Ship, destroys this component if none exists, and
	 * after two frames takes the ship's hull material. Each frame it sets its local Y angle to the
	 * negative of the ship's stern value.
	 */
	using UnityEngine;
	using System.Collections;

	[System.Serializable]
	public class Steer : MonoBehaviour
	{
		public Ship ship;

		public virtual IEnumerator Start ()
		{
			Transform p = transform;
			// GetComponent runs only after moving to the parent, so a Ship on this object itself
			// is never found.
			while (p && !ship)
			{
				p = p.parent;
				if (p)
					ship = (Ship) p.GetComponent(typeof(Ship));
			}

			if (!p || !ship)
			{
				Destroy(this);
				yield break;
			}
			yield return null;
			yield return null;
			renderer.material = ship.hullForDestruction.material;
		}

		public virtual void Update ()
		{
			Vector3 angles = transform.localEulerAngles;
			angles.y = - ship.stern;
			transform.localEulerAngles = angles;
		}
	}
