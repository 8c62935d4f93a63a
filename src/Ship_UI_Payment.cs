/*
 * Handles weekly crew wages. Start waits two frames, then shows the map pay button only in a base
 * or town once seven days have passed since lastPaymentDay. UpdatePaymentText sets the amount and
 * picks the coin word, PaymentPay deducts it and records the day, and PaymentWait applies
 * desertion and shifts the last payment day so the button returns a day later.
 */
using UnityEngine;
using System.Collections;

public class Ship_UI_Payment : MonoBehaviour {
	
	public TextMesh textPay;
	public TextMesh textInfo;
	
	public GameObject buttonPay;
	public GameObject buttonPayOnMap;
	public GameObject windowInfo;
	
	int toPay;

	// Use this for initialization
	public virtual IEnumerator Start () {
		buttonPayOnMap.SetActive(false);

		// we want to open after crew toggles
		yield return null;
		yield return null;

		
		if(!Player.IsInBaseOrTown())
			yield break;

		// Example: last payment on day 10 keeps the button hidden through day 16 and shows it on
		// day 17.
		if(Player.lastPaymentDay + 7 > Player.day)
			yield break;

		buttonPayOnMap.SetActive(true);
	}

	public virtual void UpdatePaymentText () {
		toPay = Player.GetCrewPayment();
		buttonPay.SetActive(Player.gold >= toPay);

		textPay.text = Trl.Get("tCrewNeedPayment") + " " + toPay;
		
		// "tcoins24" is used for amounts whose last digit is 2 to 4 unless the last two digits are
		// 12 to 14, so 22 and 103 take it while 13 does not.
		if(toPay%100 > 20 || toPay%100 < 10)
		   if(toPay%10 > 1 && toPay%10 < 5) {
			textPay.text = textPay.text + " " + Trl.Get("tcoins24");
			return;
		}
		
		textPay.text = textPay.text + " " + Trl.Get ("tcoins");
	}

	public virtual void PaymentPay () {
		Player.lastPaymentDay = Player.day;
		Player.gold = Player.gold - toPay;
		Player.RaiseChangesCounter();

		buttonPayOnMap.SetActive(false);
	}

	public virtual void PaymentWait () {
		Ship[] ss = Player.GetSpawnedShipsInThisArea();

		int deserters = Player.Deserters();

		// Day minus six makes the seven-day check in Start pass again on the next day.
		Player.lastPaymentDay = Player.day - 6;
		buttonPayOnMap.SetActive(false);
		
		
		windowInfo.SetActive(true);
		textInfo.text = Trl.Get("tCrewIsUnhappy");
		
		if(deserters > 0)
			if(Trl.GetLanguage() == "CH")		textInfo.text = textInfo.text + "\n" + Trl.GetFormat("tSailorsDeserted","" + deserters);
			else								textInfo.text = textInfo.text + "\n" + deserters + " " + Trl.Get("tSailorsDeserted");
	}

	
}
