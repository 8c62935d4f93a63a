// Captain skills, passengers and the fleet limit through the start (host/): a new game docked in a town, used by clicks.
using System;
using UnityEngine;
using Xunit;

public class SkillsPassengerTests {
	/// <summary>A new game through the start docked in San Lucas (100) at task 19, more set up as the port is built.</summary>
	static void Dock(Action more) {
		// more runs while the port is set up, so skill points, upgrades or ships it adds are there
		// before the port screens are built.
		PortTests.Dock(100, 10, null, more);
	}

	static void Click(string path) { Host.Scenes.Click(path); }

	/// <summary>
	/// Reads the TextMesh of a named child, used for the map label and the arrival popup.
	/// </summary>
	static string Text(string name, string child) { return EngineHost.FindByPath(name).transform.Find(child).GetComponent<TextMesh>().text; }

	static Ship_UI_Skills OpenSkills() {
		Click("Button_Skills");
		// Returns the skills screen so tests can read its Learn button and description text.
		return EngineHost.FindByPath("Skills").GetComponent<Ship_UI_Skills>();
	}

	[Fact]
	public void ASkillTakesAPointAndIsKeptInTheSave() {
		// Two points, so the one left after learning shows that exactly one was spent.
		Dock(() => Player.AddSkillPoints(2));
		OpenSkills();
		Click("Button_Skill28");
		Click("Button_Learn");
		Assert.True(Player.upgrade.Has(28));
		Assert.Equal(1, Player.GetSkillPoints());

		// The prefs path is kept so the restart below loads the same save.
		string prefs = EngineHost.PlayerPrefsPath;
		Click("Button_ExitGame");	// saves in port
		TestGame.Start(prefs);
		TestGame.PlayToSea();
		EngineHost.Step(2);
		Assert.True(Player.upgrade.Has(28));
		Assert.Equal(1, Player.GetSkillPoints());
	}

	[Fact]
	public void AnOwnedSkillOneWithoutItsPrerequisiteOrNoPointLeftIsNotLearned() {
		Dock(() => { Player.AddSkillPoints(1); Player.upgrade.Add(3); });
		Ship_UI_Skills s = OpenSkills();
		Click("Button_Skill3");
		// The Learn button stays hidden for a skill already owned.
		Assert.False(s.upgradeButton.activeSelf);
		Click("Button_Back");
		Click("Button_Skill2");
		// Skill 2 needs skill 1, so its description names the missing prerequisite and hides
		// Learn.
		Assert.Contains(Trl.Get("tNeedUpgrade") + " " + Trl.Get("tSkill1"), s.descriptionText.text);
		Assert.False(s.upgradeButton.activeSelf);
		Click("Button_Back");
		Click("Button_Skill4");	// needs 3, owned
		Click("Button_Learn");
		Click("Button_Skill1");
		// With the only point spent on skill 4, skill 1 shows no points left.
		Assert.Contains(Trl.Get("tNoSkillPoints"), s.descriptionText.text);
		Assert.False(s.upgradeButton.activeSelf);
		Assert.Equal(0, Player.GetSkillPoints());
		// Neither refused skill was learned.
		Assert.False(Player.upgrade.Has(1) || Player.upgrade.Has(2));
	}

	[Fact]
	public void SpendingTheSkillPointsInPortCompletesTask20() {
		Dock(() => { Player.task = 20; Player.AddSkillPoints(1); });
		OpenSkills();
		Click("Button_Skill15");
		Click("Button_Learn");
		// Learning a skill at task 20 moves the tutorial to task 21 within 200 steps.
		Assert.True(TestGame.StepUntil(() => Player.task == 21, 200));
	}

	[Fact]
	public void APassengerIsTakenToAnotherTownAndPaysOnArrival() {
		Dock(() => { Player.upgrade.Add(17); Player.day = 2; });
		Click("Button_Passenger");
		// The passenger goes to town 101, and the fare equals the distance in miles from 100.
		Assert.Equal(101, Player.passenger.area);
		Assert.Equal(Map.GetDistanceInMiles(100, 101), Player.passenger.fare);
		// Once a passenger is taken, the button is gone, so only one can be carried.
		Assert.Null(EngineHost.FindByPath("Button_Passenger"));
		Click("Button_Map");
		EngineHost.Step(2);
		Assert.Contains(Trl.Get("tPassenger"), Text("Location_101", "TextLocation(Clone)"));
		Click("Location_101");
		int gold = Player.gold, pay = Player.passenger.fare / 2;	// a town of a nation at 50 reputation pays half
		Click("Button_SetSail");
		// Waits up to 300 steps for the arrival popup.
		Assert.True(TestGame.StepUntil(() => EngineHost.FindByPath("Passenger"), 300));
		Assert.Equal(gold + pay, Player.gold);
		Assert.False(Player.passenger.Has());
		Assert.EndsWith("+" + pay, Text("Passenger", "Text"));
	}

	[Fact]
	public void AShipBeyondTheFleetLimitCannotJoinTheFleet() {
		// Two extra ships start kept in port, giving three ships in all.
		Dock(() => { Player.AddShip(101).activeShip = false; Player.AddShip(101).activeShip = false; });
		Click("Button_ShipInfo");
		Click("Button_NextShip");
		Click("Button_StaysInPort");	// the second ship sails
		Click("Button_NextShip");
		Click("Button_StaysInPort");	// the third is refused
		// Without skill 28 only two ships may sail.
		Assert.Equal(2, Player.GetNumberOfShipsReadyToSail());
		// The button is still shown, so the refused ship stayed in port.
		Assert.NotNull(EngineHost.FindByPath("Button_StaysInPort"));
		Player.upgrade.Add(28);
		// With skill 28 the same click now lets the third ship sail.
		Click("Button_StaysInPort");
		Assert.Equal(3, Player.GetNumberOfShipsReadyToSail());
	}
}
