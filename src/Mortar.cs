/*
 * Fires mortar balls from a child point of a ship, with a rate and damage set by the ship's and
 * the captain's upgrades. The ball prefab and the shot counter are static, so all mortars share
 * them. Start finds the owning Ship by walking up the parents and registers this mortar only if
 * the ship has the mortars upgrade. Fire enforces the cooldown and spreads successive shots by the
 * shared counter.
 */
using UnityEngine;

[System.Serializable]
public class Mortar : MonoBehaviour {
	public Transform pos;
	public GameObject shoot;
	[System.NonSerialized]
	public static GameObject ammoPrefab;
	private Ship ship;
	private float shootDelay = 2F;
	private float damageMul = 1F;
	[System.NonSerialized]
	public static int fired;
	private int time;

	static Mortar() {
		Mortar.ammoPrefab = null;
		Mortar.fired = 0;
	}

	public virtual void Awake() {
		pos.gameObject.SetActive(false);
		// The prefab loads once for all mortars; Unload clears it for every instance, after which
		// HasAmmo is false.
		if (!ammoPrefab) {
			ammoPrefab = (GameObject)Resources.Load("Ball_Mortar");
		}
	}

	public virtual void Start() {
		// Stops at the nearest ancestor that carries a Ship; with none found, the mortar is
		// neither registered nor destroyed.
		for (Transform t = transform.parent; t != null; t = t.parent) {
			ship = (Ship)t.gameObject.GetComponent(typeof(Ship));
			if (ship) {
				break;
			}
		}
		if (ship && ship.manifest.upgrade.Has(eUpgrade.advancedMortarAmmo /* 25 */)) {
			shootDelay = 1.5F;
			damageMul = 1.5F;
		}
		if (ship && ship.party == eParty.player) {
			// Only one captain bonus applies, and the ammo one takes priority; advanced ammo plus
			// captainMortars gives a delay of 1.5 × 0.8 = 1.2 s.
			if (Player.upgrade.Has(eUpgrade.captainMortarsAmmo /* 8 */)) {
				damageMul *= 1.2F;
			} else if (Player.upgrade.Has(eUpgrade.captainMortars /* 7 */)) {
				shootDelay *= 0.8F;
			}
		}
		if (ship && ship.manifest.upgrade.Has(eUpgrade.mortars /* 24 */)) {
			ship.RegisterMortar(this);
		} else if (ship) {
			Destroy(gameObject);
		}
		return;
	}

	public virtual void Load() {
	}

	public virtual void Unload() {
		Mortar.ammoPrefab = null;
	}

	public virtual bool HasAmmo() {
		return (Mortar.ammoPrefab != null);
	}

	public virtual bool Fire() {
		if (time > Time.time) {
			return false;
		}
		// The deadline is truncated to int: at Time.time 10.7 with a 2 s delay it becomes 12, not
		// 12.7.
		time = (int)(Time.time + shootDelay);
		// The damage factor lives in a static on the ball class, so it is set just before spawning
		// each ball.
		CannonBall_Mortar.damageMul = damageMul;
		GameObject b = (GameObject)Instantiate(ammoPrefab, pos.position, Quaternion.identity);
		// The yaw offset cycles through -2..+2 degrees and the pitch through -66, -64 and -62,
		// driven by the shared shot count.
		b.transform.eulerAngles = new Vector3(0, ship.transform.eulerAngles.y + ship.GetMortarAngle() - 2 + fired % 5, 0);
		b.transform.localEulerAngles = new Vector3(-66 + fired % 3 * 2, b.transform.localEulerAngles.y, 0);
		fired += 1;
		GameObject s = (GameObject)Instantiate(shoot, pos.position, pos.rotation);
		s.transform.parent = transform;
		// The muzzle effect follows the mortar and is removed after 11 seconds.
		Destroy(s, 11);
		return true;
	}

	public virtual void NetFire() {
		// Clearing the deadline forces a networked shot past the local cooldown.
		time = 0;
		Fire();
	}

	public virtual void DestroyNow() {
		// Deactivating first hides the object at once, because Destroy only takes effect later.
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
