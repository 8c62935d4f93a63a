/*
 * Manages one side's row of cannons on a ship: loading them from the ship's ammo cargo, counting
 * down a reload delay scaled by crew speed, firing every live cannon with staggered smoke, and
 * destroying and repairing single guns. In cannon, a removed gun leaves a null slot; cannonsCopy
 * holds an inactive gun that can refill that slot, and cannonsDest holds the wreck shown
 * meanwhile. Init must run first, since it sets ship and allocates these parallel arrays. Load
 * takes ammo out of cargo and Unload puts it back, so changing the ammo type or double shot
 * unloads before loading.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CannonBattery : MonoBehaviour
{
	public batteryDirection dir;
	private Ship ship;
	public eCargo ammoType = eCargo.ball;
	/// <summary>
	/// Shared by all batteries and indexed by ammo type 0–3; Init loads any missing entry.
	/// </summary>
	static private GameObject[] ammo;
	static private GameObject bigSmoke;
	
	public Cannon[] cannon;
	public float size = 6;
	public float center = 0;
	public bool doubleAmmo;
	private float maxDelay = 10;
	/// <summary>
	/// Update counts delay down to zero and Load resets it to maxDelay, so LoadPercent goes from 0
	/// just after loading to 1 when ready; the starting 3 reads as 0.7.
	/// </summary>
	private float delay = 3;
	
	private bool hidden;
	/// <summary>
	/// Cannons filled by the last Load; while this is zero the reload timer does not advance.
	/// </summary>
	private int cannonsCount = 3;
	
	private bool noAmmo;
	
	public float GetAngleOffset()
	{
		return size * 0.2f;
	}
	
	/// <summary>
	/// Mirrors the battery to the left side. The cannons are unparented first, so moving the
	/// battery to -x and turning it 180° does not carry them along; they are then reattached, and
	/// their local z and x/y angles are mirrored.
	/// </summary>
	public void FlipX()
	{
		dir = batteryDirection.left;
		
		Component[] comps = gameObject.GetComponentsInChildren(typeof(Cannon));
		cannon = new Cannon[comps.Length];
		for (int i = 0; i < comps.Length; i++)
			cannon[i] = (Cannon)comps[i];
		
		foreach (Cannon c in cannon)
		{
			c.transform.parent = null;
		}
		
		Vector3 vec = transform.localPosition;
		vec.x = transform.localPosition.x * -1;
		transform.localPosition = vec;
		
		transform.Rotate(0, 180, 0);
		
		foreach (Cannon c in cannon)
		{
			c.transform.parent = transform;
			
			
			vec = c.transform.localPosition;
			vec.z = c.transform.localPosition.z * -1;
			c.transform.localPosition = vec;
			
			
			vec = c.transform.localPosition;
			vec.z = c.transform.localPosition.z + transform.localPosition.x * 2;
			c.transform.localPosition = vec;
			
			c.transform.Rotate(0, 180, 0);
			
			
			vec = c.transform.localEulerAngles;
			vec.x = c.transform.localEulerAngles.x * -1;
			c.transform.localEulerAngles = vec;
			
			
			vec = c.transform.localEulerAngles;
			vec.y = c.transform.localEulerAngles.y * -1;
			c.transform.localEulerAngles = vec;
		}
	}
	
	private Cannon[] cannonsCopy;
	private GameObject[] cannonsDest;
	
	/// <summary>
	/// Only the first live cannon is removed. A clone is kept in cannonsCopy, unless that slot
	/// already has one, so HealCannon can refill the slot; the wreck object goes into cannonsDest.
	/// </summary>
	public void RemoveOneCannon()
	{
		for (int i = 0; i < cannon.Length; i++)
		if (cannon[i])
		{
			if (!cannonsCopy[i])
			{
				cannonsCopy[i] = Instantiate(cannon[i], cannon[i].transform.position, cannon[i].transform.rotation) as Cannon;
				cannonsCopy[i].transform.parent = cannon[i].transform.parent;
				cannonsCopy[i].gameObject.SetActive(false);
			}
			
			cannonsDest[i] = cannon[i].MakeDestroyed();
			cannon[i].DestroyNow();
			cannon[i] = null;
			break;
		}
	}
	
	/// <summary>
	/// Sets up the battery on its ship with the given number of cannons; the others are kept as
	/// hidden copies that repairs restore. -1 (the catalogue scan) keeps every cannon and loads none.
	/// </summary>
	public void Init(Ship s, int guns)
	{
		ship = s;
		if (ammo == null)
			ammo = new GameObject[4];
		for (int i = 0; i < 4; i++)
			if (!ammo[i])
				ammo[i] = (GameObject)Resources.Load("Ball_" + (eCargo)i);
		if (cannon == null || cannon.Length == 0)
		{
			Component[] comps = gameObject.GetComponentsInChildren(typeof(Cannon));
			cannon = new Cannon[comps.Length];
			for (int i = 0; i < comps.Length; i++)
				cannon[i] = (Cannon)comps[i];
		}
		cannonsCopy = new Cannon[cannon.Length];
		cannonsDest = new GameObject[cannon.Length];
		// Example: guns = 2 with four cannons leaves slots 0 and 1 live and keeps cannons 2 and 3
		// deactivated as copies, ready to be added back by repairs.
		for (int i = 0; i < cannon.Length; i++)
			if (guns >= 0 && i >= guns && cannon[i])
			{
				cannonsCopy[i] = cannon[i];
				cannon[i].gameObject.SetActive(false);
				cannon[i] = null;
			}
		if (guns >= 0)
			Load();
	}
	
	public void HideCannons()
	{
		hidden = true;
		renderer.enabled = false;
	}
	
	public void ShowCannons()
	{
		hidden = false;
		renderer.enabled = true;
	}
	
	public void Update()
	{
		// Double shot slows reloading to 70% speed.
		if (delay > 0)
		if (cannonsCount > 0)
		{
			float m = 1;
			if (doubleAmmo) m = 0.7f;
			delay -=  Time.deltaTime * ship.CrewLoadCannonSpeed() * m;
		}
	}
	
	public bool Ready()
	{
		return (delay <= 0);
	}
	
	public float LoadPercent()
	{
		// Example: delay 4 with maxDelay 10 gives 0.6.
		return 1 - delay / maxDelay;
	}
	
	public int GetExistingCannons()
	{
		int w = 0;
		
		foreach (Cannon c in cannon)
		if (c) w++;
		
		return w;
	}
	
	public int GetCannonsCount()
	{
		return cannonsCount;
	}
	
	/// <summary>
	/// Value passed to Cannon.Fire for each ammo type index 0–3.
	/// </summary>
	private float[] angle = {5, 14, 1.5f, 2};
	
	public void SetDouble(bool val)
	{
		if (doubleAmmo == val) return;
		// Double shot exists only for plain balls; other ammo leaves the setting unchanged.
		if (ammoType != eCargo.ball) return;
		
		if (ammoType == eCargo.ball)
			Unload();
		
		doubleAmmo = val;
		
		if (ammoType == eCargo.ball)
			Load();
	}
	
	public bool IsDouble()
	{
		return (doubleAmmo && ammoType == eCargo.ball);
	}
	
	public void SetAmmo(eCargo a)
	{
		if (ammoType == a) return;
		
		Unload();
		ammoType = a;
		Load();
	}
	
	public bool NoAmmo()
	{
		return noAmmo;
	}
	
	public eCargo GetAmmo()
	{
		return ammoType;
	}
	
	public void NextAmmo()
	{
		Unload();
		
		// Unloading first returns the current ammo to cargo. The next three types are then tried
		// in cyclic order, and the first with at least two units is taken; if none has two, the
		// current type is kept. Example: from type 3 it checks 0, 1, then 2.
		int t = (int)ammoType;
		ammoType = (eCargo)((t + 1) % 4);
		
		if (ship.GetCargoCount((int)ammoType) < 2)
		{
			ammoType = (eCargo)((t + 2) % 4);
			if (ship.GetCargoCount((int)ammoType) < 2)
			{
				ammoType = (eCargo)((t + 3) % 4);
				if (ship.GetCargoCount((int)ammoType) < 2)
				{
					ammoType = (eCargo)((t + 0) % 4);
				}
			}
		}
		
		Load();
	}
	
	public void Unload()
	{
		int mul;
		// A double-loaded cannon held two units, so two are returned.
		if (IsDouble()) mul = 2; else mul = 1;
		
		foreach (Cannon c in cannon)
			if (c && c.HasAmmo())
			{
				c.Unload();
				ship.AddAmmo((int)ammoType, mul);
			}
	}
	
	public void Load()
	{
		// In a base or town nothing is loaded, and delay and cannonsCount keep their values.
		if (Player.IsInBaseOrTown())
		return;
		
		delay = maxDelay;
		cannonsCount = 0;
		
		int mul;
		if (IsDouble()) mul = 2; else mul = 1;
		
		noAmmo = true;
		// Cannons are filled in array order while cargo lasts; once stock drops below mul the rest
		// stay empty, and noAmmo stays true only if none was filled.
		foreach (Cannon c in cannon)
		if (c)
		if (ship.GetCargoCount((int)ammoType) >= mul)
		{
			cannonsCount++;
			c.LoadAmmo(ammo[(int)ammoType]);
			ship.AddAmmo((int)ammoType, -mul);
			noAmmo = false;
		}
	}
	
	public void NetFire()
	{
		// Clears the timer so Fire's readiness check passes.
		this.delay = 0;
		StartCoroutine(this.Fire());
	}
	
	public IEnumerator Fire()
	{
		// Fire runs as a coroutine; an unready call ends at once without firing.
		if (!Ready()) yield break;
		
		foreach (Cannon c in cannon)
		if (c)
			StartCoroutine(c.Fire(angle[(int)ammoType], IsDouble()));
		
		// Reloading right after the shot resets delay, so the next volley waits a full reload.
		Load();
		
		if (!bigSmoke)
			bigSmoke = (GameObject)Resources.Load("Shoot_BigSmoke");
		
		// Smoke puffs sit at the centres of num/2 equal segments along the battery, 0.4 s apart.
		// Example: size 24 gives num 6 and offsets of -8, 0 and +8 from center; size 6 gives one
		// puff at center.
		int num = (int)(size / 12 + 1);
		num *= 2;
		
		float div = 1.0f / num;
		Quaternion quat = Quaternion.LookRotation(Vector3.up);
		for (int i = 1; i <= num; i += 2)
		{
				yield return new WaitForSeconds(0.4f);
				Vector3 vec = transform.position + transform.forward * 10 + transform.right * (center - size / 2 + size * i * div);
				vec.y = 5;
				Destroy((GameObject)Instantiate(bigSmoke, vec, quat), 9.5f);
		}
	}
	
	public bool Hit()
	{
		if (cannon == null) return false;
		if (cannon.Length < 1) return false;
		
		// A random slot is picked, so a hit on an already empty slot does nothing and returns
		// false.
		int index = UnityEngine.Random.Range(0, cannon.Length);
		
		if (cannon[index])
		{
			if (!cannonsCopy[index])
			{
				cannonsCopy[index] = Instantiate(cannon[index], cannon[index].transform.position, cannon[index].transform.rotation) as Cannon;
				cannonsCopy[index].transform.parent = cannon[index].transform.parent;
				cannonsCopy[index].gameObject.SetActive(false);
			}
			
			// Only a loaded cannon lowers the loaded count; the other loaded cannons can still fire.
			if (cannon[index].HasAmmo())
				cannonsCount--;
			
			cannonsDest[index] = cannon[index].MakeDestroyed();
			StartCoroutine(cannon[index].FlyAway());
			cannon[index] = null;
			
			gameObject.SendMessage("MergeMeshNow");
			return true;
		}
		return false;
	}
	
	public void HealAllCannons()
	{
		// Refills every empty slot that has a stored copy, removing its wreck first; slots without
		// a copy stay empty. Restored guns get ammo only on the next Load.
		for (int i = 0; i < cannon.Length; i++)
		if (!cannon[i])
		if (cannonsCopy[i])
		{
			if (cannonsDest[i])
			{
				cannonsDest[i].SetActive(false);
				Destroy(cannonsDest[i]);
				cannonsDest[i] = null;
			}
			cannon[i] = cannonsCopy[i];
			cannonsCopy [i] = null;
			cannon[i].gameObject.SetActive(true);
		}
		
		gameObject.SendMessage("MergeMeshNow");
	}
	
	public bool HealCannon()
	{
		// Works like HealAllCannons but stops after the first refilled slot and reports whether
		// one was found.
		for (int i = 0; i < cannon.Length; i++)
		if (!cannon[i])
		if (cannonsCopy[i])
		{
			if (cannonsDest[i])
			{
				cannonsDest[i].SetActive(false);
				Destroy(cannonsDest[i]);
				cannonsDest[i] = null;
			}
			cannon[i] = cannonsCopy[i];
			cannonsCopy [i] = null;
			cannon[i].gameObject.SetActive(true);
			gameObject.SendMessage("MergeMeshNow");
			return true;
		}
		return false;
	}
	
	public float GetRange()
	{
		// Double shot cuts ball range from 120 to 40; ammo types outside the switch keep 100.
		float range = 100;
		
		switch (ammoType)
		{
		case eCargo.chainball: range = 80; break;
		case eCargo.crewball: range = 50; break;
		case eCargo.explball: range = 70; break;
		case eCargo.ball:
			if (doubleAmmo)
				range = 40;
			else
				range = 120;
		break;
		}
		
		return range;
	}
}
