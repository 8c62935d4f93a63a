/*
 * Handles a fort shot like CannonBall, but faster, at 100, and with its collider switched off for
 * the first second, so contacts just after spawning do not count. It splashes below y = 0 and has
 * no spin or damage decay. Only the first trigger contact damages a Ship_Collision.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CannonBall_Fort: MonoBehaviour {
	public hpType type;
	public float damage = 10;
	public GameObject waterExpl;
	public GameObject expl;
	public GameObject sailExpl;
	SphereCollider sc;
	float rot = 0;

	[System.NonSerialized]
	public static float damageMul = 1f;

	[System.NonSerialized]
	public static Vector3 hitPos;
	[System.NonSerialized]
	public static Vector3 hitDir;

	public void Awake() {
		damage *= damageMul; 
		sc = (SphereCollider)GetComponent(typeof(SphereCollider));
		// Collider stays off until Start re-enables it after one second.
		sc.enabled = false;
	}
	
	public IEnumerator Start() {
		GetComponent<Rigidbody>().velocity = transform.forward*100;
		// Unlike CannonBall, it always faces the camera, even with a spyglass target set.
		transform.LookAt(CameraMovement.t);
		yield return new WaitForSeconds(1f);
		sc.enabled = true;
	}
	bool exit;
	public void Update() {
		if(transform.position.y < 0) {
			BumWater();
		}
	}
	
	//bum water
	public void BumWater() {
		Vector3 pos = transform.position;
		pos.y = 0.3f;
		Destroy((GameObject)Instantiate(waterExpl, pos, Quaternion.identity), 2.9f);
		Destroy(gameObject);
	}
	
	public void Bum() {
		Destroy((GameObject)Instantiate(expl, transform.position, Quaternion.identity), 3);
		Destroy(gameObject);
	}
	
	public void BumSail() {
		Destroy((GameObject)Instantiate(sailExpl, transform.position, Quaternion.identity), 3);
		Destroy(gameObject);
	}

	public void OnTriggerEnter(Collider other) {
		// Guards against several trigger contacts arriving before the object is destroyed.
		if(exit) return;
		exit = true;
		Ship_Collision ship = (Ship_Collision)other.gameObject.GetComponent(typeof(Ship_Collision));
		if(ship) {
			// The last hit position is also handed to CannonBall.hitPos, which the ship reads.
			CannonBall.hitPos = hitPos = transform.position;
			hitDir = transform.forward;
			ship.Hit(damage, type);
			if(ship.type == hpType.sail) {
				BumSail();
			} else {
				Bum();
			}
		} else {
			Bum();
		}
	}
} // class CannonBall_Fort
