/*
 * Simulates one sailing ship as a Unity component. Each frame, Update folds or sets the sails,
 * turns the ship by rudder and sail imbalance, and sets the rigidbody velocity from wind force
 * minus drag along the heading. Hit routes damage by type into the hull, sail and crew counters
 * kept in the Manifest. When either hull side reaches zero the ship sinks or is removed, and low
 * crew makes it strike or explode. Cannon batteries live in a four-slot array indexed by
 * batteryDirection, and their counts are copied back into the manifest after every change. For
 * multiplayer, local actions set net flags that GetPacketEvents and GetPacketPosition turn into
 * comma-separated strings, and SetPacketEvents and SetPacketPosition parse them on the other side.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ship : MonoBehaviour {
	/// <summary>
	/// Most state lives here and is read or written in place: hull per side, sail per sector, crew,
	/// hold cargo, upgrades and gun counts. Start reads it two frames after the ship starts, so it
	/// must be set by then, for example through AddManifest.
	/// </summary>
	public Manifest manifest;
	public int radarColor = -1;
	public eParty party;
	
	/// <summary>
	/// Set only by SetPacketPosition. While true, Update turns toward angleFromNet and slides
	/// toward posFromNet.
	/// </summary>
	public bool updateFromNet;
	public float angleFromNet;
	public Vector3 posFromNet = Vector3.zero;
	/// <summary>
	/// These are pending outgoing events. GetPacketEvents reads and resets them. A netFireDir of -1
	/// means no battery, 5 means all batteries, and a netAmmo of -1 means no ammo change.
	/// </summary>
	public bool netFire;
	public int netFireDir = -1;
	public int netAmmo = -1;
	public bool netDouble;
	public bool netFireMortar;
	/// <summary>
	/// Starts true so the first event packet also carries the full crew, hull and sail values.
	/// </summary>
	public bool netHit = true;
			
	public	Transform	hull;
	public	Renderer	hullForDestruction;
	public 	Renderer 	hullForDestructionLeft;
	/// <summary>
	/// Rudder deflection. SetStern clamps it to ±38 and SternAdd to ±60, and Update lets it decay
	/// toward zero.
	/// </summary>
	public	float 		stern = 0;
	/// <summary>
	/// Hull extent. It scales the turn rate, the roll, the shadow and the repaint price. Awake
	/// overwrites it from the hull mesh bounds.
	/// </summary>
	public	Vector3		sizeV = new Vector3(5,5,5);
	public	GameObject	sinkingFX;
	/// <summary>
	/// Hull roll in degrees, written to the hull's local z angle every frame.
	/// </summary>
	public	float		pitch;
	public	int			multiplayerID;
	
	public	eShipMode 	mode = eShipMode.sail;
	
	/// <summary>
	/// Four slots indexed by batteryDirection. From InitBatteries and HitHull, slot 0 is the right
	/// side, 1 is the mirrored left side, 2 is hit from ahead and 3 from astern.
	/// </summary>
	CannonBattery[]		battery;
	/// <summary>
	/// Damage measured in whole sails: the lost fraction of capacity times that sector's sail
	/// count.
	/// </summary>
	public float[]		sailDamage = new float[2]; //[0] = front, [1] = back
	int[]				sailsCount = new int[2];  //[0] = front, [1] = back
	
	private float 		sailArea = 0;
	
	float 				turn = 5;
	bool				usesRum = false;
	
	/// <summary>
	/// x is the wind factor with the wind behind or abeam, y is the factor near the dead angle, and
	/// z scales rudder power. AddManifest replaces the defaults.
	/// </summary>
	Vector3 			speed = new Vector3(1,0.8f,1);
	public	eSailState	sailState = eSailState.none;
	
	/// <summary>
	/// Fold amounts from 0, furled, to 1, fully set. Index 0 is front, 1 is back and 2 is the lower
	/// sails driven by mode.
	/// </summary>
	float[] 			sailFold = new float[3];

	float				currentSpeed = 0;
	/// <summary>
	/// Cosine threshold for heading too close to the wind. Start replaces both values with the ones
	/// from ShipData.
	/// </summary>
	public float			deadAngleCos = 0.95f;
	public float			deadAngle = 0.2f;
	float			timeOffset;
	
	/// <summary>
	/// Static caches shared by every ship, holding 32 slots each indexed by color id, filled lazily
	/// by SetColor.
	/// </summary>
	private static Material[]			hullColor = null ;
	private static Material[]			cabinColor = null;
	
	private static GameObject			shadowPrefab;
	private GameObject					shadow;
	private static GameObject 			fireOnWater;
	
	public GameObject					screams;
	
	/// <summary>
	/// A single static flag for all ships. Any Start clears it.
	/// </summary>
	private static bool					immune = false;
	
	/// <summary>
	/// Rotating offset so that RepairCannons does not always begin with the same battery.
	/// </summary>
	private	int							lastRepairStartCannon = 0;
		
	private	Mortar						mortar;
	
	public Transform			head;
	
	public float				turnSpeed;
	public float				drag;
	public float				windForce;
	public float				newSpeed;
	public bool					anchored;
	
	/// <summary>
	/// Direction of roll while sinking, +1 or -1, chosen in Sink from which hull side broke.
	/// </summary>
	private int					sinkingRotation = 1;
	private float				sinkingSpeed;
	private bool				sinking;
	
	/// <summary>
	/// Set by InitMultiplayer. It turns off the cannon losses from hull hits and the missionDamage
	/// tally.
	/// </summary>
	private bool				isMultiplayer;
	//################################################################################
	public static void SetImmune(bool a) {
		immune = a;
	}
	
	/// <summary>
	/// Static and shared, so one ship's screams or collision can delay another's. The start value
	/// of -100 lets the first event play at once.
	/// </summary>
	static float soundTime = -100;
	
	/// <summary>
	/// Checks the hull placement, measures the hull, builds a mirrored left hull half, finds or
	/// creates the head marker and limits the rigidbody to planar motion.
	/// </summary>
	public virtual void Awake () {
	
			
		if(hull.localPosition.z!=0)
			Debug.LogError("Hull pos not 0: "+gameObject.name);
		
		mode = eShipMode.sail;
		sailDamage = new float[2];
		sailsCount = new int[2];
		
		
		if(hull.localScale!=Vector3.one)
				Debug.LogError("Hull scale !=1 "+gameObject.name);
		
		if(barrelPos) barrelPos.renderer.enabled = false;


		Mesh mesh;
		if(hullForDestruction)
		{
			// The mesh is one side only, so x is doubled to span both halves. For example, bounds
			// x of 3 at scale 1 gives sizeV.x of 6.
			mesh = ((MeshFilter)hullForDestruction.gameObject.GetComponent(typeof(MeshFilter))).mesh;
			sizeV = mesh.bounds.size;
			sizeV.x *= 2 * hullForDestruction.transform.localScale.x;
			sizeV.y *= hullForDestruction.transform.localScale.y;
			sizeV.z *= hullForDestruction.transform.localScale.z;
			
			// Mirroring runs only when the name does not end in ')'. Unity gives instantiated
			// copies names ending in "(Clone)", so copies skip this step.
			if(name[name.Length-1] != ')')
			{
				// The copy gets a negated x scale to become the left half. It is parented under
				// the right half so that it follows it.
				GameObject b = (GameObject)Instantiate(hullForDestruction.gameObject, hullForDestruction.transform.position, hullForDestruction.transform.rotation);
					Vector3 v = b.transform.localScale;
					v.x = b.transform.localScale.x*-1;
					b.transform.localScale = v;
					
				b.transform.parent = hullForDestruction.transform;
				hullForDestructionLeft = b.renderer;
				
									
			}
						
		}
		else
		{
			// Fallback size when there is no destructible hull renderer.
			sizeV = new Vector3(5,3,5);
		}
		
		
		head = hull.Find("Head");
		if(!head)
		{
			GameObject obj = new GameObject();
			head = obj.transform;
			head.parent = hull;
			// A generated head sits 0.3 of the width toward -x and 0.55 of the height up from the
			// hull origin.
			head.position = hull.position + new Vector3(sizeV.x * (-0.3f), sizeV.y * (0.55f), 0 );
			Debug.Log("Head not found: "+gameObject.name);
		}
		else
		{
			head.renderer.enabled = false;
		}
		
		// A random phase for the rocking sine in Update.
		timeOffset = Random.Range(0,360f);
		
		// Heading changes only through transform.Rotate, and height stays fixed until Sink
		// releases the Y freeze.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
	}
	
	
	/// <summary>
	/// Mortar yaw in degrees, kept in 0..360 by MoveMortar.
	/// </summary>
	float mortarAngle;
	//################################################################################
	public virtual void RegisterMortar (Mortar m)
	{
		// Applies the stored angle to the new mortar, so an angle set before registration is kept.
		mortar = m;
		Vector3 angles = mortar.transform.localEulerAngles;
		angles.y = mortarAngle;
		mortar.transform.localEulerAngles = angles;
	}
	//################################################################################
	public virtual float GetMortarAngle ()	{
		return mortarAngle;
	}
	//################################################################################
	public virtual bool MoveMortar ()
	{
		// Steps 45 degrees with wraparound. For example, 0 becomes -45 and then 315. The angle
		// changes even when no mortar is registered, and false is returned only after the step.
		mortarAngle -=45;
		if(!(mortarAngle>=0)) mortarAngle+=360;
		// The remote update is sent only when a mortar exists.
		if(!mortar) return false;
		Vector3 angles = mortar.transform.localEulerAngles;
		angles.y = mortarAngle;
		mortar.transform.localEulerAngles = angles;
		if(MultiplayerGame.instance)
			MultiplayerGame.instance.OnMoveMortar(this, mortarAngle);
		return true;
	}
	//################################################################################
	public virtual void OnRemoteMoveMortar (float angle)
	{
		mortarAngle = angle;
		if(mortar) RegisterMortar(mortar);
	}
	//################################################################################
	public virtual Mortar GetMortar ()
	{
		return mortar;
	}
	//################################################################################
	public virtual bool FireMortar ()
	{
		// Returns true whenever a mortar exists and at least one explball is held, even if the
		// mortar refuses to fire. Ammo is spent and the net flag set only on a successful Fire.
		if(mortar && manifest.hold.GetCount(eCargo.explball)>0)
		{
			if(mortar.Fire())
			{
				manifest.hold.Add(eCargo.explball,-1);
				netFireMortar = true;
			}
			return true;
		}
		else return false;
		
	}
	//################################################################################
	public	virtual void InitBatteries(bool fill)
	{
		// With fill, four battery components are expected. Without fill, three are expected and
		// the right battery is cloned into the left slot.
		var comps = gameObject.GetComponentsInChildren(typeof(CannonBattery));
		battery = new CannonBattery[4];
		if(!fill && comps.Length!=3) Debug.LogError("Ilosc baterii !=3 na "+gameObject.name);
		if(fill && comps.Length!=4) Debug.LogError("Ilosc baterii !=4 na "+gameObject.name);
				
		foreach(Component a in comps)
		{
			CannonBattery b = (CannonBattery)a;
			// Each component goes to the slot of its own direction, and a second battery with the
			// same direction overwrites the first.
			battery[(int)b.dir] = b;
						
		}

		// The clone is flipped by FlipX and parented beside the original, giving the left
		// broadside.
		if(!fill && battery[0])
		{
			GameObject right = battery[0].gameObject;
			GameObject left = (GameObject)Instantiate(right, right.transform.position, right.transform.rotation);
			left.transform.parent = right.transform.parent;
			left.name = "Battery_left";
			battery[1] = ((CannonBattery)left.GetComponent(typeof(CannonBattery)));
			battery[1].FlipX();
		}
		
		for(int i=0; i<4;i++) if(!battery[i]) Debug.LogError("Brak baterii"+i+"nastatku "+gameObject.name);
		
		
		// With fill, every slot gets its gun count from the manifest. Otherwise -1 is passed, and
		// no slot may be null at this point.
		if(fill)
		{
			for(int i=0; i<4;i++)
			battery[i].Init(this, manifest.GetGunsCount(i)); 		//Init baterii
		}
		else
		{
			for(int i=0; i<4;i++) battery[i].Init(this, -1);
		}
	}
	//################################################################################
	public virtual void RemoveOneCannon ()
	{
		// Removes a cannon from the first battery, in slot order, that still has one, and lowers
		// the manifest count to match. It does nothing when every battery is empty.
		if(battery!=null)
			for(int i=0;i<4;i++)
				if(battery[i].GetExistingCannons() > 0)
				{
					battery[i].RemoveOneCannon();
					manifest.SetGuns(i, manifest.GetGunsCount(i)-1);
					break;
				}
	}
	
//################################################################################
	public virtual IEnumerator Start ()
	{
	
		// Clears immunity for all ships, because the flag is static.
		immune = false;

		if(manifest!=null) multiplayerID = manifest.multiplayerID;
		
		// Registers the ship. Remove, Sink and OnRemoteDestroy unregister it.
		ShipsManager.Add(this);
	
		// The hull shaders receive each side's condition as a 0..1 fraction in _HP.
		// UpdateHullTexture repeats this after every change.
		if(hullForDestruction) hullForDestruction.material.SetFloat("_HP", HullCondition(true));
		if(hullForDestructionLeft) hullForDestructionLeft.material.SetFloat("_HP", HullCondition(false));


		if(hullForDestruction)
		{
			// The shadow prefab is loaded once and cached statically.
			if(!shadowPrefab) shadowPrefab = (GameObject)Resources.Load("ShipShadow");
			
			shadow = (GameObject)Instantiate(shadowPrefab);
			shadow.transform.parent = hull;
			// For example, sizeV (10, 4, 20) gives a shadow scale of (16, 18, 1).
			shadow.transform.localScale = new Vector3(sizeV.x*1.2f+4, sizeV.z*0.9f,1);
		}
		
		
		InitBatteries(true);
		
		// The rest runs two frames later, before manifest ship data is read.
		yield return null;
		yield return null;
	
		deadAngleCos = ShipData.Get(manifest.typeID).GetDeadAngleCos(manifest);
		deadAngle = ShipData.Get(manifest.typeID).GetDeadAngle(manifest);
	
	
		// Random.Range(0,3) on ints returns 0, 1 or 2, so two cargo ships in three lose their
		// whole crew.
		if(ShipData.IsCargo(manifest.typeID) && Random.Range(0,3)>0)
			manifest.crew=0;
	
		
	
	
		// Ships with no sail capacity keep zero sail damage.
		if(ShipData.GetSail(manifest)<1) yield break;
	
		float damage,d;
		//[0] - Front
		damage = ShipData.GetSail(manifest) - manifest.sail;
		d = damage/ShipData.GetSail(manifest);
		d *= sailsCount[0];
		sailDamage[0] = d;

		//[1] - Back
		damage = ShipData.GetSail(manifest) - manifest.sailBack;
		d = damage/ShipData.GetSail(manifest);
		d *= sailsCount[1];
		sailDamage[1] = d;
		
		
	
	}
	
	
//################################################################################
	public	virtual void AddBattery(CannonBattery b, batteryDirection direction)
	{
		// Replaces the slot outright. The array must already exist, which means InitBatteries has
		// run.
		battery[(int)direction] = b;
	}
	

	
//################################################################################
	public virtual void AddManifest(Manifest m)
	{
		manifest = m; 
		// Base speeds come from the ship type, and then upgrades multiply them. With upgrades 10
		// and 12 together, x rises by 1.1*1.2 = 1.32.
		speed = ShipData.GetSpeed(m.typeID);
	
		if(manifest.upgrade.Has(12))
		{
			speed.x*=1.10f; speed.y*=1.10f;
		}
		
		if(manifest.upgrade.Has(10))
			speed.x*=1.2f;
		
		if(manifest.upgrade.Has(11))
			speed.y*=1.2f;
		
		
		if(manifest.upgrade.Has(13))
			speed.z*=1.30f;
	}
	//################################################################################
	public	virtual int GetPackedGunsCount()
	{
		// Packs the four battery counts into base-100 digits, two per slot. For example, counts 3,
		// 3, 1 and 0 give 3 + 300 + 10000 = 10303. Each count must stay below 100 for the value to
		// unpack.
		if(battery==null) return 0;
		
		int a=0;
		if(battery[0])
			a+= battery[0].GetExistingCannons();
		
		if(battery[1])
			a+= battery[1].GetExistingCannons()*100;
		
		if(battery[2])
			a+= battery[2].GetExistingCannons()*100*100;
		
		if(battery[3])
			a+= battery[3].GetExistingCannons()*100*100*100;
		
		
		return a;
	}
	//################################################################################
	public	virtual int GetGunsCount(int b)
	{
		// Returns 0 before InitBatteries. Afterwards b must be 0..3 with a non-null slot.
		if(	battery!=null)
			return battery[b].GetExistingCannons();
		
		return 0;
	}
	//################################################################################
	public	virtual int GetGunsTotalCount()
	{
		if(battery==null) return 0;
		return	(battery[0] ? battery[0].GetExistingCannons() : 0)+
			(battery[1] ? battery[1].GetExistingCannons() : 0)+
			(battery[2] ? battery[2].GetExistingCannons() : 0)+
			(battery[3] ? battery[3].GetExistingCannons() : 0);
	}

	//################################################################################
	public virtual void SetColor(int i)
	{
		// i must be 0..31. Each material is loaded from Resources once and then reused by every
		// ship.
		if(hullColor == null) 	hullColor = 	new Material[32];
		if(cabinColor == null) 	cabinColor = 	new Material[32];
		
		if(!hullColor[i]) 	hullColor[i] = Resources.Load("Materials/Hull_"+i) as Material;
		if(!cabinColor[i]) 	cabinColor[i] = Resources.Load("Materials/Cabin_"+i) as Material;
		
	
		if(hullForDestruction)
		{
				hullForDestruction.material = 	hullColor[i];
			
			
				// Direct children of each hull half take the cabin material.
				foreach(Transform t in hullForDestruction.transform)
				{
					t.renderer.material = 			cabinColor[i];
				}
			
		
		}
		if(hullForDestructionLeft)
		{
				hullForDestructionLeft.material = 	hullColor[i];
							
				
				foreach(Transform t in hullForDestructionLeft.transform)
				{
					t.renderer.material = 			cabinColor[i];
				}
				
		}
	}
	//################################################################################
	public virtual void SetCustomColors(Color[] colors)
	{
		// Expects seven colors: 0-3 for the hull channels, 4-5 for the rig wood and 6 for the
		// sails. Shorter or null arrays are ignored.
		if(colors == null || colors.Length<7) return;
		
		Color ca = default(Color);
		
		if(hullForDestruction)
		{
			hullForDestruction.material.SetColor("_Color1", colors[0]);
			hullForDestruction.material.SetColor("_Color2", colors[1]);
			hullForDestruction.material.SetColor("_Color3", colors[2]);
			hullForDestruction.material.SetColor("_Color4", colors[3]);
			
			// The right hull's _ColorS is copied to the cabin children of both halves. With no
			// right hull it stays the default color.
			ca = hullForDestruction.material.GetColor("_ColorS");
			
			foreach(Transform t in hullForDestruction.transform)
			{
				t.renderer.material.SetColor("_Color1", colors[2]);	
				t.renderer.material.SetColor("_Color2", colors[1]);
				t.renderer.material.SetColor("_Color3", colors[3]);
				t.renderer.material.SetColor("_ColorS", ca);
			}
		}
		
		if(hullForDestructionLeft)
		{
			hullForDestructionLeft.material.SetColor("_Color1", colors[0]);
			hullForDestructionLeft.material.SetColor("_Color2", colors[1]);
			hullForDestructionLeft.material.SetColor("_Color3", colors[2]);
			hullForDestructionLeft.material.SetColor("_Color4", colors[3]);
			
			foreach(Transform t in hullForDestructionLeft.transform)
			{
				t.renderer.material.SetColor("_Color1", colors[2]);	
				t.renderer.material.SetColor("_Color2", colors[1]);
				t.renderer.material.SetColor("_Color3", colors[3]);
				t.renderer.material.SetColor("_ColorS", ca);
			}
		}
		
		
		
		// Walks every descendant. Any object named Rig or carrying a RigElement, other than a
		// sail, gets colors 4 and 5 on each material whose name contains "wood_rig".
		Component[] c = this.gameObject.transform.GetComponentsInChildren(typeof(Transform));
		foreach(Component a in c)
		if(a.gameObject.name =="Rig" || (RigElement)a.gameObject.GetComponent(typeof(RigElement)))
			if(!(Sail)a.gameObject.GetComponent(typeof(Sail)))
				 if(a.gameObject.renderer)
					 if(a.gameObject.renderer.materials!=null)
						for(int i=0; i<a.gameObject.renderer.materials.Length; i++)		
						if(a.gameObject.renderer.materials[i].name.ToLower().Contains("wood_rig"))
						{
							a.gameObject.renderer.materials[i].SetColor("_Color2", colors[4]);
							a.gameObject.renderer.materials[i].SetColor("_Color4", colors[5]);
						}
			
		// Sails get color 6 on both their renderer material and their materialNormal.
		Component[] s = gameObject.GetComponentsInChildren(typeof(Sail));
		foreach(Component a in s)
		{
			if(a.gameObject.renderer && a.gameObject.renderer.material)
				a.gameObject.renderer.material.color = colors[6];

			if(((Sail)a).materialNormal)
				((Sail)a).materialNormal.color = colors[6];
		}
		
	}
	//################################################################################
	public virtual Color[] GetCustomColors()
	{
		// Reverses SetCustomColors and reads the first matching rig material and the first sail.
		// Slots that find no source keep the default Color, all zeros.
		Color[] colors = new Color[7];
		
		if(hullForDestruction)
		{
			colors[0] = hullForDestruction.material.GetColor("_Color1");
			colors[1] = hullForDestruction.material.GetColor("_Color2");
			colors[2] = hullForDestruction.material.GetColor("_Color3");
			colors[3] = hullForDestruction.material.GetColor("_Color4");
		}
		
		bool found = false;
		Component[] c = this.gameObject.transform.GetComponentsInChildren(typeof(Transform));
		foreach(Component a in c)
		{
			if(a.gameObject.name =="Rig" || (RigElement)a.gameObject.GetComponent(typeof(RigElement)))
				if(!(Sail)a.gameObject.GetComponent(typeof(Sail)))
					if(a.gameObject.renderer)
						if(a.gameObject.renderer.materials!=null)
							for(int i=0; i<a.gameObject.renderer.materials.Length; i++)		
								if(a.gameObject.renderer.materials[i].name.ToLower().Contains("wood_rig"))
							{
								colors[4] = a.gameObject.renderer.materials[i].GetColor("_Color2");
								colors[5] = a.gameObject.renderer.materials[i].GetColor("_Color4");
								found=true;
								// This break leaves only the material loop, and found then stops
								// the outer loop.
								break;
							}
			if(found) break;
		}
			
		Component[] s = gameObject.GetComponentsInChildren(typeof(Sail));
		foreach(Component a in s)
			 if(a.gameObject.renderer && a.gameObject.renderer.material)
			{
				 colors[6] = a.gameObject.renderer.material.color;
				 break;
			 }
		
		return colors;
	}
	//################################################################################
	public virtual int GetRepaintShipPrice (Color[] initialColors, Color[] colors)
	{
		// Each changed slot adds a rounded cost based on hull size or part counts. For example,
		// with sizeV (10, 4, 20): slot 0 costs 8, slot 1 costs 4, and slots 2 and 3 cost 2.8 each,
		// rounded to 3. Both arrays need at least seven entries.
		int price = 0;
		int op = 0;
		
		if(initialColors[0]!=colors[0])
		{
			op = Mathf.RoundToInt(sizeV.x*sizeV.z * 0.04f);
			price+=op;
		}
		
		if(initialColors[1]!=colors[1])
		{
			op = Mathf.RoundToInt(sizeV.y*sizeV.z *2 * 0.025f);
			price+=op;
		}
		
		if(initialColors[2]!=colors[2])
		{
			op = Mathf.RoundToInt(sizeV.z *2 * 0.07f);
			price+=op;
		}
		
		if(initialColors[3]!=colors[3])
		{
			op = Mathf.RoundToInt(sizeV.y*sizeV.z*2/4 * 0.07f);
			price+=op;
		}
		
		int mastCount = 0;
		int yardCount = 0;
		int sailCount = 0;
		
		// Masts and yards are counted from non-sail RigElements, where backyard counts as a yard.
		// Sails are counted separately.
		Component[] c = this.gameObject.transform.GetComponentsInChildren(typeof(Transform));
		foreach(Component a in c)
		{
			
		 	RigElement re = (RigElement)a.gameObject.GetComponent(typeof(RigElement));
		 	if(re!=null && !(Sail)a.gameObject.GetComponent(typeof(Sail)))
			{
				if(re.type==RigType.mast)
					mastCount++;
				else if(re.type==RigType.yard || re.type==RigType.backyard)
					yardCount++;
			}
			
			if((Sail)a.gameObject.GetComponent(typeof(Sail)))
				sailCount++;
				
		}
		
		// For example, 3 masts cost round(2.1) = 2.
		if(initialColors[4]!=colors[4])
		{
			op = Mathf.RoundToInt(mastCount *0.7f);
			price+=op;
		}
		
		if(initialColors[5]!=colors[5])
		{
			op = Mathf.RoundToInt(yardCount *0.7f);
			price+=op;
		}
		
		if(initialColors[6]!=colors[6])
		{
			op = Mathf.RoundToInt(sailCount *1f);
			price+=op;
		}
		
		
		return price;
	}
		
	//################################################################################
	
	public virtual void SetParty(eParty p)
	{
		party = p;
	}
	
	//################################################################################
	public virtual float GetSpeed()
	{
		// The signed speed along the heading, set in Update or from a packet.
		return currentSpeed;
	}
	//################################################################################
	public virtual Vector3 GetNominalSpeed()
	{
		return speed;
	}
	//################################################################################
	public virtual float GetSpeedKN()
	{
		// Scales the same value by 19.4385, the factor GetSpeedKNString also uses.
		return currentSpeed*19.4385f;
	}
	//################################################################################
	public virtual string GetSpeedKNString()
	{
		// Prints x/10 with one decimal digit. For example, currentSpeed 2 gives x = 38 and "3.8",
		// and -2 gives "-3.8". Values whose x truncates to 0 print "0".
		int x = (int)(currentSpeed*19.4385f);
		string str = "";
		if(x>0) str += (x/10)+"."+(x%10);
		else if(x>-1) str += "0";
		else {x*=-1; str += "-"+(x/10)+"."+(x%10);}
		return str;
			
	}
	//################################################################################
	public virtual int GetCargoCount(int i)
	{
		return manifest.hold.GetCount((eCargo)i);	
	}
	//################################################################################
	public virtual int AddAmmo(int i, int j)
	{
		
		return manifest.hold.Add((eCargo)i, j);
	}
	//################################################################################
	public virtual void AddSail(int i)
	{
		sailsCount[i]++;
	}
	//################################################################################
	public virtual int GetSailClothCountForRecycle()
	{
		// Integer division by 10. For example, sail 75 and sailBack 60 give 13.
		return (manifest.sail+manifest.sailBack)/10;	
	}
	//################################################################################
	public virtual int GetWoodsCountForRecycle()
	{
		return (manifest.hull+manifest.hullLeft)/10;	
	}
	//################################################################################
	public virtual int GetGunsCountForRecycle()
	{
		return GetGunsTotalCount();	
	}
	
	//################################################################################
	public virtual void Update ()
	{
		
	// A live ship sails and heels. A dead ship decays its speed, rolls and sinks below the
	// surface.
	if(IsAlive())
	{
		float p = 1f;
		// Upgrade 9 doubles every fold rate.
		if(manifest.upgrade.Has(9))
		p = 2f;
		
		float b;
		// The rate is smallest near fully furled or fully set, and capped at 0.3 in between. For
		// example, fold 0 gives 1.5*0.05 = 0.075 per second and fold 0.5 gives 0.45. Front sails
		// set in full or front state, back sails in full or back state.
		b=p*1.5f* Mathf.Min(0.3f, 0.55f-Mathf.Abs(sailFold[0]-0.5f));
	
		if(sailState == eSailState.full || sailState == eSailState.front)
			sailFold[0] = Mathf.Min(sailFold[0]+Time.deltaTime*b, 1);
		else sailFold[0] = Mathf.Max(sailFold[0]-Time.deltaTime*b, 0);
		
		
		b=p*2*Mathf.Min(0.3f, 0.55f-Mathf.Abs(sailFold[1]-0.5f));
		
		if(sailState == eSailState.full || sailState == eSailState.back)
			sailFold[1] = Mathf.Min(sailFold[1]+Time.deltaTime*b, 1);
		else sailFold[1] = Mathf.Max(sailFold[1]-Time.deltaTime*b, 0);
		
		
		// Lower sails follow the ship mode rather than the sail state.
		b=p*3.5f* Mathf.Min(0.3f, 0.55f-Mathf.Abs(sailFold[2]-0.5f));
		
		if(mode == eShipMode.sail)
			sailFold[2] = Mathf.Min(sailFold[2]+Time.deltaTime*b, 1);
		else sailFold[2] = Mathf.Max(sailFold[2]-Time.deltaTime*b, 0);
		
		
		// An anchored ship faces wind angle + 180 and has zero velocity. currentSpeed is not
		// refreshed here.
		if(anchored)
		{
			Vector3 euler = transform.localEulerAngles;
			euler.y = Weather.windAngle+180;
			transform.localEulerAngles = euler;
			rigidbody.velocity = Vector3.zero;
		}
		else
		{
		
		// Signed speed along the heading, negative when moving astern.
		currentSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);
		
		if(updateFromNet)
		{
			// Picks the shorter turn. For example, target 10 and current 350 give delta -340,
			// which becomes +20, so the rudder goes right.
			var delta = angleFromNet - transform.localEulerAngles.y;
			
			if(delta>180f)
			delta-=360;
			else if(delta<-180)
			delta+=360;
			
			if(delta>0) 
				SternRight();
			else if(delta<0)
				SternLeft();
			
			// The error on each axis is capped at 90, and the ship closes it at twice the error
			// per second.
			Vector3 v = posFromNet - transform.position;
			v.x = Mathf.Clamp(v.x, -90f, 90f);
			v.z = Mathf.Clamp(v.z, -90f, 90f);
			
			transform.position += v * Time.deltaTime * 2;
			
		}
		
		
		//CZY TRZYMA STER
		stern = Mathf.Lerp(stern, 0, Time.deltaTime);
		
		//MOC STERU
		float sternPower = Mathf.Clamp(currentSpeed, 0.5f, 2) * 0.15f * speed.z * stern;
		
		//PRĘDKKOSC OBROTU
		turnSpeed = (sternPower + GetSailTurnPower() * 110 / (sizeV.z));
		
		// The rudder decays by a deltaTime fraction each frame. Its power uses speed clamped to
		// 0.5..2, so it still turns at rest. Sail imbalance adds turning scaled by 110/sizeV.z, so
		// longer hulls turn more slowly.
		transform.Rotate(0, turnSpeed * Time.deltaTime, 0);
		
		// da is 1 when the wind blows straight from the bow and negative when it comes from
		// behind.
		float da = Vector3.Dot(Weather.windDir, -transform.forward);
		
		//Martwa strefa
		if(da >= deadAngleCos)
			windForce = -0.1f;
		
		else
		{	//PĘDZENIE NA FUL ŻAGLACH
			
			// Inside the dead zone the force is a fixed -0.1 and skips the squaring and sail
			// factors below.
			float d;
		 	if(da >= 0)
			{
				if(da < deadAngleCos)
				{
					// For example, deadAngleCos 0.95 and da 0.475 give d = 0.5^4 = 0.0625, which
					// is mostly speed.y. da 0 gives d = 1, which is speed.x.
					d = 1- da/deadAngleCos;
					d= d*d*d*d;
					windForce = 0.1f * Mathf.Lerp(speed.y, speed.x, d);
				}
			}
			else
				windForce = speed.x * 0.1f;
			
			// The force is squared, then scaled by set sail area, sail health and mode. Sail mode
			// raises it and cargo mode cuts it.
			windForce *= windForce;
		
			windForce *= GetSailArea() * SailCondition();
			
			if(mode == eShipMode.sail)	windForce*=1.44f;		//x 1.2*1.2
			if(mode == eShipMode.cargo) windForce*=0.16f;		//x 0.8*0.8
			
			if(usesRum)	windForce*=1.21f;		//rum 	x 1.1*1.1
			
		}
		
		
		
		// Astern, drag is negative and quadratic, so it pushes the ship forward. Ahead, drag adds
		// rudder drag and quadratic speed. Below 0.4 sail area it is raised, and tripled with
		// upgrade 14.
		if(currentSpeed < 0) 
			drag = (-currentSpeed*currentSpeed*4)/26.46531f;
		else 
		{
			drag = Mathf.Abs(stern * 0.002f) + currentSpeed*currentSpeed*1f/26.46531f;
			if(GetSailArea() < 0.4f)
			{
				drag = drag * 1.4f + 0.25f;
				if(manifest.upgrade.Has(14))
					drag*=3;
			}
		}
		
		// Simple Euler step of speed.
		newSpeed = currentSpeed + (windForce - drag) * Time.deltaTime;
		
		// Moves the network target by the same predicted travel, so the correction above does not
		// pull the ship back between packets.
		if(updateFromNet)
			posFromNet += transform.forward*newSpeed*Time.deltaTime;
		
		// Velocity always points along the heading, so sideways motion is dropped each frame.
		rigidbody.velocity = transform.forward*newSpeed;
		
		}
		
		
		
		// Damping that grows with the square of the roll angle.
		pitch -= Mathf.Abs(pitch) * pitch * 0.1f * Time.deltaTime;
		
		// Heel comes from a crosswind on the set sails, minus a turn term. The sine rocking fades
		// as |s| nears 1, and dividing by sizeV.x makes wider hulls roll less.
		float s = Vector3.Dot(Weather.windDir, transform.right)*GetSailArea() - turnSpeed * currentSpeed *0.01f;
		
		
		pitch -= (s * 10+ (1-Mathf.Abs(s)) * Mathf.Sin(timeOffset + Time.time)*4) * Time.deltaTime * 5/ sizeV.x;
		
		Vector3 hullAngles = hull.localEulerAngles;
		hullAngles.z = pitch;
		hull.localEulerAngles = hullAngles;
		
	}
	else
	{
		
		// Speed decays by a 0.3*deltaTime fraction per frame.
		currentSpeed = Mathf.Lerp(currentSpeed, 0, Time.deltaTime*0.3f);
		
		// The hull keeps rolling toward sinkingRotation and tipping its bow only while its up
		// vector still points upward.
		float s = Vector3.Dot(hull.up, Vector3.up);
		
		if(s>0)
		{
			hull.Rotate(0,0,Time.deltaTime*5*sinkingRotation*s);
			hull.Rotate(Time.deltaTime*s,0,0);
		}
		
		
		// Sink speed grows by 0.05 per second each second.
		sinkingSpeed += Time.deltaTime*0.05f;
		
		// Below a height of -20 the object is destroyed and multiplayer is notified.
		if(transform.position.y > -20)
			rigidbody.velocity = transform.forward * currentSpeed - transform.up*sinkingSpeed;
		else
		{
			Destroy(gameObject);
			if(MultiplayerGame.instance)
				MultiplayerGame.instance.OnDestroyedShip(this);
		}
	}
	}
	
	/// <summary>
	/// Sets an absolute deflection clamped to ±38, a tighter limit than SternAdd's ±60.
	/// </summary>
	public	virtual void SetStern(float v)	{
		stern = Mathf.Clamp(v, -38,38);
	}
	/// <summary>
	/// v is a rate per second. SternRight and SternLeft use ±40.
	/// </summary>
	public	virtual void SternAdd(float v)	{
		stern = Mathf.Clamp(stern+v*Time.deltaTime, -60, 60);
	}
	public	virtual void SternRight()		{ 	SternAdd(40);	}
	public	virtual void SternLeft()		{	SternAdd(-40);	}
	
	
	public virtual void SetSailState(eSailState s)	{
		sailState = s;
	}
	public	virtual void FullSail()	{
		sailState = eSailState.full;
	
	}
	public	virtual void FrontSail()	{
		sailState = eSailState.front;
	}
	public	virtual void BackSail()	{
		sailState = eSailState.back;
	}
	public	virtual void HalfSail()	{
		sailState = eSailState.back;
	}
	public	virtual void Stop()	{
		sailState = eSailState.none;
	}
	
	/// <summary>
	/// advanced steps to the next numeric eSailState and wraps from back to none. Otherwise it
	/// toggles between full and none.
	/// </summary>
	public	virtual void ChangeSailState(bool advanced)	{
		if(advanced)
		{
			if(sailState == eSailState.back)
				sailState = eSailState.none;
			else
				sailState = (eSailState)(((int)sailState)+1);
		}
		else
		{
			if(sailState == eSailState.full)
				sailState = eSailState.none;
			else
				sailState = eSailState.full;
		}
	}
	
	/// <summary>
	/// Front fold minus back fold, with the sign flipped by which side the wind is on. For example,
	/// front set and back furled with ss &gt; 0 gives +1.
	/// </summary>
	public	virtual float GetSailTurnPower()	{
		float ss = Vector3.Dot(Weather.windDir, transform.right);
		float a = sailFold[0] - sailFold[1];
		return ss<=0 ? -a : a;
	}
	/// <summary>
	/// The mean of front and back fold. Lower sails are not counted.
	/// </summary>
	public	virtual float GetSailArea() {
		return (sailFold[0]+sailFold[1])*0.5f;
	}
	
	/// <summary>
	/// The hull value is the right side only, and the sail value is the front sector only.
	/// </summary>
	public	virtual float GetHP(hpType t)	{
		switch(t)
		{
		case hpType.hull:	return manifest.hull;
		case hpType.sail:	return manifest.sail;
		case hpType.crew:	return manifest.crew;
		}
		return 0;
	}
	
	/// <summary>
	/// The fraction of the type's maximum hull on the chosen side, for example 30/60 = 0.5.
	/// </summary>
	public	virtual float HullCondition(bool right)	{
		return HullCondition(manifest, right);
	}
	//################################################################################
	public 	static float HullCondition(Manifest m, bool right)	{
		return	right ? m.hull*1f/ShipData.GetHull(m) 
				: m.hullLeft*1f/ShipData.GetHull(m);
	}
	//################################################################################
	public	virtual  float CrewCondition()	{
		// The maximum is at least 1, so types with no crew return 0 instead of dividing by zero.
		float max = Mathf.Max(1f, ShipData.GetCrew(manifest));
		return manifest.crew*1f/max;
	}
	//################################################################################
	public	virtual float CrewLoadCannonSpeed()	{
		// For example, at 50% crew in guns mode with no sails, upgrade 17 and player upgrade 5,
		// this gives 0.5*1.2*1.2*1.1 = 0.792. Sail mode applies 0.7, and every other case returns
		// plain crew condition.
		float bonus = 1;
		if(manifest.upgrade.Has(17))
			bonus = 1.2f;	//+20 %
			
		if(party == eParty.player)
			if(Player.upgrade.Has(5))	//+10%
				bonus *= 1.1f;
		
		if(mode == eShipMode.sail)
			return CrewCondition() * 0.7f * bonus;
		else
			if(mode == eShipMode.guns &&  sailState == eSailState.none)
				return CrewCondition() * 1.2f * bonus;
			else
				return CrewCondition();
	}
	//################################################################################
	public	virtual float SailCondition()	{
		// Average of both sectors over the capacity, which is at least 1.
		float max = Mathf.Max(1f, ShipData.GetSail(manifest));
		return (manifest.sail+manifest.sailBack)*0.5f/max;
	}
	//################################################################################
	public	virtual float SailConditionFront()	{
		float max = Mathf.Max(1f, ShipData.GetSail(manifest));
		return (manifest.sail*1f/max);
	}
	//################################################################################
	public	virtual float SailConditionBack()	{
		float max = Mathf.Max(1f, ShipData.GetSail(manifest));
		return (manifest.sailBack*1f/max);
	}
	//################################################################################
	public	virtual float SailSectorCondition(bool front)	{
		return SailSectorCondition(manifest, front);
	}
	//################################################################################
	public 	static float SailSectorCondition(Manifest m, bool front)	{
		// Same sector fraction as SailConditionFront/Back, but for any manifest.
		float k = 1f/Mathf.Max(1f, ShipData.GetSail(m)); 
		return (front ? m.sail*k : m.sailBack*k);
	}
	//################################################################################
	public	virtual float GetSailFold(int back)	{
		// Adds 0.1, so even furled sails pass a small factor into HitSail. The result is capped at
		// 1.
		return Mathf.Min(sailFold[back] +0.1f, 1);
	}
	//################################################################################
	public	virtual float GetLowerSailFold()	{
		return Mathf.Min(sailFold[2] +0.1f, 1);
	}
	//################################################################################
	public	virtual void Hit(float damage, hpType t)
	{
		// Immune ships and multiplayer clients ignore hits. netHit is set before the alive check,
		// so dead ships still report their condition.
		if(immune) return;
		if(isClient) return;
		
		netHit = true;
		if(!IsAlive()) return;
		
		if(t==hpType.sail)
			HitSail(damage);
		else if(t == hpType.crew)
			HitCrew(damage);
		else
			HitHull(damage);
	}
	
	
	//################################################################################
	public	virtual void HitSail(float damage)
	{
		// The sector is chosen from the static CannonBall.hitPos, which the caller must set first.
		// Hits behind the center count as the back sector.
		if(ShipData.GetSail(manifest)<1) return;
		
		float a = Vector3.Dot(transform.forward, CannonBall.hitPos-transform.position);
		int back = 0;
		if(a<0) back = 1;
		
		// Damage scales by the sector's fold and is then rounded randomly to an integer.
		damage *= GetSailFold(back);
		damage = ProcessDamage(damage);
		
		if(back == 0)	//PRZED
		{
		  //missionDamage
		  if(!isMultiplayer && party!= Player.party)
			Player.missionDamage+= (int)Mathf.Min(manifest.sail, damage);
			
			manifest.sail = (int)Mathf.Max(manifest.sail-damage, 0);
		}
		else		//TYŁ
		{
			if(!isMultiplayer && party!= Player.party)
			Player.missionDamage+= (int)Mathf.Min(manifest.sailBack, damage);
			manifest.sailBack = (int)Mathf.Max(manifest.sailBack-damage, 0);
		}
		
		// Adds the damage to sailDamage in sail units, in the same form Start uses.
		float t = (damage ) / ShipData.GetSail(manifest);
		t *= sailsCount[back];
		sailDamage[back] += t;
	}
	//################################################################################
	public	virtual void RepairSail(bool back, float val)
	{
		
		// Each sector is capped at the type's capacity, which is at least 1.
		if(back)
			manifest.sailBack = (int)Mathf.Min(manifest.sailBack+val, 
				Mathf.Max(1, ShipData.GetSail(manifest)));
		else
			manifest.sail = (int)Mathf.Min(manifest.sail+val, 
				Mathf.Max(1, ShipData.GetSail(manifest)));
			
		// Converts the amount to sail units and hands it to the Sails of that sector in turn. Each
		// Sail returns what is left, and the loop stops at zero.
		val/= ShipData.GetSail(manifest);
		
		if(back)
			val *= sailsCount[1];
		else
			val *= sailsCount[0];
			
		Component[] s = gameObject.GetComponentsInChildren(typeof(Sail));
		for(int i=0; i<s.Length && val>0; i++)
			if( (s[i] as Sail).IsBack() == back)
				val = (s[i] as Sail).RepairSail(val);
	}
	//################################################################################
	public	virtual void HitCrew(float damage)
	{
		// Positive values mean the hit is on the right side.
		float a = Vector3.Dot(transform.right, CannonBall.hitPos-transform.position);
		
		bool right = a>0;
		
		// Hull on that side shields the crew. A full hull lets 0.1 of the damage through and a
		// wrecked hull 1.1.
		damage *= 1.1f -HullCondition(right);
		
		HitCrewDirect(damage);
	}
	//################################################################################
	public	virtual void HitCrewDirect(float damage)
	{
		// Only the static immunity is checked here, so direct crew hits skip Hit's client test.
		if(immune) return;
		
		damage =ProcessDamage(damage);
		
		// Screams play only for hits of at least one after rounding, on a ship with crew left, 0.5
		// seconds after the last one, and within 200 units of the camera.
		if(damage>0.99f && CrewCondition()>0)
			if(soundTime + 0.5f < Time.time)
				if((CameraMovement.t.position - transform.position).sqrMagnitude<(200*200))
				{
					soundTime = Time.time;
					GameObject go = (GameObject)Instantiate(screams, 
						transform.position, 
						Quaternion.identity);
							
					Destroy(go, 2);
				}
			
		
		
		
		// In single player, damage to non-player parties adds to missionDamage, capped at the crew
		// that was left.
		if(!isMultiplayer && party!= Player.party)
			Player.missionDamage+= (int)Mathf.Min(manifest.crew, damage);
		manifest.crew = (int)Mathf.Max(manifest.crew-damage, 0);
		
		// The threshold is the type's minimum crew, and exactly reaching it counts. A ship already
		// under the white flag keeps its crew.
		if(manifest.crew <= ShipData.GetMinCrew(manifest.typeID))
		{
			// The crew is cut before the player's ship is removed from the fleet, which strikes
			// its flag.
			if(party != eParty.whiteFlag)
			 manifest.crew = (int)(manifest.crew*Random.Range(0, 0.3f));
			if(Party.IsPlayer(party)) RemovePlayerShip();
			
			// Pirates spawn the fire effect and take a 10000 hull hit, which passes through
			// HitHull's death handling. Other parties strike and stop their sails.
			if(Party.IsPirate(party))
			{
				if(!fireOnWater) fireOnWater = (GameObject)Resources.Load("FireOnWater");
					if(fireOnWater)
					{
						GameObject go = (GameObject)Instantiate(fireOnWater, transform.position, Quaternion.identity);
						go.SetActive(true);
					}
					HitHull(10000);
			}
			else
			{
				party=eParty.whiteFlag;
				Stop();
			}
		}
			
	}
	//################################################################################
	public	virtual void RepairCrew(float val)
	{
		manifest.crew = (int)Mathf.Min(manifest.crew+val, ShipData.GetCrew(manifest));
	}
	//################################################################################
	public	virtual void RemovePlayerShip()
	{
		// Marks the manifest inactive, raises the white flag, drops the manifest from Player and
		// refreshes ShipControl.
		manifest.activeShip = false;
		
		SetParty(eParty.whiteFlag);
		
		Player.RemoveManifest(manifest);
		ShipControl.UpdateShips();

	}
	//################################################################################
//random rounding
	public	virtual float ProcessDamage(float dam)
	{
		// Keeps the integer part and rounds the fraction up with a probability equal to the
		// fraction. For example, 2.3 becomes 3 thirty percent of the time and 2 otherwise.
		int a = (int)dam;
		dam -= a;
		
		if(Random.Range(0,1f) < dam)
			dam=1; else dam =0;
		
		return dam+a;
		
	}
	//################################################################################
	public	virtual void HitHull(float damage)
	{
		// The player's ship takes no hull damage while the in-game UI is hidden.
		if(immune) return;
		
		if(party == eParty.player)
			if(!IngameUI.IsVisible())
				return;
		
		damage = ProcessDamage(damage);
		int b = Random.Range(0,1);
		Vector3 d = (CannonBall.hitPos-transform.position).normalized;
		float a = Vector3.Dot(transform.forward, d);
		float c = Vector3.Dot(transform.right, d);
		
		// Hits within about 26 degrees of the bow pick battery 2 and of the stern battery 3. Other
		// hits pick the right (0) or left (1) battery.
		if(a>0.9f) b=2;
		else if(a<-0.9f) b=3;
		else if(c>0) b=0;
		else b =1;
		
		
		// In single player each hull hit has a 7% chance to knock out a cannon in that battery.
		if(!isMultiplayer && battery[b] && Random.Range(0,100)<7)
			HitBatteryCannons(b);
		
		
		// The hull side comes only from the sign of c, so bow and stern hits still damage one
		// side.
		if(c>0)
		{
			//missionDamage
		  if(!isMultiplayer && party!= Player.party)
			Player.missionDamage+= (int)Mathf.Min(manifest.hull, damage);
			
			manifest.hull = (int)Mathf.Max(manifest.hull-damage, 0);
		}		
		else
		{
		  if(!isMultiplayer && party!= Player.party)
			Player.missionDamage+= (int)Mathf.Min(manifest.hullLeft, damage);
			
			manifest.hullLeft = (int)Mathf.Max((manifest.hullLeft-damage), 0);
		}
					
		UpdateHullTexture();
			
		
		
		// A dead player ship leaves the fleet first. Cargo types vanish at once and all others
		// sink.
		if(!IsAlive())
		{
			if(Party.IsPlayer(party)) RemovePlayerShip();
			
			if(ShipData.IsCargo(manifest.typeID))
			{
				Remove();
			}
			else
			StartCoroutine(Sink());
		}
		
	}
	//################################################################################
	public virtual void Remove (){
		// Unregisters, destroys and tells multiplayer. OnRemoteDestroy does the first two only.
		ShipsManager.Remove(this);
		Destroy(gameObject);
		if(MultiplayerGame.instance)
			MultiplayerGame.instance.OnDestroyedShip(this);
	}
	//################################################################################
	public	virtual void RepairHull(bool left, float val)
	{
		// left selects hullLeft. Both sides are capped at the type's maximum.
		if(left)
			manifest.hullLeft = (int)Mathf.Min(manifest.hullLeft+val, ShipData.GetHull(manifest));
		else
			manifest.hull = (int)Mathf.Min(manifest.hull+val, ShipData.GetHull(manifest));
		
		UpdateHullTexture();	
	}
	//################################################################################
	public	virtual void UpdateHullTexture()
	{
		if(hullForDestruction) hullForDestruction.material.SetFloat("_HP", HullCondition(true));
		if(hullForDestructionLeft) hullForDestructionLeft.material.SetFloat("_HP", HullCondition(false));
	}
	//################################################################################
	public	virtual void HitBatteryCannons(int b)
	{
		// Single player only. The battery's new count is written back into the manifest.
		if(!isMultiplayer)
		if(b<battery.Length)
		{
			battery[b].Hit();
			manifest.SetGuns(b, GetGunsCount(b));
		}
	}
		
	//################################################################################
	public	virtual void RepairCannons(int val)
	{
		// Each pass tries to heal one cannon per battery, starting at a rotating offset. It skips
		// batteries the manifest lacks or that are already at the type's count, and stops when val
		// runs out or a pass heals nothing.
		ShipDataElement s = ShipData.Get(manifest.typeID);

		while(val>0)
		{
			bool healed = false;
			for(int i=0; i<battery.Length && val>0;i++)
			{
				// For example, with offset 1 over four slots the pass order is 1, 2, 3, 0.
				int d = (i+lastRepairStartCannon)%battery.Length;
				if(manifest.HasBattery((batteryDirection)d) && battery[d] && battery[d].GetExistingCannons() < s.GetGunsCount(d))
					if(battery[d].HealCannon())
					{val --;healed=true;}
			}
			
			// The offset advances after every pass, including the last one.
			lastRepairStartCannon++;
			
			if(!healed)
			break;
		}
		
		for(int i=0; i<4; i++) manifest.SetGuns(i, GetGunsCount(i));
	}
	//################################################################################
	public	virtual void ActivateBattery(int i)
	{
		// Heals the whole battery and then resyncs all four manifest gun counts.
		if(battery[i]) battery[i].HealAllCannons();
		for(int b = 0; b<4; b++) manifest.SetGuns(b, GetGunsCount(b));
	}
	
	
	
//################################################################################
	public	virtual IEnumerator Sink()
	{
		// The sinking flag makes repeated calls do nothing.
		if(sinking) yield break;
		ShipsManager.Remove(this);
		sinking = true;
		
		
		if(shadow)
			Destroy(shadow);
		
		
		// The roll side follows which hull side broke: an intact right side gives +1.
		if(manifest.hull >0)
			sinkingRotation = 1;
		else
			sinkingRotation = -1;
		
		// Releasing the Y freeze lets the velocity set in Update carry the hull down.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		
		// Tells any AI component on the object to stop acting.
		gameObject.SendMessage("SetBehaviour", eAI.stay);
		
		// The effect is placed ahead by three times the speed and offset to one side. It is
		// destroyed after 30 seconds.
		Vector3 pos = transform.position+transform.forward*currentSpeed*3
						-transform.right*3*sinkingRotation;
		
		pos.y = 0.5f;
		Destroy(
			(GameObject)Instantiate(sinkingFX, pos, 
			transform.rotation),
			30
		);
		
		// In single player a floating cargo ship appears beside the wreck six seconds later.
		if(!MultiplayerGame.instance)
			StartCoroutine(CreateCargo(
				transform.position+transform.forward*5+transform.right*2*sinkingRotation, 
				6
			));
		// Nothing follows this wait.
		yield return new WaitForSeconds(1);
		
	}
	//################################################################################
	public virtual bool IsAlive ()	{
		// Alive only while both hull sides are above zero.
		bool b = (manifest.hull>0 );
			if(b) b = (manifest.hullLeft>0);
		return b;
	}
	//################################################################################
	public virtual float GetRamMul ()
	{
		// Upgrade 18 triples the type's ram damage.
		float damageMul = ShipData.GetRamDamage(manifest.typeID);
		if(manifest.upgrade.Has(18))
			damageMul *= 3;
			
		return damageMul;
	}
	//################################################################################
	public virtual void OnCollisionEnter (Collision collision)
	{
		// Only the first contact point is examined, because the loop always breaks after it.
		foreach(ContactPoint a in collision.contacts)
		{
			if(a.thisCollider.gameObject.tag == "ColHull")
			
			if(a.otherCollider.gameObject.tag == "ColHull" || a.otherCollider.gameObject.tag == "ColBow")
			{
				// Squared relative speed, later capped at 5, is the base damage.
				float f = collision.relativeVelocity.sqrMagnitude;
				
				// The shared 4-second soundTime gate blocks the damage as well as the sound.
				if(f > 1 && IsAlive() && soundTime + 4 < Time.time)
				{
					f = Mathf.Min(f, 5);
					soundTime = Time.time;
					if(MUI_data.Get(eCheck.fx))
					{
						this.audio.volume = MUI_data.GetFloat(eSlider.fx);
						this.audio.Play();
					}
					
					CannonBall.hitPos = a.point;
					
					
					float damageMul = 1;
					Ship_Collision sc = (Ship_Collision)a.otherCollider.gameObject.GetComponent(typeof(Ship_Collision));
					// The other ship's ram multiplier scales the hit this ship takes.
					if(sc) damageMul = sc.GetShip().GetRamMul();
					
					// In single player the player's ship takes no ram damage here. In multiplayer
					// every ship does.
					if(party != eParty.player || MultiplayerGame.instance)
						Hit(f * damageMul, hpType.hull);
					
				}
			}
			
			// Stops after the first contact whatever its tags.
			break;
		}
	}
	
	//################################################################################
	public virtual bool CanFire(batteryDirection direction)
	{
		return battery[(int)direction]==null ? false : battery[(int)direction].Ready();
	}
	//################################################################################
	public virtual void Fire(batteryDirection direction)
	{
		// Fires only a ready battery and records the direction and ammo for the next event packet.
		if(battery[(int)direction] && battery[(int)direction].Ready())
		{
			StartCoroutine(battery[(int)direction].Fire());
			
			netFire = true;
			netFireDir = (int)direction;
			netAmmo = (int)battery[(int)direction].GetAmmo();
		}
	}
	//################################################################################
	public virtual void FireAndChange(batteryDirection direction)
	{
		if(battery[(int)direction] && battery[(int)direction].Ready())
		{
			StartCoroutine(battery[(int)direction].Fire());
			
			netFire = true;
			netFireDir = (int)direction;
			netAmmo = (int)battery[(int)direction].GetAmmo();
			
			// After firing, there is a 50% chance the battery switches to its next ammo.
			if(Random.Range(0,100)<50)
			battery[(int)direction].NextAmmo();
		}
	}
	//################################################################################
	public	virtual void UnloadAllAmmo()
	{
		for(int i=0; i<4;i++) 
			if(battery[i]) battery[i].Unload();
	}
	//################################################################################
	public virtual CannonBattery GetBattery(batteryDirection direction)
	{
		return battery==null ? null : battery[(int)direction];
	}
	//################################################################################
	public virtual CannonBattery GetActiveBattery(batteryDirection direction)
	{
		// The slot must be non-null once batteries exist, and a battery with no cannons returns
		// null.
		return battery==null ? null :
			battery[(int)direction].GetExistingCannons()>=1 ?
				battery[(int)direction] : null;
	}
		
	
	/// <summary>
	/// Drop point for barrels and oil. Awake hides its renderer.
	/// </summary>
	public Transform barrelPos;
	//################################################################################
	public virtual int BarrelsCount()
	{
		return manifest.hold.GetCount(eCargo.barrelTrap);
	}
	//################################################################################
	public virtual void ThrowBarrel()
	{
		// Takes one barrelTrap from the hold. The player's ship with player upgrade 2 drops the
		// extra prefab.
		if(BarrelsCount()<1) return;
		
		manifest.hold.Add(eCargo.barrelTrap,-1);
		
		GameObject barrel;
		
		if(party == eParty.player && Player.upgrade.Has(2))
			barrel = (GameObject)Instantiate(BarrelTrap.PrefabExtra(), barrelPos.position, barrelPos.rotation);
		else
			barrel = (GameObject)Instantiate(BarrelTrap.Prefab(), barrelPos.position, barrelPos.rotation);
		
		if(MultiplayerGame.instance)
		{
			// For example, 4 net players, nextMultiplayerID 7 and party 2 give 30. The counter
			// then advances.
			int barrelMultiplayerID = Party.netPlayersNum * Player.nextMultiplayerID + (int)party;
			Player.nextMultiplayerID++;
			((BarrelTrap)barrel.GetComponent(typeof(BarrelTrap))).InitMultiplayer(false, barrelMultiplayerID);
			MultiplayerGame.instance.OnThrowBarrel(this, barrelPos.position, barrelPos.rotation, barrelMultiplayerID, false);
		}
	}
	//################################################################################
	public virtual void ThrowOil()
	{
		if(GetCargoCount((int)eCargo.oil)<1) return;
		
		manifest.hold.Add(eCargo.oil,-1);
		
		GameObject barrel = (GameObject)Instantiate(BarrelTrap.PrefabOil(), barrelPos.position, barrelPos.rotation);
		
		if(MultiplayerGame.instance)
		{
			int barrelMultiplayerID = Party.netPlayersNum * Player.nextMultiplayerID + (int)party;
			Player.nextMultiplayerID++;
			((BarrelTrap)barrel.GetComponent(typeof(BarrelTrap))).InitMultiplayer(false, barrelMultiplayerID);
			MultiplayerGame.instance.OnThrowBarrel(this, barrelPos.position, barrelPos.rotation, barrelMultiplayerID, true);
		}
	}
	//################################################################################
	public  virtual void OnRemoteThrowBarrel(Vector3 pos, Quaternion rot, int barrelMultiplayerID, bool oil)
	{
		// Remote drops take cargo only if some is held, but the barrel spawns regardless and is
		// marked as remote.
		GameObject barrel = null;
		
		if(oil)
		{
			if(GetCargoCount((int)eCargo.oil)>=1) 
				manifest.hold.Add(eCargo.oil,-1);
				
			barrel = (GameObject)Instantiate(BarrelTrap.PrefabOil(), pos, rot);
		}
		else
		{
			if(BarrelsCount()>=1) 
				manifest.hold.Add(eCargo.barrelTrap,-1);
				
			barrel = (GameObject)Instantiate(BarrelTrap.Prefab(), pos, rot);
		}
		
		((BarrelTrap)barrel.GetComponent(typeof(BarrelTrap))).InitMultiplayer(true, barrelMultiplayerID);
	}
	//################################################################################
	public virtual bool UsesRum()
	{
		return usesRum;
	}
	//################################################################################
	public virtual void UseRum()
	{
		// The effect is one-shot: once set it stays set, and further calls spend nothing.
		if(usesRum) return;
		if(GetCargoCount((int)eCargo.rum)<1) return;
		manifest.hold.Add(eCargo.rum,-1);
		usesRum = true;
		if(MultiplayerGame.instance)
			MultiplayerGame.instance.OnUsesRum(this);
	}
	//################################################################################
	public virtual void OnRemoteUsesRum()
	{
		if(usesRum) return;
		if(GetCargoCount((int)eCargo.rum)>=1) 
			manifest.hold.Add(eCargo.rum,-1);
		usesRum = true;
	}

	//################################################################################
	public virtual IEnumerator CreateCargo(Vector3 pos, float delay)
	{
		// Cargo types leave no floating cargo.
		if(ShipData.IsCargo(manifest.typeID)) yield break;
		
		// Half the hold size, capped at 1000, fills the new floating cargo ship.
		int holdSize = Mathf.Min(manifest.hold.GetSize()/2, 1000);
		pos.y = 0;
		yield return new WaitForSeconds(delay);
		// The floating cargo ship spawns at sea level with a random heading, under the white flag
		// and not moving.
		Manifest m = new Manifest();
		m.Init(eManifest.ship, ShipData.GetIDByType(eShipType.cargo));
		
		m.SpawnShip(pos, Random.Range(0,360f));
		m.ship.SetParty(eParty.whiteFlag);
		m.ship.gameObject.SendMessage("SetBehaviour", eAI.stay);
		m.hold.Init(holdSize);
		m.hold.FillFloatingCargo();
		m.hold.ExpandBy(8000);
		
	}
	
	/// <summary>
	/// A negative ammo value means double shot with ammo type 0. At least one of the chosen ammo
	/// must be held.
	/// </summary>
	public virtual void SetAmmoAll(int ammo)
	{
		bool d = false;
		if(ammo<0)
		{
			d = true;
			ammo = 0;
		}
		if(manifest.hold.GetCount((eCargo)ammo)<1) return;
		
		for(int i=0; i<4; i++)
		if(battery[i])
		{
			battery[i].SetAmmo((eCargo)ammo);
			battery[i].SetDouble(d);
		}
		// Direction 5 tells SetPacketEvents to apply the ammo to every battery.
		netFireDir = 5;
		netAmmo = ammo;
		netDouble = d;
	}
	
	/// <summary>
	/// The network fields are set even when the slot is empty.
	/// </summary>
	public virtual void SetAmmo (int dir, int ammo)
	{
		if(battery[dir])
			battery[dir].SetAmmo((eCargo)ammo);
		netFireDir = dir;
		netAmmo = ammo;
	}
	
	/// <summary>
	/// Records the battery's current ammo so the packet carries both values together.
	/// </summary>
	public virtual void SetDouble (int dir, bool val)
	{
		if(battery[dir])
		{
			battery[dir].SetDouble(val);
			netAmmo = (int)battery[dir].GetAmmo();
			netDouble = battery[dir].IsDouble();
		}
	}
	//################################################################################
	public virtual void InitMultiplayer (bool client)
	{
		// Must run before packets are applied, since SetPacketPosition accepts only clients.
		isMultiplayer = true;
		isClient = client;
	}
	//################################################################################
	public virtual void OnRemoteDestroy ()
	{
		// Unlike Remove, this does not notify MultiplayerGame.
		ShipsManager.Remove(this);
		Destroy(gameObject);
	}
	//################################################################################
	public virtual bool IsMultiplayerClient ()
	{
		return isMultiplayer && isClient ? true : false;
	}
	
	//STRING PACKETS
	float packedSendTime = 0;
	float packetSendFrequency = 0.3f;
	
	bool isClient;
	
	
	/// <summary>
	/// Returns "" until it is due. The first call picks a random start within one interval, and
	/// later sends are spaced by the configured frequency.
	/// </summary>
	public virtual string GetPacketPosition ()
	{
		
		if(packedSendTime == 0)
			packedSendTime = Time.time + Random.Range(0, MultiplayerConfig.positionPacketSendFrequency);
		
		if(packedSendTime > Time.time) return "";
		packedSendTime = Time.time + MultiplayerConfig.positionPacketSendFrequency;
		
		
		string str = "";
		
		int val;
		
		// Fields are multiplied by 100 and truncated: id, x, z, yaw, speed and sail state. For
		// example, x 12.345 is sent as 1234.
		val = (int)(transform.position.x *100);
		str = str+multiplayerID+","+val;	
		
		val = (int)(transform.position.z *100);
		str = str+","+val;
		
		val = (int)(transform.eulerAngles.y *100);
		str = str+","+val;
		
		val = (int)(currentSpeed *100);
		str = str+","+val;
		
		val = (int)(sailState);
		str = str+","+val;
		
		return str;
	}
	//################################################################################
	public virtual string GetPacketEvents ()
	{
		// The event block is "id,dir,ammo,fire,double,mortar". netFire, netAmmo and netFireMortar
		// are reset, but netDouble and netFireDir are not.
		string str = "";
		
		if(netFire || netAmmo>-1 || netHit || netFireMortar)
		{
			str = str + multiplayerID;
			str = str + "," + netFireDir +"," + netAmmo;
			
			if(netFire) str = str+",1"; else str = str+",0";
			if(netDouble) str = str+",1"; else str = str+",0";
			
			netFire = false; netAmmo = -1;
			
			if(netFireMortar) str = str+",1"; else str = str+",0";
			netFireMortar = false;
		}
		
		// When netHit is set, crew, hull, hullLeft, sail and sailBack are appended, giving eleven
		// fields in all.
		if(netHit)
		{
			netHit=false;
			str = str + "," +manifest.crew + "," +manifest.hull+ "," +manifest.hullLeft+ "," +manifest.sail+ "," +manifest.sailBack;
		}
		
		return str;
	}
	//################################################################################
	public virtual void SetPacketPosition (string[] s)
	{
		// Index 0 is the id, and the fields after it follow GetPacketPosition's order divided by
		// 100.
		if(!IsAlive()) return;
		if(!IsMultiplayerClient())
		{
			Debug.LogError("SetPacketPosition na statku lokalnym");
			return;
		}
		
		updateFromNet = true;
		posFromNet = transform.position;
		// Height keeps the local value because packets carry only x and z.
		posFromNet.x = int.Parse(s[1])*0.01f;
		posFromNet.z = int.Parse(s[2])*0.01f;
		angleFromNet = int.Parse(s[3])*0.01f;
		currentSpeed = int.Parse(s[4])*0.01f;
		sailState = (eSailState)int.Parse(s[5]);
		
		rigidbody.velocity = transform.forward*currentSpeed;
		
	}
	//################################################################################
	public virtual void SetPacketEvents (string[] s)
	{
		// Field positions match GetPacketEvents. Packets with fewer than six fields are ignored.
		if(!IsAlive()) return;
		if(s == null || s.Length<6) return;
		// Fire acts only on a valid battery slot. Ammo applies only when it is above -1.
		netFireDir = int.Parse(s[1]);
		netAmmo = int.Parse(s[2]);
		int fire = int.Parse(s[3]);
		int doubleShot = int.Parse(s[4]);
		int fireMortar = int.Parse(s[5]);	//FIRE MORTAR
	
		
		// A direction of 5 is the "all batteries" marker written by SetAmmoAll. It must stay
		// outside the range 0..3 so it is never treated as a real battery index. A packet without
		// ammo (-1) only repeats a stale marker.
		if(netFireDir==5)
		{
			if(netAmmo>-1)
			for(int i=0; i<4; i++)
			if(battery[i])
			{
				battery[i].SetAmmo((eCargo)netAmmo);
				battery[i].SetDouble(doubleShot>0);
			}
		}
		else
		if(battery!=null && netFireDir>=0 && netFireDir<battery.Length && battery[netFireDir])
		{
			if(fire>0) 
				battery[netFireDir].NetFire();
			if(netAmmo>-1)
				battery[netFireDir].SetAmmo((eCargo)netAmmo);
			battery[netFireDir].SetDouble(doubleShot>0);
		}
		netFireDir = -1;
		netAmmo = -1;
		
		//STRZAL
		if(fireMortar!=0 && mortar)
		{
			if(manifest.hold.GetCount(eCargo.explball)>0) 
				manifest.hold.Add(eCargo.explball,-1);
			mortar.NetFire();
		}
		
		
		// Eleven or more fields carry condition values that overwrite the manifest, and a dead
		// result starts Sink.
		if(s.Length<11) return;
		
		manifest.crew = int.Parse(s[6]);
		manifest.hull = int.Parse(s[7]);
		manifest.hullLeft = int.Parse(s[8]);
		manifest.sail = int.Parse(s[9]);
		manifest.sailBack = int.Parse(s[10]);
		
		UpdateHullTexture();
		
		if(!IsAlive())
			StartCoroutine(Sink());

	}

}
