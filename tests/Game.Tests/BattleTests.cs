// The sea battle from the start (host/): sail and steer, broadsides, hits and sinking, the white flag, AI, forts, mortar, crates.
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests {
	/// <summary>A new game through the start: main menu, Play, the shipyard, then the first mission's sea with the sloop.</summary>
	internal static Ship NewGameAtSea(params string[] menuClicks) {
		TestGame.Start(null, () =>
			typeof(Ship).GetField("soundTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, -100f));	// as in a new process
		foreach (string c in menuClicks) Host.Scenes.Click(c);
		return Play();
	}

	static Ship Play() {
		TestGame.PlayToSea();
		EngineHost.Wait(1);
		return ShipControl.GetShip();
	}

	/// <summary>The task window a new game opens two seconds after the load, closed: while it is open, keys and tilt do nothing.</summary>
	static void CloseTaskWindow() {
		EngineHost.Wait(2);
		Host.Scenes.Click("Button_CloseTask");
	}

	/// <summary>A ship of another party as Mission spawns one, placed beside the player's ship and heading the same way.</summary>
	internal static Ship Spawn(int id, eParty party, eAI ai, float right, float ahead) {
		Transform me = ShipControl.GetShip().transform;
		Manifest m = new Manifest();
		m.Init(eManifest.ship, id);
		m.SpawnShip(me.position + me.right * right + me.forward * ahead, me.eulerAngles.y);
		m.ship.SetParty(party);
		m.ship.gameObject.SendMessage("SetBehaviour", ai);
		EngineHost.Step();
		return m.ship;
	}

	/// <summary>A fort model of the town area, put at sea as FortGenerator puts one.</summary>
	static GameObject Fort(Vector3 pos, Quaternion rot) {
		var gen = ((GameObject)Resources.Load("Area/Area_Town")).transform.Find("FortGenerator").GetComponent<FortGenerator>();
		var go = (GameObject)Object.Instantiate(gen.fort[0], pos, rot);
		go.name = "Fort";
		go.SetActive(true);
		return go;
	}

	static int Hull(Ship s) { return s.manifest.hull + s.manifest.hullLeft; }

	static int Goods(Ship s) {
		int n = 0;
		for (int i = 0; i < (int)eCargo.num; i++) n += s.manifest.hold.GetCount((eCargo)i);
		return n;
	}

	internal static void WaitFor(System.Func<bool> done, float seconds) {
		for (float t = 0; t < seconds && !done(); t += 0.1f)
			EngineHost.Wait(0.1f);
	}

	[Fact]
	public void SailsDriveTheShipAndTheTiltSteersIt() {
		Ship me = NewGameAtSea("Button_Options", "Check_Tilt", "Button_Back");
		Assert.True(MUI_data.Get(eCheck.gyroscope));
		CloseTaskWindow();
		Vector3 start = me.transform.position;
		EngineHost.Acceleration = new Vector3(0.2f, 0, 0);
		Host.Scenes.Send("ShipControl", "SetSail", "1");
		Host.Scenes.Send("ShipControl", "SetSailBack", "1");
		EngineHost.Wait(4);

		Assert.Equal(eSailState.full, me.sailState);
		Assert.True(me.stern > 30);
		Assert.True(me.GetSpeed() > 1);
		Assert.True((me.transform.position - start).magnitude > 2);
		// The rig was built: its ropes are meshed, and nothing failed on the way.
		RopesBuilder ropes = me.GetComponentInChildren<RopesBuilder>();
		Assert.True(ropes.isReady);
		Assert.NotNull(ropes.ropesStatic);
		Assert.NotNull(ropes.ropesDynamic);
		Assert.Empty(EngineHost.Exceptions);

		// Level again: the rudder eases back.
		EngineHost.Acceleration = Vector3.zero;
		EngineHost.Wait(3);
		Assert.True(me.stern < 5);
	}

	[Fact]
	public void ABroadsideAtAnEnemyInRangeDamagesIt() {
		Ship me = NewGameAtSea("Button_Options", "Check_Aim", "Button_Back");	// auto-aim off: the key fires
		CloseTaskWindow();
		Ship enemy = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, 30, 0);
		me.manifest.hold.Add(eCargo.ball, 10);
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "-1");	// guns
		Host.Scenes.Send("ShipControl", "SetAmmo", "2");
		Host.Scenes.Send("ShipControl", "SetAmmo", "0");			// loads round shot from the hold
		int guns = me.GetGunsCount(0);
		Assert.Equal(10 - guns, me.GetCargoCount(0));
		WaitFor(() => me.CanFire(batteryDirection.right), 10);

		EngineHost.PressKey(KeyCode.E);
		EngineHost.Wait(1);
		Assert.True(Hull(enemy) < 2 * ShipData.GetHull(enemy.manifest));
		Assert.True(Player.missionDamage > 0);
		Assert.False(me.CanFire(batteryDirection.right));			// reloading, with the next shot from the hold
		Assert.Equal(10 - 2 * guns, me.GetCargoCount(0));
	}

	[Fact]
	public void AutoAimFiresAReadyBatteryAtAnEnemyButNotAtAWhiteFlag() {
		Ship me = NewGameAtSea();
		Ship other = Spawn(ShipData.GetPirateShip(1), eParty.whiteFlag, eAI.stay, 30, 0);
		me.manifest.hold.Add(eCargo.ball, 10);
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "-1");
		Host.Scenes.Send("ShipControl", "SetAmmo", "1");
		Host.Scenes.Send("ShipControl", "SetAmmo", "0");
		WaitFor(() => me.CanFire(batteryDirection.right), 10);
		EngineHost.Wait(0.5f);
		Assert.True(me.CanFire(batteryDirection.right));		// held: the ship in its line flies the white flag

		other.SetParty(eParty.pirate1);
		EngineHost.Wait(1);
		Assert.False(me.CanFire(batteryDirection.right));
		Assert.True(Hull(other) < 2 * ShipData.GetHull(other.manifest));
	}

	[Fact]
	public void AmmoDoubleShotAndModesLoadFromAndReturnToTheHold() {
		Ship me = NewGameAtSea();
		me.manifest.hold.Add(eCargo.ball, 10);
		me.manifest.hold.Add(eCargo.chainball, 10);
		Host.Scenes.Send("ShipControl", "SetSail", "1");		// fore
		Host.Scenes.Send("ShipControl", "SetSailBack", "1");	// and aft: full sail
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "-1");
		Assert.Equal(eShipMode.guns, me.mode);
		CannonBattery right = me.GetActiveBattery(batteryDirection.right);
		int guns = right.GetExistingCannons();

		Host.Scenes.Send("ShipControl", "SetAmmo", "1");	// chain shot: loaded from the hold
		Assert.Equal(eCargo.chainball, right.GetAmmo());
		Assert.Equal(10 - guns, me.GetCargoCount(1));
		Assert.Equal(80, right.GetRange());
		Host.Scenes.Send("ShipControl", "SetDouble", null);	// back to round shot, two a cannon; the chain shot returns
		Assert.True(right.IsDouble());
		Assert.Equal(10, me.GetCargoCount(1));
		Assert.Equal(10 - 2 * guns, me.GetCargoCount(0));
		Assert.Equal(40, right.GetRange());
		Host.Scenes.Send("ShipControl", "SetAmmo", "0");	// single again: one a cannon
		Assert.False(right.IsDouble());
		Assert.Equal(10 - guns, me.GetCargoCount(0));

		// Modes: guns under sail, then at rest (sails down), then under full sail, then sail mode.
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "-1");
		Assert.Equal(eSailState.none, me.sailState);
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "1");
		Assert.Equal(eSailState.full, me.sailState);
		Assert.Equal(eShipMode.guns, me.mode);
		Host.Scenes.Send("ShipControl", "ChangeShipMode", "1");
		Assert.Equal(eShipMode.sail, me.mode);
	}

	[Fact]
	public void ACannonLostUnloadedLeavesTheLoadedOneReloading() {
		NewGameAtSea();
		Ship brig = Spawn(681, eParty.british, eAI.stay, 60, 0);
		CannonBattery right = brig.GetActiveBattery(batteryDirection.right);
		right.SetAmmo(eCargo.chainball);		// unloaded
		brig.manifest.hold.Clear();
		brig.manifest.hold.Add(eCargo.ball, 1);		// shot for one cannon of the battery
		right.SetAmmo(eCargo.ball);
		int empty = System.Array.FindIndex(right.cannon, c => c && !c.HasAmmo());
		// A hit on the hull takes a cannon picked at random: the seed that picks an empty one.
		Random.seed = Enumerable.Range(0, 1000).First(s => { Random.seed = s; return Random.Range(0, right.cannon.Length) == empty; });
		Assert.True(right.Hit());
		Assert.Null(right.cannon[empty]);
		WaitFor(() => brig.CanFire(batteryDirection.right), 40);
		Assert.True(brig.CanFire(batteryDirection.right));
	}

	/// <summary>The other run's copy of the ship takes the ammo order and the mortar's turn from what this run sends.</summary>
	[Fact]
	public void AnotherRunsCopyOfTheShipFollowsItsAmmoOrderAndMortar() {
		Ship me = NewGameAtSea();
		me.manifest.hold.Add(eCargo.chainball, 20);
		Manifest m = new Manifest();
		m.Init(eManifest.ship, me.manifest.typeID);
		m.upgrade.Add(24);	// the mortar
		m.SpawnShip(me.transform.position + me.transform.right * 40, me.transform.eulerAngles.y);
		Ship copy = m.ship;
		copy.SetParty(eParty.netPlayer1);
		copy.InitMultiplayer(true);
		EngineHost.Step(2);

		me.SetAmmoAll((int)eCargo.chainball);	// the fleet screen's order to every battery
		copy.SetPacketEvents(me.GetPacketEvents().Split(','));
		Assert.Equal(eCargo.chainball, copy.GetActiveBattery(batteryDirection.left).GetAmmo());
		me.Hit(5, hpType.hull);			// the next events packet carries the hit alone
		copy.SetPacketEvents(me.GetPacketEvents().Split(','));
		Assert.Equal(eCargo.chainball, copy.GetActiveBattery(batteryDirection.left).GetAmmo());

		copy.OnRemoteMoveMortar(315);		// what MultiplayerGame does when the other run turns its mortar
		Assert.Equal(315, copy.GetMortar().transform.localEulerAngles.y, 1);
	}

	[Fact]
	public void RammingAShipDamagesItsHull() {
		Ship me = NewGameAtSea();
		Ship enemy = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, 0, 12);
		enemy.transform.Rotate(0, 90, 0);
		me.rigidbody.velocity = me.transform.forward * 6;	// under way
		WaitFor(() => Hull(enemy) < 2 * ShipData.GetHull(enemy.manifest), 3);
		Assert.True(Hull(enemy) < 2 * ShipData.GetHull(enemy.manifest));
		Assert.Equal(2 * ShipData.GetHull(me.manifest), Hull(me));	// the player's own ship takes no ram damage
	}

	[Fact]
	public void AShipWithNoHullLeftSinksAndLeavesFloatingCargo() {
		Ship me = NewGameAtSea();
		Ship enemy = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, 30, 0);
		int hold = enemy.manifest.hold.GetSize();
		enemy.manifest.hullLeft = 1;
		CannonBall.hitPos = me.transform.position;
		enemy.gameObject.GetComponentInChildren<Ship_Collision>().Hit(10, hpType.hull);
		EngineHost.Wait(7);

		Assert.False(enemy.IsAlive());
		Assert.DoesNotContain(enemy, ShipsManager.GetAllShips());
		Assert.True(enemy.transform.position.y < 0);
		Ship cargo = ShipsManager.GetAllShips().Single(s => s && ShipData.IsCargo(s.manifest.typeID) && s.manifest.hold.GetSize() > 8000);
		Assert.Equal(eParty.whiteFlag, cargo.party);
		Assert.True((cargo.transform.position - enemy.transform.position).magnitude < 20);
		Assert.Equal(hold / 2 + 8000, cargo.manifest.hold.GetSize());
	}

	[Fact]
	public void BoardingFightsTheCrewDownUntilTheEnemyStrikesItsFlag() {
		Ship me = NewGameAtSea();
		Ship enemy = Spawn(ShipData.GetMilitaryShip(1), eParty.british, eAI.stay, 8, 0);
		enemy.manifest.crew = ShipData.GetMinCrew(enemy.manifest.typeID) + 3;
		Player.upgrade.Add(24);	// the captain's boarding skill
		WaitFor(() => EngineHost.FindByPath("Button_Fight"), 6);
		Host.Scenes.Click("Button_Fight");
		Assert.True(Ship_UI_Fight.fight);
		Assert.True(ShipAI.holdFire);
		WaitFor(() => !Ship_UI_Fight.fight, 20);

		Assert.Equal(eParty.whiteFlag, enemy.party);
		Assert.Equal(eSailState.none, enemy.sailState);
		Assert.False(ShipAI.holdFire);
		Assert.True(enemy.IsAlive());
		Assert.Equal(eParty.player, me.party);
	}

	[Fact]
	public void PiratesWhoseCrewFallsBurnAndSinkInsteadOfStriking() {
		NewGameAtSea();
		Ship pirate = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, 30, 0);
		pirate.manifest.crew = ShipData.GetMinCrew(pirate.manifest.typeID) + 1;
		pirate.HitCrewDirect(2);
		EngineHost.Step();
		Assert.Equal(eParty.pirate1, pirate.party);
		Assert.False(pirate.IsAlive());
		Assert.NotNull(GameObject.Find("FireOnWater(Clone)"));
	}

	[Fact]
	public void AnAttackingShipClosesInAndFiresItsBroadside() {
		Ship me = NewGameAtSea();
		Ship pirate = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.attack, 40, 0);
		int hull = Hull(me);
		WaitFor(() => Hull(me) < hull, 30);
		Assert.True(Hull(me) < hull);
		Assert.Same(me, pirate.GetComponent<ShipAI>().target);
	}

	[Fact]
	public void AnEscapingShipDropsABarrelAtItsPursuer() {
		Ship me = NewGameAtSea();
		Player.upgrade.Add((int)UPGRADE.BARREL_TRAP);
		// A merchant 50 ahead, running downwind, with the player dead astern.
		me.transform.eulerAngles = new Vector3(0, Weather.windAngle, 0);
		Ship merchant = Spawn(ShipData.GetMerchantCivilShip(1), eParty.spain, eAI.escape, 0, 50);
		merchant.manifest.hold.Add(eCargo.barrelTrap, 3);
		WaitFor(() => Object.FindObjectsOfType(typeof(BarrelTrap)).Length > 0, 8);

		BarrelTrap barrel = (BarrelTrap)Assert.Single(Object.FindObjectsOfType(typeof(BarrelTrap)));
		Assert.True((barrel.transform.position - merchant.transform.position).magnitude < 20);
		Assert.Same(me, merchant.GetComponent<ShipAI>().target);
	}

	[Fact]
	public void BarrelsOilAndRumComeFromTheHoldAndABarrelHurtsTheShipThatMeetsIt() {
		Ship me = NewGameAtSea();
		me.manifest.hold.Add(eCargo.barrelTrap, 2);
		me.manifest.hold.Add(eCargo.oil, 1);
		me.manifest.hold.Add(eCargo.rum, 2);
		EngineHost.PressKey(KeyCode.B);
		EngineHost.Step();
		Host.Scenes.Send("ShipControl", "ThrowOil", null);
		Assert.Equal(1, me.GetCargoCount((int)eCargo.barrelTrap));
		Assert.Equal(0, me.GetCargoCount((int)eCargo.oil));
		EngineHost.Wait(2);	// both landed astern: the oil burns on the water, the barrel floats, armed

		BarrelTrap barrel = (BarrelTrap)Assert.Single(Object.FindObjectsOfType(typeof(BarrelTrap)));
		Assert.True((barrel.transform.position - (me.transform.position - me.transform.forward * 15)).magnitude < 8);
		Assert.Equal(0, barrel.transform.position.y, 0);
		Ship enemy = Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, 0, -40);
		enemy.transform.position = barrel.transform.position;
		EngineHost.Step(2);
		Assert.False(barrel);
		Assert.True(Hull(enemy) < 2 * ShipData.GetHull(enemy.manifest));

		Host.Scenes.Send("ShipControl", "UseRum", null);
		Host.Scenes.Send("ShipControl", "UseRum", null);	// one cask lasts the voyage
		Assert.True(me.UsesRum());
		Assert.Equal(1, me.GetCargoCount((int)eCargo.rum));
	}

	[Fact]
	public void AFortShotDamagesThePlayersShip() {
		Ship me = NewGameAtSea();
		// The town's fort 150 off the sloop's beam, facing it, placed as FortGenerator places it.
		GameObject fort = Fort(me.transform.position + me.transform.right * 150, Quaternion.LookRotation(-me.transform.right));
		int hull = Hull(me);
		WaitFor(() => Hull(me) < hull, 25);

		Assert.True(Hull(me) < hull);
		Assert.True((CannonBall.hitPos - me.transform.position).magnitude < 6);
		Assert.True(fort.GetComponent<Fort>().IsAlive());
	}

	[Fact]
	public void TheMortarShellsAFortUntilItFalls() {
		Ship me = NewGameAtSea();
		// The mortar (ship upgrade 24) is mounted when the ship next puts to sea: back to the menu and in again.
		me.manifest.upgrade.Add(24);
		me.manifest.hold.Add(eCargo.explball, 5);
		Host.Scenes.Click("Button_ExitGame");
		EngineHost.Step(3);
		me = Play();
		Assert.NotNull(me.GetMortar());
		Host.Scenes.Send("ShipControl", "MoveMortar", null);	// turned 45 degrees to port
		Assert.Equal(315, me.GetMortarAngle());
		Vector3 aim = Quaternion.Euler(0, me.transform.eulerAngles.y + 315, 0) * Vector3.forward;
		Fort fort = Fort(me.transform.position + aim * 160, Quaternion.identity).GetComponent<Fort>();
		EngineHost.Wait(1.5f);

		Host.Scenes.Send("ShipControl", "FireMortar", null);
		Assert.Equal(4, me.GetCargoCount((int)eCargo.explball));
		WaitFor(() => fort.GetHPp() < 1, 10);
		Assert.Equal(0.95f, fort.GetHPp(), 2);
		for (int i = 0; i < 19; i++) fort.gameObject.SendMessage("Hit", 10f);	// as further shells do
		EngineHost.Step();
		Assert.False(fort.IsAlive());
		Assert.Empty(fort.GetComponentsInChildren<CannonFort>());
	}

	[Fact]
	public void AMortarShellOnAShipExplodesOnceWhereItFell() {
		Ship me = NewGameAtSea();
		CannonBall.hitPos = Vector3.zero;
		GameObject shell = (GameObject)Object.Instantiate(Resources.Load("Ball_Mortar"), me.transform.position + Vector3.up * 8, Quaternion.Euler(90, 0, 0));
		EngineHost.Step(4);
		Assert.False(shell);
		Assert.Single(Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>(), g => g.name == "expl(Clone)");
		Assert.True((CannonBall.hitPos - me.transform.position).magnitude < 8);
		Assert.True(Hull(me) < 2 * ShipData.GetHull(me.manifest));
	}

	[Fact]
	public void AFloatingCrateIsPickedUpIntoTheHold() {
		Ship me = NewGameAtSea();
		int before = Goods(me);
		// The island's shore holds floating crates: the sloop sails onto one.
		FloatingCrate crate = (FloatingCrate)Object.FindObjectsOfType(typeof(FloatingCrate))[0];
		me.transform.position = crate.transform.position;
		EngineHost.Step(2);

		int got = Goods(me) - before;
		Assert.InRange(got, 1, 2);
		Assert.False(crate);
		Assert.StartsWith("+" + got + " ", EngineHost.FindByPath("MUI_Camera/Window_PickupCargo/PickupCargo/Text").GetComponent<TextMesh>().text);
	}
}
