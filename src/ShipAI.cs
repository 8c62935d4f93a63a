using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShipAI : MonoBehaviour
{
	/// <summary>
	/// Static bit masks for the sphere casts: this one is used by CastFire, the next by
	/// CheckCollision.
	/// </summary>
	[System.NonSerialized]
	private static int layerMaskShip = 16384;
	[System.NonSerialized]
	private static int layerMaskShipAndFire = 81920;
	public Ship target;
	public Ship ship;
	public eAI type = eAI.attack;
	/// <summary>
	/// Shared by every ShipAI, so setting it stops AI cannon fire on all ships at once, and every
	/// Awake resets it to false.
	/// </summary>
	[System.NonSerialized]
	public static bool holdFire;
	private bool ready;
	private float emergencyTurn;
	private float barrelTime;
	public Transform startPoint;
	private float attackDistance = 50;
	public bool backToStartPoint;
	private bool abordageFight;
	/// <summary>
	/// Extra range added to attackDistance while in gun mode: 40 after closing in, 0 while chasing,
	/// so one threshold is used to enter gun mode and a larger one to leave it.
	/// </summary>
	private float attackDistBias;

	public void Awake()
	{
		ship = gameObject.GetComponent<Ship>();
		// Setting the static here clears holdFire each time any AI ship is created.
		holdFire = false;
	}

	public IEnumerator Start()
	{
		// When the player is in a base or town the coroutine exits here, ready stays false and no
		// checks start, so IsOnDuty stays false for this ship.
		yield return new WaitForSeconds(1);

		if(Player.IsInBaseOrTown())
			yield break;

		// A new scene object marks where the ship began and anchors CheckDistanceFromStartPoint
		// and SailBackToStartPoint.
		startPoint = (new GameObject()).transform;
		startPoint.position = transform.position;

		startPoint.name = "Start Point for " + gameObject.name;

		StartCoroutine(CheckCollision());
		StartCoroutine(CheckTarget());
		StartCoroutine(CheckDistanceFromStartPoint());

		if(type == eAI.escape && ship.party != eParty.player)
		{
			if(Player.upgrade.Has(UPGRADE.BARREL_TRAP))
				ship.manifest.hold.Add(eCargo.barrelTrap, Random.Range(0, 7));

			if(Player.upgrade.Has(UPGRADE.HEAVY_BARREL_TRAP))
				ship.manifest.hold.Add(eCargo.oil, Random.Range(0, 3));
		}
		// Set only after startPoint exists, because Update and SailBackToStartPoint read it once
		// IsOnDuty is true.
		ready = true;
		StartCoroutine(PlayerAIChooseAmmo());
	}

	public void SetBehaviour(eAI t)
	{
		if(t == eAI.cargo)
		{
			if(ship.mode != eShipMode.cargo)
				ship.mode = eShipMode.cargo;
			// Cargo behaviour is escape steering with the ship in cargo mode; any other behaviour
			// takes the ship out of cargo mode.
			t = eAI.escape;
		} 
		else if(ship.mode == eShipMode.cargo)
			ship.mode = eShipMode.sail;
		type = t;

		if(type == eAI.stay)
			ship.Stop();
	}

	public IEnumerator CheckCollision()
	{
		yield return new WaitForSeconds(Random.Range(1f, 3f));
		while(true)
		{
			yield return new WaitForSeconds(1);

			if(!IsOnDuty() || ship.GetSailArea() <= 0)
				continue;

			int r = 2;
			Vector3 pos = transform.position;
			// Sideways offset from the centre to just past each hull side, so the two forward
			// casts sweep lanes beside the ship; the cast length grows with speed.
			Vector3 dx = transform.right * (ship.sizeV.x * 0.6f + r);
			RaycastHit hit;
			float distR = 100;
			float distL = 100;
			float length = ship.sizeV.z * 1.5f + ship.GetSpeed() * 5;
			if(Physics.SphereCast(pos + dx, r, transform.forward, out hit, length, layerMaskShipAndFire))
			{
				distR = hit.distance;
			}

			if(Physics.SphereCast(pos - dx, r, transform.forward, out hit, length, layerMaskShipAndFire))
			{
				distL = hit.distance;
			}

			// Both distances start at 100 and a sum under 200 means at least one cast hit
			// something shorter.
			if(distR + distL >= 200)
				continue;

			// Turns away from the nearer hit: a right hit at 12 with no left hit gives -1, and
			// Update then steers SternLeft while adding deltaTime until the value reaches -0.1,
			// about 0.9 s.
			if(distR < distL)
				emergencyTurn = -1;
			else
				emergencyTurn = 1;

			ship.FullSail();
		}
	}

	public bool CastFire(batteryDirection d)
	{
		Vector3 pos = transform.position;
		int r = 2;
		Vector3 dir = Vector3.zero;
		Vector3 dx = Vector3.zero;

		if(d == batteryDirection.right)
		{
			dir = transform.right;
			dx = transform.right * (ship.sizeV.x * 0.6f + r);
		}
		else if(d == batteryDirection.left)
		{
			dir = -transform.right;
			// The negative factor puts the cast origin on the port side; front and back use the
			// hull length and a thinner radius of 1.
			dx = transform.right * (ship.sizeV.x * -0.6f - r);
		}
		else if(d == batteryDirection.front)
		{
			r = 1;
			dir = transform.forward;
			dx = transform.forward * (ship.sizeV.z * 0.6f + r);
		}
		else if(d == batteryDirection.back)
		{
			r = 1;
			dir = -transform.forward;
			dx = transform.forward * (ship.sizeV.z * -0.6f - r);
		}

		RaycastHit hit;
		// True only when the first ship hit within 100 units is the target, found as the hit
		// collider's grandparent; target must not be null here.
		return Physics.SphereCast(pos + dx, r, dir, out hit, 100, layerMaskShip) && hit.collider.transform.parent && hit.collider.transform.parent.parent 
			&& hit.collider.transform.parent.parent.gameObject == target.gameObject;
	}

	public IEnumerator CheckDistanceFromStartPoint()
	{
		yield return new WaitForSeconds(Random.Range(30f, 45f));
		while(true)
		{
			if(IsOnDuty())
			{
				float dist = (transform.position - startPoint.position).sqrMagnitude;
				// Squared distances avoid a square root; between 550 and 700 the previous value is
				// kept, so the flag does not flicker at one boundary.
				if(dist < 550*550)
					backToStartPoint = false;
				else if(dist > 700*700)
					backToStartPoint = true;
			}
			yield return new WaitForSeconds(10);
		}
	}

	public IEnumerator CheckTarget()
	{
		yield return new WaitForSeconds(Random.Range(2f, 5f));
		while(true)
		{
			if(IsOnDuty())
			{
				target = ShipsManager.FindNearestShipEnemyParty(ship);
				if(!target)
					ship.Stop();
				else
				{
					ship.FullSail();
					// Example: hull lengths 20 and 20 give 10 + 40 * 0.7 = 38 units.
					attackDistance = 10 + (ship.sizeV.z + target.sizeV.z) * 0.7f;
				}
			}
			yield return new WaitForSeconds(10);
		}
	}

	public void StartFight()
	{
		abordageFight = true;
	}

	public void EndFight()
	{
		abordageFight = false;
	}

	public bool IsOnDuty()
	{
		if(ship.IsMultiplayerClient())
			return false;
		// The player's own ship, multiplayer clients, white-flag ships, stay mode and boarding
		// fights all suspend steering, target search and firing.
		return ready && !abordageFight && type != eAI.stay && ship.party != eParty.whiteFlag
			&& ship != ShipControl.GetShip();
	}

	public void Update()
	{	
		if(ship.IsMultiplayerClient())
			return;

		if(type == eAI.stay && ship.GetSpeed() > 1 && ship != ShipControl.GetShip())
			ship.Stop();

		if(!IsOnDuty())
			return;

		// An emergency turn from CheckCollision takes priority over chasing, escaping and firing
		// until it decays to zero.
		if(Mathf.Abs(emergencyTurn) > 0.1f)
		{
			if(emergencyTurn > 0)
			{
				ship.SternRight();
				emergencyTurn -= Time.deltaTime;
			}
			else
			{
				ship.SternLeft();
				emergencyTurn += Time.deltaTime;
			}

			if(Mathf.Abs(emergencyTurn) <= 0.1f)
			{
				emergencyTurn = 0;
				ship.FullSail();
			}
		}
		else
		{
			if((type == eAI.escape || type == eAI.sailAway) && backToStartPoint)
			{
				SailBackToStartPoint();
				return;
			}

			if(!target)
				return;

			// Targets that become allies or raise a white flag are dropped until CheckTarget picks
			// a new one.
			if(target.party == ship.party || target.party == eParty.whiteFlag)
				target = null;
			else
			{
				Vector3 inDir = target.transform.position - transform.position;
				float dist = inDir.magnitude;
				float dot_x = Vector3.Dot(inDir/dist, transform.right);		// скалярное произведение
				float dot_z = Vector3.Dot(inDir/dist, transform.forward);		// для определения курсового угла

				float dot = Vector3.Dot(Weather.windDir, transform.forward);

				// Heading lies inside the dead angle into the wind, so the sail is set by which
				// side the wind meets relative to the stern setting while turning that way.
				if(dot < -ship.deadAngleCos) //курс на ветер
				{
					dot = Vector3.Dot(Weather.windDir, transform.right);

					if(dot * ship.stern >= 0)
						ship.FrontSail();
					else
						ship.BackSail();

					if(ship.stern > 0)
						ship.SternRight();
					else
						ship.SternLeft();
				}
				else
				{
					ship.FullSail();
					if(type == eAI.attack)
					{
						if(dist < attackDistance + attackDistBias)
						{
							if(ship.mode != eShipMode.guns)
								ship.mode = eShipMode.guns;
							attackDistBias = 40;

							// dot_x times dot_z is positive when the target is ahead-right or
							// astern-left, which picks the turn direction by the target's
							// quadrant.
							if(dot_x * dot_z > 0)
								ship.SternLeft();
							else
								ship.SternRight();
						}
						else
						{
							if(ship.mode != eShipMode.sail)
								ship.mode = eShipMode.sail;
							attackDistBias = 0;

							float windToTarget = Vector3.Dot(Weather.windDir, inDir/dist);

							// When both the target and the heading lie in the dead angle, steering
							// uses only the wind side, giving a full ±1 turn instead of a direct
							// course.
							if(windToTarget < -ship.deadAngleCos*0.9f && dot < -ship.deadAngleCos*0.9f)
								dot = Mathf.Sign(Vector3.Dot(Weather.windDir, transform.right));
							else
								dot = dot_x;

							if(dot > 0.2f)
								ship.SternRight();
							else if(dot < -0.2f)
								ship.SternLeft();
							else  if(dot_z < 0)
								ship.SternRight();
						}				
					}
					else if(type == eAI.escape)
					{
						float wdot = Vector3.Dot(Weather.windDir, transform.forward);
						// Stands and fights only if the target is close, the ship is not heading
						// into the wind and the right battery can fire.
						if(dist < attackDistance + 20 && wdot > -0.7f && ship.CanFire(batteryDirection.right))
						{
							if(dot_x * dot_z > 0)
								ship.SternLeft();
							else
								ship.SternRight();
						}
						else
						{
							if(Player.level > 3 && dist < 70 && ship.mode == eShipMode.cargo)
								ship.mode = eShipMode.guns;

							if(wdot > -ship.deadAngleCos*0.7f)
								dot = dot_x;
							else
								dot = Vector3.Dot(-Weather.windDir, transform.right);

							// Signs are the reverse of the chase branch, so the ship turns away
							// from the target or from the wind.
							if(dot < -0.2f)
								ship.SternRight();
							else if(dot > 0.2f)
								ship.SternLeft();
							else if(dot_z > 0)
								ship.SternRight();

							// Drops traps only when the target is almost directly astern within 70
							// units; a failed 50% pick retries after 2 s, a drop waits 7 to 15 s.
							if(barrelTime < Time.time && dot_z < -0.98f && dist < 70)
							{
								barrelTime = Time.time + 2;
								if(Random.Range(0, 2) < 1)
								{
									if(Player.upgrade.Has(UPGRADE.BARREL_TRAP) && ship.manifest.hold.GetCount(eCargo.barrelTrap) > 0)
									{
										ship.ThrowBarrel();
										barrelTime = Time.time + Random.Range(7f, 15f);
									}
								}
								else
								{
									if(Player.upgrade.Has(UPGRADE.HEAVY_BARREL_TRAP) && ship.manifest.hold.GetCount(eCargo.oil) > 0)
									{
										ship.ThrowOil();
										barrelTime = Time.time + Random.Range(7f, 15f);
									}
								}
							}
						}
					}
					else if(type == eAI.sailAway)
					{
						float wdot = Vector3.Dot(Weather.windDir, transform.forward);
						if(wdot > -ship.deadAngleCos*0.7f)
							dot = dot_x;
						else
							dot = Vector3.Dot(-Weather.windDir, transform.right);

						if(dot < -0.2f)
							ship.SternRight();
						else if(dot > 0.2f)
							ship.SternLeft();
						else if(dot_z > 0)
							ship.SternRight();
						// Sail-away ships never reach the firing block.
						return;
					}

					if(dist < 100 && !holdFire)
					{
						// Side and end batteries are checked separately, so one frame can fire a
						// broadside and a bow or stern gun.
						if(dot_x > 0.7f && ship.CanFire(batteryDirection.right) && CastFire(batteryDirection.right))
							Fire(batteryDirection.right);
						else if(dot_x < -0.7f && ship.CanFire(batteryDirection.left) && CastFire(batteryDirection.left))
							Fire(batteryDirection.left);
						if(dot_z > 0.7f && ship.CanFire(batteryDirection.front) && CastFire(batteryDirection.front))
							Fire(batteryDirection.front);
						else if(dot_z < -0.7f && ship.CanFire(batteryDirection.back) && CastFire(batteryDirection.back))
							Fire(batteryDirection.back);
					}
				}
			}
		}
	}

	public void SailBackToStartPoint()
	{
		Vector3 inDir = startPoint.position - transform.position;
		float dist = inDir.magnitude;
		float dot_x = Vector3.Dot(inDir/dist, transform.right);		// скалярное произведение
		float dot_z = Vector3.Dot(inDir/dist, transform.forward);		// для определения курсового угла
		float windFwd = Vector3.Dot(Weather.windDir, transform.forward);
		if(ship.mode != eShipMode.sail)
			ship.mode = eShipMode.sail;
		float dot = Vector3.Dot(Weather.windDir, inDir/dist);
		if(dot < -ship.deadAngleCos*0.9f && windFwd < -ship.deadAngleCos*0.9f)
			dot = Mathf.Sign(Vector3.Dot(Weather.windDir, transform.right));
		else
			dot = dot_x;

		if(dot > 0.2f)
			ship.SternRight();
		else if(dot < -0.2f)
			ship.SternLeft();
		else if(dot_z < 0)
			ship.SternRight();
	}

	public void Fire(batteryDirection dir)
	{
		// Player-party ships call Fire; other parties call FireAndChange.
		if(Party.IsPlayer(ship.party))
			ship.Fire(dir);
		else
			ship.FireAndChange(dir);
	}

	public IEnumerator PlayerAIChooseAmmo()
	{
		yield return new WaitForSeconds(Random.Range(10f, 22f));
		while(true)
		{
			yield return new WaitForSeconds(5);

			// Runs only for player-party ships that the player is not steering.
			if(ship.party != eParty.player || ship == ShipControl.GetShip())
				continue;

			if(!target || target.party >= eParty.smuggler || target.party == ship.party)
				continue;

			// Acts when either hull condition value falls below 0.3 and the hold holds more than
			// 10 crewball.
			if(target.HullCondition(true) < 0.3f
				|| target.HullCondition(false) < 0.3f)
			{
				if(ship.manifest.hold.GetCount(eCargo.crewball) > 10)
					ship.SetAmmoAll(eProjectile.fireball);
			}
		}
	}
}
