/*
 * Runs a fort gun that waits a random 11–17 s, then keeps picking a ship target and firing a
 * Ball_Fort shell at it. A target is dropped once it leaves the cone in front of the gun (dot
 * product below 0.9, about 26°), and ShipsManager is asked for a new one. The aim leads the target
 * along its heading by a random multiple of its speed and scatters it sideways.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CannonFort : MonoBehaviour
{
	static public GameObject ammoPrefab;
	public Transform pos;
	public GameObject shootDistant;
	static private GameObject cannonExpl;
	private Ship target;
	
	public void Awake()
	{
		// Only the marker's position is used, so the marker itself is hidden.
		pos.gameObject.SetActive(false);
	}
	
	public void Start()
	{
		StartCoroutine(Idle());
	}
	
	public void Fire(Quaternion rot)
	{
	}
	
	public void DestroyNow()
	{
		Destroy(gameObject);
	}
	
	public void Hit()
	{
		renderer.enabled = true;
		if (!cannonExpl)
			cannonExpl = (GameObject)Resources.Load("ExplCannon");
		Destroy((GameObject)Instantiate(cannonExpl, transform.position + Vector3.up, transform.rotation), 5);
		
		Destroy(gameObject);
	}
	
	public IEnumerator Idle()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(11f, 17f));
		
		while (true)
		{
					if (target)
					if (Vector3.Dot((target.transform.position - transform.position).normalized, transform.forward) < 0.9f)
						target = null;
			
					if (!target)
						target = ShipsManager.FindFortTarget(transform.position, transform.forward);
					
				if (target)
				{
					if (!ammoPrefab)
						ammoPrefab = (GameObject)Resources.Load("Ball_Fort");
					
					// With integer bounds, Random.Range gives 0–19 for the lead factor and -10 to
					// 9 for the sideways offset.
					Vector3 addPos = target.transform.forward * Random.Range(0, 20) * target.GetSpeed();
					addPos += target.transform.right * Random.Range(-10, 10);
					Quaternion quatPos = Quaternion.LookRotation(target.transform.position - transform.position + addPos);
					
					Instantiate(ammoPrefab, pos.position, quatPos);
					Destroy((GameObject)Instantiate(shootDistant, pos.position, quatPos), 11);
					// After a shot, the loop waits 15–25 s on top of the normal 2.9–3.5 s poll
					// delay.
					yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 25f));
				}
				yield return new WaitForSeconds(UnityEngine.Random.Range(2.9f, 3.5f));
		}
	}
}
