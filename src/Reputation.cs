/*
 * Shows reputation with five parties, each as a translated level name and a progress bar filled
 * with the raw value. The view refreshes on enable and after Parole, which charges 1000 gold and
 * clears one party's reputation. A party's parole button is shown only when its reputation is
 * below the sailor threshold and gold is at least 1000.
 */
using UnityEngine;
using System;

public class Reputation : MonoBehaviour {

	public TextMesh[] text;
	
	public Renderer[] progress;
	
	public GameObject[] parole;
	
	public void OnEnable() {
		PrintOverview();
	}
	
	public void PrintOverview() {
		// Parties 1 to 5 map to UI slots 0 to 4, so each array needs at least five entries.
		for (var i=1; i<=5; i++) {
			var p = (eParty)i;
			text[i-1].text = Trl.Get("tReputation_"+p)+":  "+GetText(p);
			text[i-1].gameObject.SendMessage("TextChanged");
			
			var v = Player.GetReputation(p);
			
			progress[i-1].material.SetFloat("_progress", v);
			
			parole[i-1].SetActive(v < sailor && Player.gold >= 1000);
		}
	}
	
	[NonSerialized]
	public static float pirate = 0.01f;
	[NonSerialized]
	public static float smuggler = 0.2f;
	[NonSerialized]
	public static float sailor = 0.4f;
	[NonSerialized]
	public static float merchant = 0.75f;
	[NonSerialized]
	public static float nobleMerchant = 0.93f;
	
	public static string GetText(eParty p) {
		var v = Player.GetReputation(p);
		
		var levelName = "";
		
		// Thresholds are exclusive: exactly 0.4 is Smuggler, 0.41 is Sailor.
		if (v > nobleMerchant) levelName += Trl.Get("tReputationNobleMerchant");
		else
		if (v > merchant) levelName += Trl.Get("tReputationMerchant");
		else
		if (v > sailor) levelName += Trl.Get("tReputationSailor");
		else
		if (v > smuggler) levelName += Trl.Get("tReputationSmuggler");
		else levelName += Trl.Get("tReputationPirate");
		
		return levelName;
	}
	
	/// <summary>
	/// p is an eParty number. Gold is not checked here; the button is only shown with 1000 or more
	/// gold.
	/// </summary>
	public void Parole(int p) {
		Player.gold -= 1000;
		Player.ClearReputation((eParty)p);
		
		PrintOverview();
	}
}
