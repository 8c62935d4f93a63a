// What the sea scene shows beside the jobs, in blank art: a ship's painted hull, rudder, wake and flag; the HUD's radar and
// wind arrow; the radar on the sea. (The ship's shadow, the fort's HP bar and the flags of towns and bases are in the prefabs.)
using UnityEngine;

namespace Host {
	static class DisplayParts {
		/// <summary>
		/// On a catalogue ship: the hull the code paints and measures (one half: Ship.Awake adds the mirrored one; 5 x 3 x 5
		/// as a ship without it counts), the rudder (Steer, hidden far off by LOD), the wake (Killwater, a child of the ship
		/// with its emitters) and the flag (Flag finds the ship above it).
		/// </summary>
		public static void Ship(GameObject go) {
			var ship = go.GetComponent<Ship>();
			GameObject hull = B.Quad("HullForDestruction", ship.hull.gameObject);
			hull.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(0, 0, -2.5f), new Vector3(2.5f, 3, 2.5f) };
			ship.hullForDestruction = hull.GetComponent<MeshRenderer>();
			GameObject rudder = B.Quad("Rudder", go);
			rudder.transform.localPosition = new Vector3(0, 0.5f, -3);
			rudder.AddComponent<Steer>();
			rudder.AddComponent<LOD>();
			var wake = B.Go("Killwater", go, typeof(Killwater)).GetComponent<Killwater>();
			wake.bowRight = Emitter("BowRight", wake.gameObject);
			wake.bowLeft = Emitter("BowLeft", wake.gameObject);
			wake.center = Emitter("Center", wake.gameObject);
			wake.right = Emitter("Right", wake.gameObject);
			B.Quad("Flag", go).AddComponent<Flag>().transform.localPosition = new Vector3(0, 12, 1);
		}

		static ParticleSystem Emitter(string name, GameObject parent) {
			return B.Go(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// The HUD's radar (icon templates by kind of ship: own, white flag or smugglers, others, cargo; the ship, the wind and the
		/// dead angles) and wind arrow; the radar on the sea, at the ship (icon templates by radar colour, then the fort's).
		/// </summary>
		public static void Sea(GameObject hud) {
			GameObject go = B.Go("Radar", hud);
			go.transform.localPosition = new Vector3(-11, 1, 5);
			var radar = go.AddComponent<Radar>();
			radar.prefab = Icons(go, 4);
			radar.icons = new Transform[0];
			B.Fill(radar, 2);
			B.Quad("WindArrow", hud).AddComponent<Wind_Arrow>().transform.localPosition = new Vector3(-11, 3, 5);
			var sea = B.Go("Radar_on_sea", (Transform)null).AddComponent<Radar_on_sea>();
			sea.prefab = Icons(sea.gameObject, 5);
		}

		static GameObject[] Icons(GameObject parent, int n) {
			var icons = new GameObject[n];
			for (int i = 0; i < n; i++) icons[i] = B.Quad("Icon" + i, parent);
			return icons;
		}
	}
}
