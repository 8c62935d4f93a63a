/*
 * Lays out an island level on Awake. It seeds the island generator from Player.area and then
 * reseeds Unity's random number generator from the clock. It scatters floating crates and places
 * the cargo, player and enemy start points by sphere-casting against the island's colliders. The
 * placement is rerolled until the player and enemy starts are at most 500 units apart.
 */
using System;
using UnityEngine;

[Serializable]
public class Location_GenerateIsland : MonoBehaviour
{
	public GameObject island;
	public Transform startPlayer;
	public Transform startEnemy;
	public Transform startCargo;
	[NonSerialized]
	public static GameObject floatingCrate;
	
	public void Awake()
	{
		island.SendMessage( "SetSeed", Player.area );
		island.SendMessage( "InitRandom" );
		
		UnityEngine.Random.seed = ( int ) Time.time;
		
		// The crate prefab is held in a static field, so it is loaded from Resources only while
		// that field is empty.
		floatingCrate = floatingCrate
			? floatingCrate
			: Resources.Load( "FloatingCrate" ) as GameObject;
		
		// The first two crates are always attempted, and each of the other three has a one-in-two
		// chance because Range(0,2) returns 0 or 1. A crate is skipped when its cast hit nothing
		// and the point stayed at the origin.
		for ( int a = 0; a < 5; a++ )
		{
			if ( a >= 2 && UnityEngine.Random.Range( 0, 2 ) <= 0 )
				continue;
			Vector3 pos = GetCrateRandomPointAround( Vector3.zero, 3.5f );
			if ( pos != Vector3.zero )
				Instantiate( floatingCrate, pos, Quaternion.identity );
		}
		
		startCargo.position = GetCrateRandomPointAround( Vector3.zero, 20.0f );
		startPlayer.position = GetFreeRandomPointAround( startCargo.position, 200, 100 );
		startEnemy.position = GetFreeRandomPointAround( startPlayer.position, 300, 300 );
		
		while ( ( startPlayer.position - startEnemy.position ).magnitude > 500 )
		{
			startCargo.position = GetCrateRandomPointAround( Vector3.zero, 20.0f );
			startPlayer.position = GetFreeRandomPointAround( startCargo.position, 200, 100 );
			startEnemy.position = GetFreeRandomPointAround( startPlayer.position, 300, 300 );
		}
	}
	
	/// <summary>
	/// Builds a horizontal direction from two components in the range 1 to 100 and scales it to
	/// length radius. It then flips the signs of x and z independently so that any quadrant can
	/// result. For example, (1,0,1) with radius 10 gives about (7.07,0,7.07) before the flips.
	/// </summary>
	public virtual Vector3 GetRandomPointAround( Vector3 pos, float radius )
	{
		Vector3 result = new Vector3(
			UnityEngine.Random.Range( 1.0f, 100.0f ),
			0f,
			UnityEngine.Random.Range( 1.0f, 100.0f ) ).normalized * radius;
		if ( UnityEngine.Random.Range( 0, 2 ) > 0 )
			result.x = result.x * -1;
		if ( UnityEngine.Random.Range( 0, 2 ) > 0 )
			result.z = result.z * -1;
		return pos + result;
	}
	
	/// <summary>
	/// Steps outward from searchRadius by 50 units while below 3000, testing four points per step:
	/// along a random direction, opposite to it, and to either side. Each test casts a sphere down
	/// from height 300 for 355 units and returns the first point with no hit, at y 0. If every test
	/// hits, the method logs an error and returns pos.
	/// </summary>
	public virtual Vector3 GetFreeRandomPointAround( Vector3 pos, float searchRadius, float sphereRadius )
	{
		Vector3 defaultResult = pos;
		Vector3 direction = GetRandomPointAround( Vector3.zero, 1.0f );
		// Rotates the direction 90 degrees in the XZ plane.
		Vector3 right = new Vector3( direction.z, 0f, -direction.x );
		
		for ( float r = searchRadius; r < 3000.0f; r += 50.0f )
		{
			RaycastHit hit = new RaycastHit();
			Vector3 p = pos + r * direction;
			
			p.y = 300;
			if ( !Physics.SphereCast( p, sphereRadius, -Vector3.up, out hit, 400.0f - 45.0f ) )
			{
				p.y = 0;
				return p;
			}
			
			p = pos - r * direction;
			
			p.y = 300;
			if ( !Physics.SphereCast( p, sphereRadius, -Vector3.up, out hit, 400.0f - 45.0f ) )
			{
				p.y = 0;
				return p;
			}
			
			p = pos + r * right;
			
			p.y = 300;
			if ( !Physics.SphereCast( p, sphereRadius, -Vector3.up, out hit, 400.0f - 45.0f ) )
			{
				p.y = 0;
				return p;
			}
			
			p = pos - r * right;
			
			p.y = 300;
			if ( !Physics.SphereCast( p, sphereRadius, -Vector3.up, out hit, 400.0f - 45.0f ) )
			{
				p.y = 0;
				return p;
			}
		}
		
		Debug.LogError( "Trafiony w wyspe" );
		return defaultResult;
	}
	
	/// <summary>
	/// Starts 3000 units from pos and sweeps a sphere of radius sphereR back toward pos. It returns
	/// the hit point flattened to y 0, or pos when nothing is hit.
	/// </summary>
	public virtual Vector3 GetCrateRandomPointAround( Vector3 pos, float sphereR )
	{
		Vector3 defaultResult = pos;
		
		RaycastHit hit = new RaycastHit();
		
		Vector3 p = GetRandomPointAround( pos, 3000.0f );
		Vector3 dir = pos - p;
		p.y = 0;
		
		if ( Physics.SphereCast( p, sphereR, dir.normalized, out hit, 3000.0f ) )
		{
			defaultResult = hit.point;
			defaultResult.y = 0;
			return defaultResult;
		}
		else return defaultResult;
	}
}
