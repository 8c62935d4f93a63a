/*
 * A floating explosive barrel, spawned from one of three lazily cached prefabs. Start either drops
 * it onto the water at once or throws it in a ballistic arc. On landing, an oil barrel turns into
 * its fx object, and other barrels bob on the surface. A ship or cannonball touching it after the
 * arming delay makes it explode. Multiplayer peers are told through MultiplayerGame, and barrels
 * are tracked in ShipsManager by their multiplayer ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BarrelTrap : MonoBehaviour {
	[System.NonSerialized]
	static public UnityEngine.GameObject prefab, prefabExtra, prefabOil;
	static UnityEngine.GameObject expl, waterExpl;
	
	public float damage = 10;
	public GameObject fx, warning;
	public bool oil = false; 
	
	bool readyBum = false, readySwim = false;
	float offset = 5;
	
	private bool isClient;
	private int multiplayerID;

	/// <summary>
	/// Loads the prefab from Resources on first use and caches it in the static field.
	/// </summary>
	static public UnityEngine.GameObject Prefab() {
		if(!BarrelTrap.prefab)
			BarrelTrap.prefab = (GameObject) Resources.Load("Barrel_Trap");
		return BarrelTrap.prefab;
	}
	
	static public UnityEngine.GameObject PrefabExtra() {
		if(!BarrelTrap.prefabExtra)
			BarrelTrap.prefabExtra = (GameObject) Resources.Load("Barrel_Trap_Extra");
		return BarrelTrap.prefabExtra;
	}
	
	static public UnityEngine.GameObject PrefabOil() {
		if(!BarrelTrap.prefabOil)
			BarrelTrap.prefabOil = (GameObject) Resources.Load("Barrel_Trap_Oil");
		return BarrelTrap.prefabOil;
	}
	
	public virtual IEnumerator Start ()
	{
		if(!BarrelTrap.expl)
			BarrelTrap.expl = (GameObject) Resources.Load("ExplBarrel");
		if(!BarrelTrap.waterExpl)
			BarrelTrap.waterExpl = (GameObject) Resources.Load("ExplWater");
		if(warning)
			warning.SetActive(false);
		if(fx)
			fx.SetActive(false);
		// NoFly must be called before Start runs for the flight to be skipped.
		if(noFly) EndFly();
		else StartCoroutine(FlyAway());
		yield return new WaitForSeconds(1f);
		// OnTriggerEnter ignores contacts until this flag is set, one second after start.
		readyBum = true;
	}
	
	public virtual void BumWater ()
	{
		Vector3 v = transform.position;
		v.y = 0.3f;
		// Splash effect at water height, destroyed after 3 seconds.
		UnityEngine.Object.Destroy(Instantiate(waterExpl, v, Quaternion.identity) as GameObject, 3);
	}
	
	public virtual void Hit ()
	{
	}
	
	public virtual void Bum ()
	{
		Object.Destroy((GameObject)Instantiate(expl, transform.position + Vector3.up * 2, Quaternion.identity), 3f);
		Object.Destroy(gameObject);
		// Removes the barrel from the ShipsManager registry that InitMultiplayer added it to.
		ShipsManager.RemoveBarrel(this);
	}
	
	public virtual void Update ()
	{
		if(readySwim) {
			// Bobs 0.15 units around y = 0. The random offset set in EndFly gives each barrel its
			// own phase.
			float y = 0.15f * Mathf.Sin(1.8f * Time.time + offset);
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
			// Keeps fx at height 0.1 while the barrel moves.
			fx.transform.position = new Vector3(fx.transform.position.x, 0.1f, fx.transform.position.z);
		}
	}
	
	public bool noFly = false;
	public virtual void NoFly ()
	{
		noFly = true;
	}

	public virtual IEnumerator FlyAway ()
	{
		Vector3 rot = new Vector3(Random.Range(100, 200),Random.Range(100, 200),Random.Range(100, 200));
		// Launch velocity is 10 forward, 10 up and a random ±2 sideways. Gravity of 15 per second
		// is applied below.
		Vector3 speed = transform.forward * 10f + new Vector3(0.0f, 10f, 0.0f) + transform.right * Random.Range(-2f, 2f);
		while (transform.position.y > 0) {
			transform.position += speed * Time.deltaTime;
			transform.Rotate(rot * Time.deltaTime);
			speed.y -= 15f * Time.deltaTime;
			yield return null;
		}
		// An oil barrel is replaced by an active copy of fx at the surface, and the barrel itself
		// is destroyed.
		if(oil) {
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			GameObject obj = (GameObject)Instantiate(fx, transform.position, Quaternion.identity);
			obj.SetActive(true);
			Object.Destroy(gameObject);
			ShipsManager.RemoveBarrel(this);
		} else {
			Object.Destroy((GameObject)Instantiate(waterExpl, transform.position, Quaternion.identity), 3f);
			EndFly();
		}
	}
	
	public virtual void EndFly ()
	{
		transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		readySwim = true;
		offset = Random.Range(0, 3f);
		fx.SetActive(true);
		warning.SetActive(true);
		warning.SendMessage("Init");
 		// Turns physics on once the barrel is floating.
 		this.rigidbody.isKinematic = false;
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		if(!readyBum) return;
		Ship_Collision sc = (Ship_Collision)other.gameObject.GetComponent(typeof(Ship_Collision));
		if(sc) {
			CannonBall.hitPos = this.transform.position;
			// Only a ship that is not a multiplayer client explodes the barrel and takes hull
			// damage. The true argument tells peers that a ship was hit.
			if(!sc.GetShip().IsMultiplayerClient()) {
				Bum();
				sc.Hit(damage, hpType.hull);
				if(MultiplayerGame.instance)
					MultiplayerGame.instance.OnExplodedBarrelTrap(this, true);
			}
		} else {
			// A cannonball destroys both itself and the barrel.
			CannonBall cb = (CannonBall)other.gameObject.GetComponent(typeof(CannonBall));
			if(cb) {
				cb.Bum();
				Bum();
				if(MultiplayerGame.instance)
					MultiplayerGame.instance.OnExplodedBarrelTrap(this, false);
			}
		}
	}
	
	public virtual void InitMultiplayer (bool client, int barrelMultiplayerID)
	{
		this.isClient = client;
		this.multiplayerID = barrelMultiplayerID;
		ShipsManager.AddBarrel(this);
	}
	
	public virtual int GetMultiplayerID() {
		return multiplayerID;
	}

	public virtual void OnRemoteExploded(bool bumWater)
	{
		// Replays an explosion reported by a peer, with an optional water splash.
		if(bumWater) BumWater();
		Bum();
	}
}
