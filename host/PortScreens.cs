// The port screens in the sea scene (shipyard, cargo and crew, market, upgrades, crew pay, scrapping, fleet orders, ship info, tavern,
// reputation, pirates, captain skills, the passenger offer), each a window opened by a HUD button in port; and the buildings a captured base shows.
using UnityEngine;

namespace Host {
	static class PortScreens {
		static GameObject bar;
		static int count;

		public static void Build(GameObject ui, GameObject hud) {
			bar = B.Go("PortButtons", hud, typeof(HideOnMission));
			count = 0;
			BuyShip(ui);
			CargoExchange(ui);
			Market(ui);
			Upgrades(ui);
			Crew(ui);
			Payment(ui, hud);
			Recycle(ui);
			Fleet(ui);
			Info(ui);
			Tavern(ui);
			Reputation(ui);
			Pirates(ui);
			Skills(ui);
			Passenger(ui);
			Buildings();
		}

		static GameObject At(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x, y, go.transform.localPosition.z);
			return go;
		}

		/// <summary>A button sending function (with param) to target, with a caption.</summary>
		public static GameObject Btn(string name, GameObject parent, float x, float y, GameObject target, string function, object param = null) {
			return At(B.Label(B.Target(B.Button(name, parent), target, function, param), name.Replace("Button_", "").ToUpper()), x, y);
		}

		/// <summary>
		/// A window (closed) in front of the HUD, its open button in the port column and its CLOSE button. The open button
		/// shows in a base and a town (ShowGameCondition), where the caller may narrow it.
		/// </summary>
		static GameObject Window(string name, GameObject ui, out GameObject open, out GameObject close) {
			GameObject w = B.Go(name, ui, typeof(LockGameInput));
			w.transform.localPosition = new Vector3(0, 0, 4.5f);
			open = B.Button("Button_" + name, bar);
			open.transform.localPosition = new Vector3(count % 2 == 0 ? 10.8f : 12.6f, 4 - count / 2 * 1.4f, 5);
			B.Label(open, name.ToUpper());
			open.AddComponent<MUI_Button>().show = w;
			var gate = open.AddComponent<ShowGameCondition>();
			gate.showInBase = gate.showInTown = true;
			gate.checkDelaySec = 0.5f;
			count++;
			close = At(B.Label(B.Target(B.Button("Button_Close" + name, w), null, null), "CLOSE"), 8, 6);
			close.GetComponent<MUI_Button>().hide = w;
			return w;
		}

		static GameObject Window(string name, GameObject ui) {
			return Window(name, ui, out _, out _);
		}

		static ShowGameCondition Gate(string name) {
			return bar.transform.Find("Button_" + name).GetComponent<ShowGameCondition>();
		}

		static TextMesh Txt(string name, GameObject parent, float x, float y) {
			return At(B.Text(name, parent).gameObject, x, y).GetComponent<TextMesh>();
		}

		/// <summary>Ship_UI_BuyShip: three offers, each with its texts and a buy button.</summary>
		static void BuyShip(GameObject ui) {
			GameObject w = Window("Shipyard", ui, out GameObject open, out GameObject close);
			// The offers come from the map parts bought (ShipData needs Player.maxMap 1 or more, task 18's map).
			Gate("Shipyard").showIfTaskGreaterOrEqual = eTask.task19;
			var s = w.AddComponent<Ship_UI_BuyShip>();
			s.buttonOpenWindow = open;
			s.buttonClose = close;
			s.shipSlot = new GameObject[3];
			s.buttonBuy = new GameObject[3];
			string[] rows = { "Name", "Type", "Hull", "Sails", "Crew", "Cargo", "Speed", "Speed2", "DeadAngle", "Cannons", "Price" };
			var t = new TextMesh[rows.Length][];
			for (int r = 0; r < rows.Length; r++) t[r] = new TextMesh[3];
			for (int i = 0; i < 3; i++) {
				GameObject slot = At(B.Go("Slot" + i, w), -8 + 7 * i, 4);
				s.shipSlot[i] = slot;
				for (int r = 0; r < rows.Length; r++) t[r][i] = Txt(rows[r], slot, 0, -0.8f * r);
				s.buttonBuy[i] = Btn("Button_Buy" + i, slot, 0, -9.5f, w, "OnBuyShip", i);
			}
			s.textName = t[0]; s.textType = t[1]; s.textHull = t[2]; s.textSails = t[3]; s.textCrew = t[4]; s.textCargo = t[5];
			s.textSpeed = t[6]; s.textSpeed2 = t[7]; s.textDeadAngle = t[8]; s.textCannons = t[9]; s.textPrice = t[10];
			w.SetActive(false);
		}

