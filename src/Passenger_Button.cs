using UnityEngine;
using System.Collections;

[System.Serializable]
public class Passenger_Button : MonoBehaviour
{
	public GameObject windowEnd;
	public TextMesh textEnd;

	public void OnEnable(){StartCoroutine(DelayedStart());}

	public IEnumerator DelayedStart()
	{
		//troubles with hero upgrades
		yield return null;
		yield return null;
		yield return null;

		// Offered only with upgrade 17, no current passenger, and on even area+day sums.
		if(!Player.upgrade.Has(17) || Player.passenger.Has() || ((Player.area+Player.day)%2)>0) Destroy(gameObject);

		//if chance to spawn depend on player story/upgrades
		float mul=Player.PassengersPriceMul();
		// A zero price multiplier means no passenger offer is possible.
		if(mul==0) Destroy(gameObject);
	}

	public IEnumerator Start()
	{
		//troubles with hero upgrades
		yield return null;

		//show numbers without/with passenger
		if(Player.passenger.Has()) windowEnd.SetActive(Player.passenger.Check(textEnd));
	}

	public void Click(){if(Player.passenger.Take()) Destroy(gameObject);}
}
