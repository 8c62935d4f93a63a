// What the sea battle's scripts read beyond the other setups: a ship's hit colliders, rig, sails, mortar and effects, the
// battle prefabs' physics settings, and the boarding-fight and picked-up-cargo screens.
using UnityEngine;

namespace Host {
	static class BattleParts {
		/// <summary>
		/// On a catalogue ship: hit colliders on layer 14 under "Colliders" (the casts take collider.parent.parent as the ship),
		/// hull and bow for balls and ramming, sails above for chain shot; the barrel drop point astern, the effects, the ram
		/// sound, the mortar (kept only with upgrade 24) and a small rig of masts, yards, two sails and ropes.
		/// </summary>
		public static void Ship(GameObject go) {
			var ship = go.GetComponent<Ship>();
			go.GetComponent<BoxCollider>().enabled = false;	// the hit colliders stand for the hull; balls would burst on this box
			go.AddComponent<AudioSource>();
			foreach (CannonBattery b in go.GetComponentsInChildren<CannonBattery>()) b.gameObject.AddComponent<MeshMerger>();
			ship.barrelPos = B.Quad("BarrelPos", go).transform;
			ship.barrelPos.localPosition = new Vector3(0, 2, -4);
			ship.barrelPos.localEulerAngles = new Vector3(0, 180, 0);
			ship.sinkingFX = Fx("SinkingFX");
			ship.screams = Fx("Screams");
			GameObject cols = B.Go("Colliders", go);
			// Up to 3 high, the hull takes round, grape and explosive shot (they fly below 3 over their range); chain shot,
			// raised 14 degrees (CannonBattery's angles, Cannon.Fire), passes above it from about 20 to 90 away and meets the
			// sails, 3 to 16 high.
			HitBox(cols, "Hull", hpType.hull, new Vector3(0, 1, -0.5f), new Vector3(4, 4, 4));
			HitBox(cols, "Bow", hpType.bow, new Vector3(0, 1, 2.25f), new Vector3(2, 4, 1.5f));
			HitBox(cols, "Sails", hpType.sail, new Vector3(0, 9.5f, 0), new Vector3(3, 13, 4));
			GameObject mortar = B.Go("Mortar", go);
			mortar.transform.localPosition = new Vector3(0, 2, 0);
			B.Fill(mortar.AddComponent<Mortar>());

			GameObject rig = B.Go("Rig", go, typeof(RigBuilder), typeof(RopesBuilder));
			rig.GetComponent<RigBuilder>().ropesBuilder = rig.GetComponent<RopesBuilder>();
			rig.GetComponent<RopesBuilder>().ropePrefab = Asset("Rig/Rope", r => Art(r));
			Rig(rig, RigSegment.bow, RigType.mast, SailType.none, new Vector3(0, 2, 3));
			Rig(rig, RigSegment.fore_mast, RigType.mast, SailType.none, new Vector3(0, 6, 1));
			Rig(rig, RigSegment.fore_mast, RigType.shrouds, SailType.none, new Vector3(0, 2, 1));
			Rig(rig, RigSegment.fore_mast, RigType.yard, SailType.none, new Vector3(0, 9, 1));
			Rig(rig, RigSegment.fore_mast, RigType.sail, SailType.square, new Vector3(0, 7, 1.2f)).AddComponent<Sail>();
			Rig(rig, RigSegment.grot_mast, RigType.mast, SailType.none, new Vector3(0, 6, -1.5f));
			Rig(rig, RigSegment.grot_mast, RigType.backyard, SailType.none, new Vector3(0, 3, -2));
			Rig(rig, RigSegment.grot_mast, RigType.sail, SailType.gafel, new Vector3(0, 6, -2.2f)).AddComponent<Sail>();
		}

		static void HitBox(GameObject parent, string name, hpType type, Vector3 pos, Vector3 size) {
			GameObject go = B.Quad(name, parent);
			go.layer = 14;
			go.transform.localPosition = pos;
			go.AddComponent<BoxCollider>().size = size;
			go.AddComponent<Ship_Collision>().type = type;
		}

		/// <summary>A deck-level rig element with its five rope hooks (top, center, bottom, left, right).</summary>
		static GameObject Rig(GameObject rig, RigSegment seg, RigType type, SailType sail, Vector3 pos) {
			GameObject go = B.Quad(seg + "_" + type, rig);
			go.transform.localPosition = pos;
			var e = go.AddComponent<RigElement>();
			e.segment = seg;
			e.level = RigLevel.deck;
			e.type = type;
			e.sailType = sail;
			Vector3[] at = { Vector3.up * 3, Vector3.zero, Vector3.down * 3, Vector3.left * 2, Vector3.right * 2 };
			e.hook = new Transform[at.Length];
			for (int i = 0; i < at.Length; i++) {
				e.hook[i] = B.Quad("Hook" + i, go).transform;
				e.hook[i].localPosition = at[i];
			}
			return go;
		}