		/// <summary>Ship_UI_CargoExchange: two holds (icons at cargo1, cargo2), crew buttons, the amount helper and the no-space note.</summary>
		static void CargoExchange(GameObject ui) {
			GameObject w = Window("Cargo", ui);
			Gate("Cargo").showOnlyIfMoreManifestsAvailable = true;
			var c = w.AddComponent<Ship_UI_CargoExchange>();
			c.cargo1 = At(B.Go("Cargo1", w), -12, 4).transform;
			c.cargo2 = At(B.Go("Cargo2", w), -12, -1).transform;
			c.darker1 = At(B.Quad("Darker1", w), -8, 3.5f).GetComponent<Renderer>();
			c.darker2 = At(B.Quad("Darker2", w), -8, -1.5f).GetComponent<Renderer>();
			c.matShip = B.Mat();
			c.matWarehouse = B.Mat();
			c.name1 = Txt("Name1", w, 0, 5); c.weight1 = Txt("Weight1", w, 0, 4.2f); c.cannon1 = Txt("Cannon1", w, 0, 3.4f);
			c.name2 = Txt("Name2", w, 0, 0); c.weight2 = Txt("Weight2", w, 0, -0.8f); c.cannon2 = Txt("Cannon2", w, 0, -1.6f);
			c.nextButton = new[] { Btn("Button_Next1", w, 4, 5, w, "NextManifest", 1), Btn("Button_Next2", w, 4, 0, w, "NextManifest", 2) };
			c.crew1 = CrewButton("Button_MoveCrew1", w, 4, 3.4f, "MoveCrew1");
			c.crew2 = CrewButton("Button_MoveCrew2", w, 4, -1.6f, "MoveCrew2");
			GameObject h = At(B.Go("Helper", w), 0, -5);
			c.helper = h;
			c.sliderText = Txt("SliderText", h, -4, 0);
			c.sliderWeightText = Txt("SliderWeight", h, 4, 0);
			c.button = new[] { At(B.Label(B.Quad("Down", h), "DOWN"), -6, -1), At(B.Label(B.Quad("Up", h), "UP"), -6, -1), At(B.Quad("Icon", h), -6, 0) };
			Slider(h);
			Btn("Button_Move", h, 5, -1, w, "ProceedMove");
			c.noSpaceWondow = NoSpace(w);
			w.SetActive(false);
		}

		/// <summary>The note a hold with no space shows, closed by its button.</summary>
		static GameObject NoSpace(GameObject w) {
			GameObject n = At(B.Go("NoSpaceWindow", w), 0, -5);
			B.Text("Text", n, "tNoSpaceForMoreCargo").gameObject.AddComponent<TranslatedText>();
			Btn("Button_CloseNoSpace", n, 0, -1.5f, null, null).GetComponent<MUI_Button>().hide = n;
			n.SetActive(false);
			return n;
		}

		/// <summary>Ship_UI_Market (in a town): the ship's hold (tap: sell) over the market's (tap: buy), and the amount helper.</summary>
		static void Market(GameObject ui) {
			GameObject w = Window("Market", ui);
			Gate("Market").showInBase = false;
			Gate("Market").showOnlyIfHaveShip = true;
			var s = w.AddComponent<Ship_UI_Market>();
			s.cargo1 = At(B.Go("Cargo1", w), -12, 4).transform;
			s.cargo2 = At(B.Go("Cargo2", w), -12, -1).transform;
			s.name1 = Txt("Name1", w, 0, 5);
			GameObject h = At(B.Go("CargoHelper", w, typeof(CargoHelper)), 0, -5);
			s.helper = h.GetComponent<CargoHelper>();
			s.helper.sliderText = Txt("SliderText", h, -4, 0);
			s.helper.weightText = Txt("Text", At(B.Go("Weight", h), 4, 0), 0, 0);
			s.helper.icon = At(B.Quad("Icon", h), -6, 0).GetComponent<Renderer>();
			Slider(h);
			Btn("Button_OK", h, 5, -1, h, "End");
			s.noSpaceWindow = NoSpace(w);
			w.SetActive(false);
		}

