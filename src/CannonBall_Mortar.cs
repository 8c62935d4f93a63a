/*
 * Flies a mortar shell that is pushed five units forward from its spawn point, launched at 45
 * units per second along its facing, then turned toward CameraMovement.t without its velocity
 * changing. Its trigger stays off until the shell starts falling, so it only hits on the way down,
 * and it splashes below y = -1. The first trigger contact stores the impact in statics, applies
 * damage and replaces the shell with an explosion.
 */
using UnityEngine;

[System.Serializable]
public class CannonBall_Mortar : MonoBehaviour
{
	public hpType type;
	public float damage = 10;
	public GameObject waterExpl;
	public GameObject expl;
	public GameObject sailExpl;
	public SphereCollider sc;
	private float rot;
	/// <summary>
	/// Read once in Awake, so a change only affects shells spawned afterwards.
	/// </summary>
	static public float damageMul = 1;
    static public Vector3 hitPos;
    static public Vector3 hitDir;
	public void Awake()
	{
		sc.enabled = false;
		damage *= damageMul;
	}
	
	public void Start()
	{
		transform.position += transform.forward * 5;
		rigidbody.velocity = transform.forward * 45;
		transform.LookAt(CameraMovement.t);
	}
	
	public void Update()
	{
		if (!sc.enabled)
			if (rigidbody.velocity.y < 0)
				sc.enabled = true;

		if (transform.position.y < -1)
			BumWater();
	}
	
	public void BumWater()
	{
		Vector3 pos = transform.position;
		pos.y = 0.3f;
		Destroy((GameObject)Instantiate(waterExpl, pos, Quaternion.identity), 2.9f);
		
		Destroy(gameObject);
	}
	
	public void Bum()
	{
		Destroy((GameObject)Instantiate(expl, transform.position, Quaternion.identity), 3);
		
		Destroy(gameObject);
	}
	
	public void BumSail()
	{
		Destroy((GameObject)Instantiate(sailExpl, transform.position, Quaternion.identity), 3);
		
		Destroy(gameObject);
	}
	
	private bool exit;
	public void OnTriggerEnter(Collider other)
	{
		// Destroy takes effect at the end of the frame, so this flag stops a second contact in
		// that frame from applying damage again.
		if (exit) return;
		exit = true;
		
		Ship_Collision shipCol = (Ship_Collision)other.gameObject.GetComponent(typeof(Ship_Collision));
		if (shipCol)
		{
            // The same point also goes into CannonBall.hitPos.
            CannonBall.hitPos = hitPos = transform.position;
            hitDir = transform.forward;
			shipCol.Hit(damage, type);
			
			if (shipCol.type == hpType.sail)
				BumSail();
			else
				Bum();
		}
		else
		{
			other.gameObject.SendMessage("Hit", damage, SendMessageOptions.DontRequireReceiver);
			Bum();
		}
	}
}
