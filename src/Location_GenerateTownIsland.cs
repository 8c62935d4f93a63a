/*
 * Sets up a town island on Awake. It seeds the island generator from Player.area, picks a height
 * map by area, and initialises the fort. It then places the enemy start near the fort and the
 * player's attack start near the enemy.
 */
using System;
using UnityEngine;

[Serializable]
public class Location_GenerateTownIsland : MonoBehaviour
{
	public GameObject island;
	public Texture[] hmap;
	public Transform startEnemy;
	public Transform startPlayerAttack;
	public Transform startPlayer;
	public FortGenerator fort;
	[NonSerialized]
	public static GameObject floatingCrate;
	
	public void Awake()
	{
		island.SendMessage( "SetSeed", Player.area );
		// The height map is chosen by area modulo the array length, so area 7 with three maps
		// picks index 1.
		island.SendMessage( "SetHMap", hmap[ Player.area % hmap.Length ] );
		island.SendMessage( "InitRandom" );
		
		fort.Init();
		
		Vector3 fortPos = fort.transform.position;
		
		UnityEngine.Random.seed = ( int ) Time.time;
		
		startEnemy.position = GetFreeRandomPointAround( fortPos, 100, 250 );
		startPlayerAttack.position = GetFreeRandomPointAround( startEnemy.position, 250, 150 );
		// The returned point has y 0, so the attack start ends at y -40.
		float attackY = startPlayerAttack.position.y - 40;
		Vector3 attackPos = startPlayerAttack.position;
		attackPos.y = attackY;
		startPlayerAttack.position = attackPos;
	}
	
	/// <summary>
	/// Searches along one random direction only, which always points toward +z because x lies in -2
	/// to 2 before normalizing. It steps 20 units at a time from searchRadius while below 3000,
	/// casting down from height 300, and returns the first clear point at y 0. Otherwise it logs an
	/// error and returns pos.
	/// </summary>
	public virtual Vector3 GetFreeRandomPointAround( Vector3 pos, float searchRadius, float sphereRadius )
	{
		Vector3 defaultResult = pos;
		Vector3 direction = new Vector3( UnityEngine.Random.Range( -2.0f, 2.0f ), 0, 1 ).normalized;
		
		float r = searchRadius;
		while( r < 3000.0f )
		{
			RaycastHit hit = new RaycastHit();
			Vector3 p = pos + r * direction;
			
			p.y = 300;
			if ( !Physics.SphereCast( p, sphereRadius, -Vector3.up, out hit, 400.0f - 45.0f ) )
			{
				p.y = 0;
				return p;
			}
			r += 20.0f;
		}
		
		Debug.LogError( "Trafiony w wyspe" );
		return defaultResult;
	}
}
