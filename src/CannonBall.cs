/*
 * Runs a projectile fired by Cannon: Awake scales damage by the static damageMul, Start launches
 * it forward at 80, and the first trigger contact damages a Ship_Collision and explodes. It
 * splashes below y = -1. Before each hit it stores hitPos and hitDir in statics for the ship to
 * read.
 */
using UnityEngine;
using System;

[Serializable]
public class CannonBall: MonoBehaviour {
	public hpType type;
	public float damage = 10;
	public GameObject waterExpl;
	public GameObject expl;
	public GameObject sailExpl;
	
	float rot = 0;

	[NonSerialized]
	public static float damageMul = 1f;

	[NonSerialized]
	public static Vector3 hitPos;
	[NonSerialized]
	public static Vector3 hitDir;

	public void Awake() {
		damage *= damageMul; 
	}
	
	public void Start() {
		rigidbody.velocity = transform.forward*80;
		// Velocity was already set in world space, so turning toward the camera changes only the
		// orientation.
		if(CameraMovement.zoomTo == null)
			transform.LookAt(CameraMovement.t);
		if(type == hpType.sail) {
			// Sail shot spins at 555..999 degrees per second; Range(0,2) yields 0 or 1, picking
			// the sign.
			rot = UnityEngine.Random.Range(555,999);
			if(UnityEngine.Random.Range(0,2) > 0) rot *= -1;
		}
	}
	bool exit;
	public void Update() {
		if(transform.position.y < -1) {
			BumWater();
		}
		if(type == hpType.sail) {
			transform.Rotate(0, 0, Time.deltaTime*rot);
		} else {
			// Non-sail damage decays by half of itself per second of frame time, about 61% left
			// after one second.
			damage -= Time.deltaTime*damage/2;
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
		// Only the first trigger contact counts, even if more arrive before the object is
		// destroyed.
		if(exit) return;
		exit = true;
		Ship_Collision ship = (Ship_Collision)other.gameObject.GetComponent(typeof(Ship_Collision));
		if(ship) {
			// Set before Hit so the ship can read where and from which direction it was struck.
			hitPos = transform.position;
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
} // class CannonBall