		/// <summary>The amount helpers' slider (the amount is 1 + its value times the helper's maximum).</summary>
		static void Slider(GameObject h) {
			GameObject slider = At(B.Button("Slider", h, typeof(MUI_Slider)), 0, -1);
			slider.transform.localScale = new Vector3(6, 1, 1);
			var sl = slider.GetComponent<MUI_Slider>();
			sl.val = eSlider.usage;
			sl.square = B.Quad("Square", slider).transform;
		}

		/// <summary>A crew count that is its own button (the screen hides it for a warehouse).</summary>
		static TextMesh CrewButton(string name, GameObject w, float x, float y, string function) {
			TextMesh t = Txt(name, w, x, y);
			t.gameObject.AddComponent<BoxCollider>();
			B.Target(t.gameObject, w, function);
			return t;
		}

		/// <summary>Ship_UI_Upgrades: the upgrade buttons (MUI_click_Upgrade: id, prerequisite, price) and the description window.</summary>
		static void Upgrades(GameObject ui) {
			GameObject w = Window("Upgrades", ui);
			Gate("Upgrades").showOnlyIfHaveShip = true;
			var u = w.AddComponent<Ship_UI_Upgrades>();
			u.title = Txt("Title", w, 0, 6);
			u.buttons = B.Go("Buttons", w);
			// Upgrades 1..27; the second of each pair needs the first (2 needs 1, 4 needs 3, ...).
			int[] needs = { 0, 0, 1, 0, 3, 0, 5, 0, 7, 0, 0, 0, 0, 0, 0, 0, 15, 0, 0, 0, 0, 20, 0, 0, 0, 24, 0, 0 };
			for (int id = 1; id <= 27; id++) {
				GameObject b = At(B.Label(B.Button("Button_Upgrade" + id, u.buttons), "U" + id), -12 + 2.4f * ((id - 1) % 9), 4 - 2 * ((id - 1) / 9));
				var c = b.AddComponent<MUI_click_Upgrade>();
				c.screen = u;
				c.id = id;
				c.prev = needs[id];
				c.price = 50 * (2 + id % 9);
			}
			GameObject d = u.descriptionWindow = B.Go("Description", w);
			u.descriptionTitle = Txt("DescriptionTitle", d, 0, 3);
			u.descriptionText = Txt("DescriptionText", d, 0, 2);
			u.icon = At(B.Quad("Icon", d), -4, 3).GetComponent<Renderer>();
			u.upgradeButton = Btn("Button_UpgradeNow", d, 2, -4, w, "UpgradeNow");
			u.upgradeButton.GetComponent<MUI_Button>().hide = d;
			u.upgradeButton.GetComponent<MUI_Button>().show = u.buttons;
			u.getGoldButton = Btn("Button_GetGold", d, 0, -4, null, null);
			GameObject back = Btn("Button_Back", d, -2, -4, null, null);
			back.GetComponent<MUI_Button>().hide = d;
			back.GetComponent<MUI_Button>().show = u.buttons;
			w.SetActive(false);
		}

		/// <summary>Window_Crew: hire (+) or dismiss (-) crew of the selected ship.</summary>
		static void Crew(GameObject ui) {
			GameObject w = Window("Crew", ui);
			Gate("Crew").showOnlyIfHaveShip = true;
			var c = w.AddComponent<Window_Crew>();
			c.text = Txt("Text", w, 0, 2);
			int[] n = { -10, -1, 1, 10 };
			for (int i = 0; i < n.Length; i++) Btn("Button_Crew" + (n[i] > 0 ? "+" : "") + n[i], w, -3 + 2 * i, 0, w, "AddCrew", n[i]);
			w.SetActive(false);
		}

		/// <summary>Ship_UI_Payment: the pay button on the HUD (shown when pay is due) opens the bill; pay or wait.</summary>
		static void Payment(GameObject ui, GameObject hud) {
			GameObject go = B.Go("Payment", ui);
			var p = go.AddComponent<Ship_UI_Payment>();
			GameObject w = B.Go("PaymentWindow", go, typeof(LockGameInput));
			w.transform.localPosition = new Vector3(0, 0, 4.5f);
			p.buttonPayOnMap = Btn("Button_PayCrew", hud, -9, 7, go, "UpdatePaymentText");
			p.buttonPayOnMap.transform.localPosition += Vector3.forward * 5;
			p.buttonPayOnMap.GetComponent<MUI_Button>().show = w;
			p.textPay = Txt("TextPay", w, 0, 2);
			p.buttonPay = Btn("Button_Pay", w, -2, 0, go, "PaymentPay");
			p.buttonPay.GetComponent<MUI_Button>().hide = w;
			Btn("Button_Wait", w, 2, 0, go, "PaymentWait").GetComponent<MUI_Button>().hide = w;
			p.windowInfo = B.Go("PaymentInfo", go);
			p.windowInfo.transform.localPosition = new Vector3(0, 0, 4.5f);
			p.textInfo = Txt("TextInfo", p.windowInfo, 0, 2);
			Btn("Button_CloseInfo", p.windowInfo, 0, 0, null, null).GetComponent<MUI_Button>().hide = p.windowInfo;
			w.SetActive(false);
			p.windowInfo.SetActive(false);
		}

