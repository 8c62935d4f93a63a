// Scene "shipyard": ShipData builds the ship catalogue (kept over loads) and moves on to the sea.
using UnityEngine;

namespace Host {
	static class ShipyardScene {
		public static void Build() {
			GameObject ui = Scenes.UICamera();
			GameObject go = B.Go("ShipData", (Transform)null);
			var data = go.AddComponent<ShipData>();
			data.text = B.Text("LoadingText", ui);
			Catalogue.Ships(go);
		}
	}
}
