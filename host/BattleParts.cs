// What the sea battle's scripts read beyond the other setups: a ship's hit colliders, rig, sails, mortar and effects, the
// battle prefabs' physics settings, and the boarding-fight and picked-up-cargo screens.
using UnityEngine;

namespace Host {
	static class BattleParts {
		/// <summary>
		/// On a catalogue ship: hit colliders on layer 14 under "Colliders" (the casts take collider.parent.parent as the ship),
		/// hull and bow for balls and ramming, sails above; the barrel drop point astern, the effects, the ram sound, the mortar
		/// (kept only with upgrade 24) and a small rig of masts, yards, two sails and ropes.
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
			HitBox(cols, "Hull", hpType.hull, new Vector3(0, 1.5f, -0.5f), new Vector3(4, 5, 4));
			HitBox(cols, "Bow", hpType.bow, new Vector3(0, 1.5f, 2.25f), new Vector3(2, 5, 1.5f));
			HitBox(cols, "Sails", hpType.sail, new Vector3(0, 8, 0), new Vector3(3, 8, 4));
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
		/// After Prefabs.Register: balls, barrels and crates hit through triggers; fort balls fly straight, barrels and crates
		/// float (no gravity) and barrels are carried kinematically until they land; a barrel's warning sign; the forts' walls.
		/// </summary>
		public static void Prefabs() {
			foreach (string p in new[] { "Ball_ball", "Ball_chainball", "Ball_crewball", "Ball_explball", "Ball_Fort", "Ball_Mortar",
				"Barrel_Trap", "Barrel_Trap_Extra", "Barrel_Trap_Oil", "FloatingCrate" }) {
				var go = (GameObject)Resources.Load(p);
				go.GetComponent<Collider>().isTrigger = true;
				go.GetComponent<Rigidbody>().useGravity = p.StartsWith("Ball_") && p != "Ball_Fort";
				if (p.StartsWith("Barrel")) {
					go.GetComponent<Rigidbody>().isKinematic = true;
					go.GetComponent<BarrelTrap>().warning.AddComponent<WarningSign>();
				}
			}
			// The town's forts take mortar shells on their walls (Fort.Hit).
			foreach (GameObject fort in ((GameObject)Resources.Load("Area/Area_Town")).GetComponentInChildren<FortGenerator>().fort)
				fort.AddComponent<BoxCollider>().size = new Vector3(40, 20, 40);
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