		/// <summary>Ship_UI_Recycle: the salvage of the selected ship and the scrap button.</summary>
		static void Recycle(GameObject ui) {
			GameObject w = Window("Scrap", ui, out _, out GameObject close);
			Gate("Scrap").showInTown = false;
			Gate("Scrap").showOnlyIfWarehouseAvailable = true;
			var r = w.AddComponent<Ship_UI_Recycle>();
			r.buttonClose = close;
			r.valueWood = Txt("Wood", w, 0, 3);
			r.valueSailcloth = Txt("Sailcloth", w, 0, 2);
			r.valueGuns = Txt("Guns", w, 0, 1);
			r.labelWarehouseInfo = Txt("WarehouseInfo", w, 0, -1);
			r.labelWarehouseInfo.text = "tNoSpaceForMoreCargo";
			r.labelWarehouseInfo.gameObject.AddComponent<TranslatedText>();
			r.shipyardInfo = Txt("ShipyardInfo", w, 0, -1);
			r.shipyardInfo.text = "tShipyard";
			r.shipyardInfo.gameObject.AddComponent<TranslatedText>();
			r.buttonRecycle = Btn("Button_Recycle", w, 0, -3, w, "OnRecycle");
			w.SetActive(false);
		}

		/// <summary>Ship_UI_AI_Control (with its scroll) and the line prefab (Ship_UI_AI_ShipLine); orders for all ships.</summary>
		static void Fleet(GameObject ui) {
			GameObject w = Window("Fleet", ui);
			Gate("Fleet").showInMission = true;	// orders at sea too: its button is on the HUD itself
			Gate("Fleet").transform.parent = bar.transform.parent;
			GameObject list = B.Go("List", w, typeof(MUI_Scroll));
			var c = list.AddComponent<Ship_UI_AI_Control>();
			c.height = 3;
			GameObject l = c.linePrefab = At(B.Go("Line", list), 0, 4);
			var s = l.AddComponent<Ship_UI_AI_ShipLine>();
			s.text = new TextMesh[5];
			string[] names = { "Name", "Type", "Crew", "Guns", "Cargo" };
			for (int i = 0; i < 5; i++) s.text[i] = Txt(names[i], l, -11 + 3 * i, 1);
			string[] ai = { "STAY", "ESCAPE", "ATTACK" };
			s.button = new GameObject[3];
			for (int i = 0; i < 3; i++) {
				s.button[i] = B.Text("Order", l, ai[i]).gameObject;
				At(s.button[i], 4, 1);
				Param(Btn("Button_" + ai[i].Substring(0, 1) + ai[i].Substring(1).ToLower(), l, -11 + 2.2f * i, 0, l, "SetAIType"), i);
			}
			s.ammoButton = new GameObject[5];
			for (int i = 0; i < 5; i++) s.ammoButton[i] = Param(Btn("Button_Ammo" + i, l, -4 + 1.4f * i, 0, l, "SetAmmo"), i < 4 ? i : -1);
			Btn("Button_Center", l, 4, 0, l, "Center");
			s.bkg = B.Quad("Bkg", l).GetComponent<Renderer>();
			s.shipHP = B.Fill(At(B.Quad("HP", l), 6, 1).AddComponent<Ship_HP_bar>(), 1);
			for (int i = 0; i < 3; i++) Btn("Button_All" + ai[i].Substring(0, 1) + ai[i].Substring(1).ToLower(), w, -11 + 2.2f * i, -6, list, "SetAIType", i);
			for (int i = 0; i < 5; i++) Btn("Button_AllAmmo" + i, w, -3 + 1.4f * i, -6, list, "SetAmmo", i < 4 ? i : -1);
			w.SetActive(false);
		}

		/// <summary>A prefab button's parameter as the inspector holds it (Instantiate copies it).</summary>
		static GameObject Param(GameObject button, int p) {
			button.GetComponent<MUI_Button>().param = "" + p;
			return button;
		}

