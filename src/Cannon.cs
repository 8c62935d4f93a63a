/*
 * Runs one ship gun: LoadAmmo stores a ball prefab, and Fire consumes it, waits the cannon's
 * delay, then spawns one or two balls and a muzzle effect. The damage multiplier reaches the balls
 * through the static CannonBall.damageMul, set just before each Instantiate. DestroyNow,
 * MakeDestroyed and FlyAway deal with losing the cannon, and the exist flag stops a Fire that is
 * still waiting.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Cannon: MonoBehaviour {
	bool exist = true;
	
	public GameObject destroyed;

	public Transform pos;
	public GameObject shoot;
	public GameObject shootDistant;
	public GameObject shootLow;
	public GameObject shootLow2;
	public float addAngle;
	public bool lowResShoot;
	

	GameObject ammoPrefab;
	float myZ;

	float damageMul = 1f;
	float delay = 0;
	[NonSerialized]
	public static bool even;
	[NonSerialized]
	static GameObject cannonExpl;
	[NonSerialized]
	static GameObject waterExpl;

	public void Awake() {
		// The muzzle marker is used only for its position.
		pos.gameObject.SetActive(false);
		if(!shoot || !shootLow || !shootDistant) Debug.LogError("Cannon has no shoot particle " + gameObject.name);
	}

	public void SetDelay(float a) { delay = a; }

	public void SetDamageMul(float a) { damageMul = a; }

	public void Start() {
		myZ = transform.localPosition.z;
	}
	
	public void LoadAmmo(GameObject ball) {
		ammoPrefab = ball;
	}
	
	public void Unload() {
		ammoPrefab = null;
	}
	
	public bool HasAmmo() {
		return ammoPrefab != null;
	}
	
	/// <summary>
	/// The ammo is cleared before the delay, so a second call during the wait fires nothing.
	/// </summary>
	public IEnumerator Fire(float angle, bool ammoDouble) {
		if(!ammoPrefab)	yield break;

		GameObject ball = ammoPrefab;
		ammoPrefab = null;

		yield return new WaitForSeconds(delay);
		// Stops if the cannon was destroyed or sent flying during the delay.
		if(!exist)	yield break;

		even = !even;
		GameObject prefab;
		if(lowResShoot) {
			if(even) {
				prefab = shootLow;
			} else {
				prefab = shootLow2;
			}
		} else {
			// Beyond 200 units from the camera (compared squared) the distant effect is used.
			float dist = (CameraMovement.t.position - transform.position).sqrMagnitude;
			if(dist > 200*200) {
				prefab = shootDistant;
			} else {
				prefab = shoot;
			}
		}
		
		int k = 1;
		// Double ammo spawns two balls and forces the angle to -1.
		if(ammoDouble) {
			k = 2;
			angle = -1;
		}
		// Set before Instantiate because CannonBall.Awake reads it during that call.
		CannonBall.damageMul = damageMul;
		GameObject ammo = ball;
		for(int i=0; i<k; i++) {
			// Each ball is made from the ammo prefab. The smoke uses the rotation of the last ball.
			ball = (GameObject)Instantiate(ammo, pos.position + transform.forward*5, transform.parent.rotation);
			Vector3 rot = ball.transform.localEulerAngles;
			// Pitch is -angle plus jitter of ±0.5 plus the cannon's world height: angle 5 at y = 2
			// gives about -3.
			rot.x = -angle + UnityEngine.Random.Range(-0.5f, 0.5f) + transform.position.y;
			ball.transform.localEulerAngles = rot;
			
			Vector3 rot2 = ball.transform.localEulerAngles;
			rot2.y = ball.transform.localEulerAngles.y + addAngle;
			ball.transform.localEulerAngles = rot2;
		}
		GameObject f = (GameObject)Instantiate(prefab, pos.position, ball.transform.rotation);
		// The effect is parented only while the cannon is active and is removed after 11 seconds.
		if(gameObject.activeInHierarchy) f.transform.parent = transform;
		Destroy(f, 11);
	}

	public void DestroyNow() {
		exist = false;
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	/// <summary>
	/// Returns null when no destroyed prefab is assigned.
	/// </summary>
	public GameObject MakeDestroyed() {
		GameObject m;
		if(destroyed) {
			GameObject m2 = (GameObject)Instantiate(destroyed, transform.position, transform.rotation);
			m2.transform.parent = transform.parent;
			m2.transform.localScale = transform.localScale;
			m = m2;
		} else {
			m = null;
		}
		return m;
	}

	//fly up and burn
	public IEnumerator FlyAway() {
		// A cannon with a destroyed prefab just vanishes after the explosion; otherwise it is
		// detached and flies with gravity of 15 units/s² until it falls to y = 0, where a splash
		// is spawned.
		exist = false;
		GetComponent<Renderer>().enabled = true;
		// The effect prefabs are loaded once and cached in static fields.
		if(!cannonExpl)	cannonExpl = (GameObject)Resources.Load("ExplCannon");
		if(!waterExpl)	waterExpl = (GameObject)Resources.Load("ExplWater");
		Destroy((GameObject)Instantiate(cannonExpl, transform.position + Vector3.up, transform.rotation), 5);
		if(destroyed) {
			gameObject.SetActive(false);
			Destroy(gameObject);
		} else {
			transform.parent = null;
			transform.localScale = transform.localScale*1.2f;
			Vector3 rot = new Vector3(UnityEngine.Random.Range(100, 200), UnityEngine.Random.Range(100, 200), UnityEngine.Random.Range(100, 200));
			Vector3 speed = new Vector3(UnityEngine.Random.Range(-10, 10),UnityEngine.Random.Range(15, 20),UnityEngine.Random.Range(-10, 10));
			while(transform.position.y > 0) {
				transform.position += speed*Time.deltaTime;
				transform.Rotate(rot*Time.deltaTime);
				speed.y -= 15*Time.deltaTime;
				yield return null;
			}
			Vector3 v = transform.position;
			v.y = 0.3f;
			transform.position = v;
			Destroy((GameObject)Instantiate(waterExpl, transform.position, Quaternion.identity), 3);
			Destroy(gameObject);
		}
	}
} // class Cannon
