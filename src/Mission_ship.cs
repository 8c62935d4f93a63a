/*
 * Judges a ship mission once a second while the in-game UI is visible: defeat when the player has
 * no manifests left in the area, otherwise victory when no enemy ship is left. Each outcome is
 * logged to analytics, and the loop stops after the first one.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Mission_ship : MonoBehaviour {
	public virtual void Awake() {
	}

	public virtual void Start() {
		GameAnalytics.LogMissionStarted("ship");
		StartCoroutine(Idle());
	}

	public virtual IEnumerator Idle() {
		while (true) {
			yield return new WaitForSeconds(1F);
			if (IngameUI.IsVisible()) {
				// Defeat is checked first, so losing the last ship wins over a cleared sea in the
				// same tick.
				if (Player.GetNumberOfManifestsInThisArea() < 1) {
					Mission_UI.Defeat();
					GameAnalytics.LogMissionDefeat("ship");
					break;
				} else if (!ShipsManager.IsEnemyShip(eParty.player)) {
					Mission_UI.Victory();
					GameAnalytics.LogMissionVictory("ship");
					break;
				}
			}
		}
	}
}