		static GameObject Fx(string name) { return Asset("Fx/" + name, go => { }); }

		/// <summary>A blank asset shared by the catalogue's ships: made by the first, loaded by the others.</summary>
		static GameObject Asset(string path, System.Action<GameObject> build) {
			return (GameObject)Resources.Load(path) ?? EngineHost.Prefab(path, build);
		}

		static void Art(GameObject go) {
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>().material = B.Mat();
		}

		/// <summary>
		/// After Prefabs.Register: balls, barrels and crates hit through triggers; balls are on a layer that ignores itself, so the
		/// two balls of a double shot, which start at one point, fly on; fort balls fly straight, barrels and crates float (no
		/// gravity) and barrels are carried kinematically until they land; a barrel's warning sign; the oil's fire on the fire
		/// layer (16) that ShipAI's casts steer around; the forts' walls.
		/// </summary>
		public static void Prefabs() {
			const int balls = 15;
			Physics.IgnoreLayerCollision(balls, balls);
			foreach (string p in new[] { "Ball_ball", "Ball_chainball", "Ball_crewball", "Ball_explball", "Ball_Fort", "Ball_Mortar",
				"Barrel_Trap", "Barrel_Trap_Extra", "Barrel_Trap_Oil", "FloatingCrate" }) {
				var go = (GameObject)Resources.Load(p);
				go.GetComponent<Collider>().isTrigger = true;
				go.GetComponent<Rigidbody>().useGravity = p.StartsWith("Ball_") && p != "Ball_Fort";
				if (p.StartsWith("Ball_"))
					go.layer = balls;
				if (p.StartsWith("Barrel")) {
					go.GetComponent<Rigidbody>().isKinematic = true;
					go.GetComponent<BarrelTrap>().warning.AddComponent<WarningSign>();
				}
			}
			GameObject fire = ((GameObject)Resources.Load("Barrel_Trap_Oil")).GetComponent<BarrelTrap>().fx;
			fire.layer = 16;
			var burning = fire.AddComponent<BoxCollider>();
			burning.size = new Vector3(10, 2, 10);
			burning.isTrigger = true;
			// The town's forts take mortar shells on their walls (Fort.Hit).
			foreach (GameObject fort in ((GameObject)Resources.Load("Area/Area_Town")).GetComponentInChildren<FortGenerator>().fort)
				fort.AddComponent<BoxCollider>().size = new Vector3(40, 20, 40);
		}

		/// <summary>
		/// ShipControl's fire controls on the HUD, each sending the ShipControl method it is named after or stands for. ShipControl
		/// shows Button_Guns in sailing mode at sea and the fire UI in guns mode: Button_Sailing / Button_Reload (sails up, sails
		/// down), Button_Fire, Button_Ammo (its material the loaded ammo) opening the ammo window (Button_ball, _chainball,
		/// _crewball, _explball, Button_Double), Button_FireMortar / Button_MoveMortar. The batteries' buttons turn round their
		/// pivot with the camera; Button_TakePreviousShip / Button_TakeNextShip; Button_OpenSkills (shown with barrels, oil or rum in the
		/// hold) opens Button_CloseSkills with Button_ThrowBarrel, Button_ThrowOil, Button_UseRum. Counts are ShipControl's texts.
		/// </summary>
		public static void FireControls(ShipControl c, GameObject hud) {
			GameObject sc = c.gameObject, go = B.Go("FireControls", hud);
			go.transform.localPosition = new Vector3(0, 0, 5);
			c.showFireUIbutton = PortScreens.Btn("Button_Guns", go, 13, -5, sc, "ChangeShipMode", -1);
			c.showFireUIbutton.SetActive(false);	// ShipControl shows it only at sea
			c.fireUI = B.Go("FireUI", go);
			PortScreens.Btn("Button_Sailing", c.fireUI, 13, -5, sc, "ChangeShipMode", 1);
			PortScreens.Btn("Button_Reload", c.fireUI, 11, -5, sc, "ChangeShipMode", -1);
			PortScreens.Btn("Button_Fire", c.fireUI, 13, -7, sc, "FireAuto");
			GameObject ammo = PortScreens.Btn("Button_Ammo", c.fireUI, 11, -7, null, null);
			c.ammoButton = ammo.GetComponent<MeshRenderer>();
			c.ammoWindow = ammo.GetComponent<MUI_Button>().show = B.Go("AmmoWindow", c.fireUI);
			c.ammoText = new TextMesh[5];
			for (int i = 0; i < 4; i++) {
				GameObject b = PortScreens.Btn("Button_" + (eCargo)i, c.ammoWindow, 5 + 2 * i, -3.5f, sc, "SetAmmo", i);
				b.GetComponent<MUI_Button>().hide = c.ammoWindow;
				c.ammoText[i] = B.Text("Count", b);
			}
			PortScreens.Btn("Button_Double", c.ammoWindow, 13, -3.5f, sc, "SetDouble").GetComponent<MUI_Button>().hide = c.ammoWindow;
			c.ammoWindow.SetActive(false);
			c.ammoText[4] = B.Text("Count", PortScreens.Btn("Button_FireMortar", c.fireUI, 9, -7, sc, "FireMortar"));
			PortScreens.Btn("Button_MoveMortar", c.fireUI, 7, -7, sc, "MoveMortar");

			// Right, left, front, back: the pivot's turn (camera less ship heading less 45 degrees) squares them to the view.
			c.batteryPivot = B.Go("BatteryPivot", go).transform;
			c.batteryPivot.localPosition = new Vector3(-7, -5.5f, 0);
			Vector3[] at = { new Vector3(1, 1, 0), new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, -1, 0) };
			c.batteryPos = new Transform[4];
			for (int i = 0; i < 4; i++) {
				GameObject b = B.Button("Button_Battery_" + (batteryDirection)i, c.batteryPivot.gameObject);
				c.batteryPos[i] = B.Target(b, sc, "SetBattery", i).transform;
				c.batteryPos[i].localPosition = at[i];
			}
			PortScreens.Btn("Button_TakePreviousShip", go, -13, -2, sc, "PreviousShip");
			PortScreens.Btn("Button_TakeNextShip", go, -11, -2, sc, "NextShip");

