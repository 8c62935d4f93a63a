// The prefabs and assets the code loads by path through Resources.Load, as blank placeholders with the components their users expect.
using System;
using UnityEngine;

namespace Host {
	static class Prefabs {
		public static void Register() {
			MapScreens.Areas();	// the areas Location.StartMission loads
			EngineHost.Prefab("Area/Area_Multiplayer", go => { });

			EngineHost.Prefab("ShipShadow", go => { Art(go); go.AddComponent<ShipShadow>(); });
			foreach (string fx in new[] { "Shoot_BigSmoke", "ExplBarrel", "ExplCannon", "ExplWater" })
				EngineHost.Prefab(fx, Sound);
			EngineHost.Prefab("FireOnWater", go => { });
			foreach (string b in new[] { "Barrel_Trap", "Barrel_Trap_Extra", "Barrel_Trap_Oil" })
				EngineHost.Prefab(b, go => { Art(go); Body(go, typeof(BoxCollider)); B.Fill(go.AddComponent<BarrelTrap>()).oil = b.EndsWith("Oil"); });
			EngineHost.Prefab("FloatingCrate", go => { Art(go); Body(go, typeof(BoxCollider)); B.Fill(go.AddComponent<FloatingCrate>()); });
			// Cannon balls by ammo type (CannonBattery.Init): ball and explosive hit the hull, chain the sails, grape the crew.
			hpType[] hits = { hpType.hull, hpType.sail, hpType.crew, hpType.hull };
			for (int i = 0; i < 4; i++) {
				hpType hit = hits[i];
				EngineHost.Prefab("Ball_" + (eCargo)i, go => { Art(go); Body(go, typeof(SphereCollider)); B.Fill(go.AddComponent<CannonBall>()).type = hit; });
			}
			EngineHost.Prefab("Ball_Fort", go => { Body(go, typeof(SphereCollider)); B.Fill(go.AddComponent<CannonBall_Fort>()); });
			EngineHost.Prefab("Ball_Mortar", go => {
				Body(go, typeof(SphereCollider));
				var m = B.Fill(go.AddComponent<CannonBall_Mortar>());
				m.sc = go.GetComponent<SphereCollider>();
			});
			EngineHost.Prefab("cargo/cargo_icon", go => { Art(go); go.AddComponent<BoxCollider>(); go.AddComponent<MUI_Button>(); B.Text("Text", go); });

			// Materials: ship colours, sails, cargo icons, map icons.
			for (int i = 0; i < 12; i++)
				foreach (string m in new[] { "Hull_", "Wood_rig_", "Cabin_" })
					EngineHost.RegisterResource("Materials/" + m + i, B.Mat());
			EngineHost.RegisterResource("Materials/sails_damaged", B.Mat());
			foreach (eCargo c in Enum.GetValues(typeof(eCargo)))
				EngineHost.RegisterResource("cargo/" + c, B.Mat());
			EngineHost.RegisterResource("cargo/crew", B.Mat());
			foreach (string icon in new[] { "mission_cargo", "mission", "mission_fight", "mission_convoy", "mission_smuggler", "mission_help",
				"mission_pirates", "mission_taxship", "base", "wic", "base_attack", "town_player", "town_british", "town_spanish",
				"town_french", "town_danish", "town_dutch" })
				EngineHost.RegisterResource("Area/UI_mapicon_" + icon, B.Mat());
			BattleParts.Prefabs();
		}

		static void Art(GameObject go) {
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>().material = B.Mat();
		}

		/// <summary>The shot's or explosion's sound (a blank clip): RandomPitch plays it, at a random pitch, when sound is on.</summary>
		static void Sound(GameObject go) {
			var a = go.AddComponent<AudioSource>();
			a.clip = new AudioClip();
			a.playOnAwake = false;
			go.AddComponent<RandomPitch>();
		}

		static void Body(GameObject go, Type collider) {
			go.AddComponent(collider);
			go.AddComponent<Rigidbody>();
		}
	}
}