		/// <summary>Ship_Info: the selected ship's stats, hold, HP bars; next ship, stay in port, set sail.</summary>
		static void Info(GameObject ui) {
			GameObject w = Window("ShipInfo", ui);
			Gate("ShipInfo").showOnlyIfHaveShip = true;
			var s = w.AddComponent<Ship_Info>();
			s.title = Txt("Title", w, 0, 6);
			s.textType = Txt("Type", w, 0, 5.2f);
			s.weight = Txt("Weight", w, 0, 4.4f);
			s.text = Txt("Text", w, -6, 3);
			s.text2 = Txt("Text2", w, -2, 3);
			s.text3 = Txt("Text3", w, 2, 3);
			s.text4 = Txt("Text4", w, 4, 3);
			s.text5 = Txt("Text5", w, 6, 3);
			s.textOpis = Txt("Description", w, 0, -5);
			s.cargoAnchor = At(B.Quad("CargoAnchor", w), -8, 1).transform;
			s.nextButton = Btn("Button_NextShip", w, -4, -7, w, "NextManifest");
			// Each shows the ship's state (Ship_Info.UpdateButtons) and a click changes it.
			s.stayButton = Btn("Button_StaysInPort", w, 0, -7, w, "SetSail");
			s.sailButton = Btn("Button_SailsWithFleet", w, 0, -7, w, "StayInPort");
			s.repairButton = Btn("Button_Repair", w, 4, -7, w, "Repair");
			B.Fill(At(B.Quad("HP", w), 8, 4).AddComponent<Ship_HP_bar>(), 1).playerShip = true;
			w.SetActive(false);
		}

		/// <summary>MissionManager: up to three rumours to buy, then the result panel.</summary>
		static void Tavern(GameObject ui) {
			GameObject w = Window("Tavern", ui);
			Gate("Tavern").showInBase = false;
			Gate("Tavern").showOnlyIfHaveShip = true;
			var m = w.AddComponent<MissionManager>();
			GameObject list = B.Go("Rumours", w), res = B.Go("Result", w);
			m.window = new[] { list, res };
			m.text = Txt("Text", list, 0, 4);
			m.buttons = new TextMesh[3];
			m.bText = new TextMesh[3];
			for (int i = 0; i < 3; i++) {
				GameObject b = At(B.Target(B.Button("Button_Rumour" + i, list), w, "Rummors", i), -4, 2 - 1.5f * i);
				m.buttons[i] = B.Text("Text", b);
				m.bText[i] = Txt("Rumour" + i, b, 4, 0);	// part of the button, which MissionManager shows and hides
			}
			m.result = Txt("Text", res, 0, 4);
			m.newMissionText = B.Text("NewMission", w).gameObject;
			w.SetActive(false);
		}

		/// <summary>Reputation: the five nations with their bars and parole buttons.</summary>
		static void Reputation(GameObject ui) {
			GameObject w = Window("Reputation", ui);
			var r = w.AddComponent<global::Reputation>();
			r.text = new TextMesh[5];
			r.progress = new Renderer[5];
			r.parole = new GameObject[5];
			for (int i = 0; i < 5; i++) {
				r.text[i] = Txt("Text" + (i + 1), w, -4, 4 - 1.5f * i);
				r.progress[i] = At(B.Quad("Progress" + (i + 1), w), 2, 4 - 1.5f * i).GetComponent<Renderer>();
				r.parole[i] = Btn("Button_Parole" + (i + 1), w, 5, 4 - 1.5f * i, w, "Parole", i + 1);
			}
			w.SetActive(false);
		}

		/// <summary>Pirates: the seven pirate bands and their flags.</summary>
		static void Pirates(GameObject ui) {
			GameObject w = Window("Pirates", ui);
			var p = w.AddComponent<global::Pirates>();
			p.text = new TextMesh[7];
			p.flag = new Renderer[7];
			for (int i = 0; i < 7; i++) {
				p.text[i] = Txt("Text" + (i + 1), w, 0, 5 - 1.5f * i);
				p.flag[i] = At(B.Quad("Flag" + (i + 1), w), -6, 5 - 1.5f * i).GetComponent<Renderer>();
			}
			w.SetActive(false);
		}