			c.buttonOpenSkills = PortScreens.Btn("Button_OpenSkills", go, -13, 0, null, null);
			c.buttonCloseSkills = PortScreens.Btn("Button_CloseSkills", go, -13, 0, null, null);
			MUI_Button open = c.buttonOpenSkills.GetComponent<MUI_Button>(), close = c.buttonCloseSkills.GetComponent<MUI_Button>();
			open.show = close.hide = c.buttonCloseSkills;
			close.show = open.hide = c.buttonOpenSkills;
			string[] items = { "ThrowBarrel", "ThrowOil", "UseRum" };
			int[] count = { 0, 1, 5 };
			c.extraText = new TextMesh[6];
			for (int i = 0; i < 3; i++) {
				GameObject b = PortScreens.Btn("Button_" + items[i], c.buttonCloseSkills, 2 + 2 * i, 0, sc, items[i]);
				c.extraText[count[i]] = B.Text("Count", b);
			}
			for (int i = 2; i < 5; i++) c.extraText[i] = B.Text("extraText" + i, sc);
			c.buttonCloseSkills.SetActive(false);
		}

		/// <summary>The options screen's battle checks: tilt steering (the gyroscope rudder) and auto-aim of the batteries.</summary>
		public static void Options(GameObject ui) {
			GameObject options = ui.transform.Find("OptionsScreen").gameObject;
			string[] names = { "Check_Tilt", "Check_Aim" };
			eCheck[] vals = { eCheck.gyroscope, eCheck.batteryAim };
			for (int i = 0; i < names.Length; i++) {
				var c = B.Label(B.Button(names[i], options), names[i].Substring(6).ToUpper()).AddComponent<MUI_Checkbox>();
				c.transform.localPosition = new Vector3(-8, -2 * i, 5);
				c.val = vals[i];
				c.mark = B.Text("Mark", c.gameObject, "X").gameObject;
			}
		}

		/// <summary>In the sea scene: the boarding fight (its button shows beside an enemy, with the skill) and the pick-up notice.</summary>
		public static void Sea(GameObject ui, GameObject hud) {
			GameObject go = B.Go("Ship_UI_Fight", ui);
			go.SetActive(false);
			var f = go.AddComponent<Ship_UI_Fight>();
			f.mainScreen = hud;
			f.fightButton = B.Label(B.Target(B.Button("Button_Fight", go), go, "StartFight"), "FIGHT");
			f.fightButton.transform.localPosition = new Vector3(3, -6, 5);
			f.fightScreen = B.Go("FightScreen", go, typeof(LockGameInput));
			f.fightScreen.transform.localPosition = new Vector3(0, 0, 5);
			f.name1 = B.Text("Name1", f.fightScreen);
			f.crew1 = B.Text("Crew1", f.fightScreen);
			f.name2 = B.Text("Name2", f.fightScreen);
			f.crew2 = B.Text("Crew2", f.fightScreen);
			f.state = B.Text("State", f.fightScreen);
			go.SetActive(true);

			GameObject p = B.Go("Window_PickupCargo", ui);
			p.SetActive(false);
			var w = p.AddComponent<Window_PickupCargo>();
			w.window = B.Go("PickupCargo", p);
			w.window.transform.localPosition = new Vector3(0, 3, 5);
			w.text = B.Text("Text", w.window);
			w.icon = B.Quad("Icon", w.window).GetComponent<MeshRenderer>();
			p.SetActive(true);
		}
	}
}
