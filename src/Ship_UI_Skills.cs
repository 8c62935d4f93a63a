/*
 * Shows the captain's remaining skill points and, for a chosen skill, its description and what
 * blocks it. It then spends one point to add the skill. OpenDescripion stores the chosen skill in
 * uid, so UpgradeNow acts on the last skill opened.
 */
using UnityEngine;

/// <summary>
/// The captain skills screen, in the form of Ship_UI_Upgrades: a skill (a number of Player.upgrade)
/// costs one skill point and needs its previous skill.
/// </summary>
[System.Serializable()]
	public class Ship_UI_Skills : MonoBehaviour {

	public TextMesh title;
	public GameObject buttons;
	public GameObject descriptionWindow;
	public TextMesh descriptionTitle;
	public TextMesh descriptionText;
	public GameObject upgradeButton;
	public Renderer icon;

	/// <summary>
	/// The skill last opened in OpenDescripion; UpgradeNow adds this number.
	/// </summary>
	private int uid;

	public  void OnEnable() {
		buttons.SetActive(true);
		descriptionWindow.SetActive(false);
		UpdateText();
	}

	public  void UpdateText() {
		// Called again after each upgrade so that the shown point count follows the spent point.
		title.text = Trl.Get("tCaptainSkills") + "\n" + Trl.Get("tSkillPoints") + ": " + Player.GetSkillPoints();
	}

	public  void OpenDescripion(int i, int prev, Material mat) {
		uid = i;
		icon.material = mat;
		descriptionWindow.SetActive(true);
		descriptionTitle.text = Trl.Get("tSkill" + i);
		descriptionText.text = Trl.Get("tSkillD" + i) + "\n\n";
		// For a skill not yet owned, a missing previous skill is reported first; a lack of points
		// is shown only when the previous skill is owned.
		if(!Player.upgrade.Has(i)) {
			if(!Player.upgrade.Has(prev)) descriptionText.text += Trl.Get("tNeedUpgrade") + " " + Trl.Get("tSkill" + prev);
			else if(Player.GetSkillPoints() < 1) descriptionText.text += Trl.Get("tNoSkillPoints");
		}
		descriptionText.gameObject.SendMessage("BreakNow");
		// The button uses the same three conditions as the text above, so it appears only when
		// nothing is reported.
		upgradeButton.SetActive(!Player.upgrade.Has(i) && Player.upgrade.Has(prev) && Player.GetSkillPoints() > 0);
		buttons.SetActive(false);
	}

	/// <summary>
	/// Checks neither points nor the previous skill; it depends on the button being shown only when
	/// OpenDescripion allowed it.
	/// </summary>
	public  void UpgradeNow() {
		Player.AddSkillPoints(-1);
		Player.upgrade.Add(uid);
		Player.RaiseChangesCounter();
		UpdateText();
	}
}