		/// <summary>
		/// Ship_UI_Skills: the captain skill buttons (MUI_click_Upgrade: skill, prerequisite) and the description window; the
		/// HUD button's mark (ShowWhenSkillPoints) shows while skill points are left.
		/// </summary>
		static void Skills(GameObject ui) {
			GameObject w = Window("Skills", ui, out GameObject open, out _);
			B.Quad("SkillPointsMark", open).AddComponent<ShowWhenSkillPoints>();
			var s = w.AddComponent<Ship_UI_Skills>();
			s.title = Txt("Title", w, 0, 6);
			s.buttons = B.Go("Buttons", w);
			// The skill numbers the game reads, each with the one it needs first (placeholder data).
			int[,] skills = { { 1, 0 }, { 2, 1 }, { 3, 0 }, { 4, 3 }, { 5, 0 }, { 7, 0 }, { 8, 7 }, { 9, 0 }, { 10, 9 }, { 11, 0 }, { 12, 11 },
				{ 14, 0 }, { 15, 0 }, { 16, 0 }, { 17, 0 }, { 23, 0 }, { 24, 0 }, { 25, 1 }, { 26, 0 }, { 27, 23 }, { 28, 0 }, { 29, 28 } };
			for (int i = 0; i < skills.GetLength(0); i++) {
				int id = skills[i, 0];
				var c = At(B.Label(B.Button("Button_Skill" + id, s.buttons), "S" + id), -12 + 2.4f * (i % 9), 4 - 2 * (i / 9)).AddComponent<MUI_click_Upgrade>();
				c.skills = s;
				c.id = id;
				c.prev = skills[i, 1];
			}
			GameObject d = s.descriptionWindow = B.Go("Description", w);
			s.descriptionTitle = Txt("DescriptionTitle", d, 0, 3);
			s.descriptionText = Txt("DescriptionText", d, 0, 2);
			s.icon = At(B.Quad("Icon", d), -4, 3).GetComponent<Renderer>();
			s.upgradeButton = Btn("Button_Learn", d, 2, -4, w, "UpgradeNow");
			foreach (GameObject b in new[] { s.upgradeButton, Btn("Button_Back", d, -2, -4, null, null) }) {
				b.GetComponent<MUI_Button>().hide = d;
				b.GetComponent<MUI_Button>().show = s.buttons;
			}
			w.SetActive(false);
		}

		/// <summary>
		/// Passenger_Button: the passenger offer among the port buttons (a town's, on the days it offers one; a tap takes the
		/// passenger) and its window, which shows the fare paid on arrival.
		/// </summary>
		static void Passenger(GameObject ui) {
			GameObject w = Window("Passenger", ui, out GameObject open, out _);
			open.GetComponent<MUI_Button>().show = null;
			var p = open.AddComponent<Passenger_Button>();
			p.windowEnd = w;
			p.textEnd = Txt("Text", w, 0, 2);
			w.SetActive(false);
		}

		/// <summary>
		/// The base's buildings: BuildingsManager shows building[typeID] for each building manifest
		/// of the base, each a Building with its model (a caption here), site, progress bar and level; InitBuildings (a port
		/// button in a base) and the town centre it points the camera at.
		/// </summary>
		static void Buildings() {
			GameObject go = B.Go("Buildings", (Transform)null, typeof(BuildingsManager));
			var bm = go.GetComponent<BuildingsManager>();
			bm.building = new GameObject[11];
			bm.type = new eBuilding[11];
			for (int i = 0; i < 11; i++) {
				bm.type[i] = (eBuilding)i;
				GameObject g = bm.building[i] = B.Go("Building_" + (eBuilding)i, go, typeof(BoxCollider), typeof(SphereCollider));
				g.transform.localPosition = new Vector3(-300 + 60 * i, 0, 300);
				var b = g.AddComponent<Building>();
				b.type = (eBuilding)i;
				b.building = B.Label(B.Quad("Model", g), ((eBuilding)i).ToString().ToUpper());
				b.place = B.Quad("Place", g);
				b.progress = B.Quad("Progress", g).GetComponent<Renderer>();
				b.level = B.Text("Level", g);
			}
			B.Go("TownCenter", go).transform.localPosition = new Vector3(0, 0, 300);
			GameObject init = B.Label(B.Button("Button_Buildings", bar, typeof(HideNotInBase), typeof(InitBuildings)), "BUILDINGS");
			init.transform.localPosition = new Vector3(count % 2 == 0 ? 10.8f : 12.6f, 4 - count / 2 * 1.4f, 5);
			init.GetComponent<InitBuildings>().window = go;
		}
	}
}
