// The menu's services: in "mainmenu" the ads controller, analytics, the cloud-save module with its conflict box and the options
// screen (checks, sliders, resolution, language); in "sea" the shop (GameIAPShop, Mission_UI.iapShopScript), pause and the video offer;
// the on-screen keyboard beside a text field.
using UnityEngine;

namespace Host {
	static class MenuScreens {
		/// <summary>Language buttons: the codes the game knows; one without a language file leaves English.</summary>
		public static readonly string[] languages = { "EN", "GE", "ES", "FR", "PL", "RU" };

		public static void MainMenu(GameObject ui) {
			GameObject screen = ui.transform.Find("MainScreen").gameObject;
			// The services keep themselves across loads: built in the first scene the start loads only.
			GameObject cloud = GameObject.Find("CloudSave_Controller");
			if (!cloud) {
				B.Fill(B.Go("GameAdsController", (Transform)null, typeof(GameAdsController)).GetComponent<GameAdsController>());
				B.Go("GameAnalytics", (Transform)null, typeof(GameAnalytics));
				cloud = B.Go("CloudSave_Controller", (Transform)null, typeof(CloudSave_Controller));
			}

			// The conflict box (CloudSave_Game shows it, hiding the screens): take the cloud save or keep the local one.
			GameObject box = ui.transform.Find("CloudConflictMessage").gameObject;
			B.Text("Text", box, "tCloudNewerSave").gameObject.AddComponent<TranslatedText>();
			// The two saves side by side (CloudSave_Controller fills them): the labels, the local and the cloud save's values.
			string[] preview = { "Labels", "LocalSave", "CloudSave" };
			for (int i = 0; i < preview.Length; i++) At(B.Text(preview[i], box).gameObject, 4 * i - 6, 2);
			B.Label(B.Target(At(B.Button("Button_UseCloud", box), -2, -2), cloud, "UseCloudSave"), "CLOUD").GetComponent<MUI_Button>().hide = box;
			var local = B.Label(B.Target(At(B.Button("Button_UseLocal", box), 2, -2), cloud, "UseLocalSave"), "LOCAL").GetComponent<MUI_Button>();
			local.hide = box;
			local.show = screen;

			GameObject options = B.Go("OptionsScreen", ui, typeof(GameAdsBannerOff));
			var open = B.Label(At(B.Button("Button_Options", screen, typeof(MUI_Button)), 0, -3), "OPTIONS").GetComponent<MUI_Button>();
			open.show = options;
			open.hide = screen;
			var back = B.Label(At(B.Button("Button_Back", options, typeof(MUI_Button)), -8, -6), "BACK").GetComponent<MUI_Button>();
			back.show = screen;
			back.hide = options;
			Check(options, "Check_Music", eCheck.music, -8, 4);
			Check(options, "Check_Sound", eCheck.sound, -8, 2);
			Slider(options, "Slider_Music", eSlider.music, 0, 4);
			Slider(options, "Slider_Sound", eSlider.soundVolume, 0, 2);
			Slider(options, "Slider_Quality", eSlider.quality, 0, 0);
			Slider(options, "Slider_Resolution", eSlider.flat_resolution, 0, -2);
			var res = B.Go("ChangeResolution", options, typeof(ChangeResolution)).GetComponent<ChangeResolution>();
			res.cam = ui.GetComponent<Camera>();
			B.Fill(res).quad.SetActive(false);
			B.Text("ResolutionText", At(B.Go("Resolution", options), 6, -2)).gameObject.AddComponent<ResolutionText>();
			for (int i = 0; i < languages.Length; i++) {
				GameObject b = B.Label(At(B.Button("Button_Lang_" + languages[i], options, typeof(ForceLanguage)), 2 * i - 5, -4), languages[i]);
				b.GetComponent<ForceLanguage>().language = languages[i];
				B.Target(b, b, "Force");
			}
			ui.AddComponent<MUI_setup_ShowHide>().screens = new[] { screen, options };
			options.SetActive(false);
		}

		static void Check(GameObject parent, string name, eCheck val, float x, float y) {
			var c = B.Label(At(B.Button(name, parent), x, y), name.Substring(6).ToUpper()).AddComponent<MUI_Checkbox>();
			c.val = val;
			c.mark = B.Text("Mark", c.gameObject, "X").gameObject;
		}

		static void Slider(GameObject parent, string name, eSlider val, float x, float y) {
			GameObject go = At(B.Button(name, parent), x, y);
			go.transform.localScale = new Vector3(6, 1, 1);
			B.Text("Text", At(B.Go("Caption", parent), x - 5, y), name.Substring(7).ToUpper());
			var s = go.AddComponent<MUI_Slider>();
			s.val = val;
			s.square = B.Quad("Square", go).transform;
		}

		/// <summary>The sea scene's parts (before Mission_UI's fields are filled): the shop on the HUD's button, pause, and the video offer.</summary>
		public static void Sea(GameObject missionUI) {
			var mu = missionUI.GetComponent<Mission_UI>();
			GameObject hud = missionUI.transform.parent.Find("IngameUI").gameObject;
			mu.iapShopScript = Shop(missionUI, hud);
			var openShop = B.Label(At(B.Button("Button_Shop", hud, typeof(MUI_Button)), 9, 7), "SHOP").GetComponent<MUI_Button>();
			openShop.show = mu.iapShopScript.gameObject;
			openShop.hide = hud;
			// The upgrades window's get-gold button opens it the same way.
			var getGold = missionUI.transform.parent.Find("Upgrades/Description/Button_GetGold").GetComponent<MUI_Button>();
			getGold.show = openShop.show;
			getGold.hide = hud;
			// The shop's hints blink beside its button: free gold (a daily reward or a video is ready), a sale.
			var tip = B.Go("ShopTooltip", hud, typeof(GameIAPShop_Tooltip)).GetComponent<GameIAPShop_Tooltip>();
			tip.shopScript = mu.iapShopScript;
			tip.freeGoldTooltipItem = B.Text("FreeGold", At(B.Go("FreeGoldAnchor", tip.gameObject), 9, 6.3f), "FREE GOLD").gameObject;
			tip.saleInfo = B.Text("Sale", At(B.Go("SaleAnchor", tip.gameObject), 7, 6.3f), "SALE").gameObject;

			GameObject pause = B.Go("Pause", missionUI, typeof(Pause));
			GameObject window = At(B.Quad("PauseWindow", pause), 0, 0);
			window.AddComponent<LockGameInput>();
			window.transform.localPosition += new Vector3(0, 0, -0.5f);
			B.Text("Text", window, "PAUSE");
			B.Label(B.Target(At(B.Button("Button_Pause", hud), 13, 3.5f), pause, "PauseOn"), "PAUSE").GetComponent<MUI_Button>().show = window;
			B.Label(B.Target(In(B.Button("Button_Resume", window), 0, -2), pause, "PauseOff"), "RESUME").GetComponent<MUI_Button>().hide = window;
			window.SetActive(false);

			// Offered only while a rewarded video is ready (Mission_UI answers the condition).
			GameObject video = B.Label(B.Target(At(B.Button("Button_RewardForViewAds", hud), 9, 5.5f), missionUI, "OnClickRewardForViewAds"), "FREE GOLD");
			var cond = video.AddComponent<ShowGameCondition>();
			cond.showInBase = cond.showInTown = cond.showInMission = true;
			cond.showOnlyIfCallbackObject = missionUI;
			cond.showOnlyIfCallbackFunction = "GameCondition_CanShowRewardForViewAds";
		}

		static GameIAPShop Shop(GameObject parent, GameObject hud) {
			GameObject go = B.Go("IAPShop", parent, typeof(LockGameInput));
			go.transform.localPosition = new Vector3(0, 0, -0.5f);   // in front of the HUD
			var shop = go.AddComponent<GameIAPShop>();
			shop.gameCallbacks = B.Fill(go.AddComponent<GameIAPShop_Callbacks>());
			shop.shopScreen = go;
			shop.closeScreen = shop.backScreen = hud;
			B.Text("Title", go, "tShop").gameObject.AddComponent<TranslatedText>();
			shop.itemInfoText = B.Text("InfoText", At(B.Go("Info", go), 0, 6));
			B.Label(B.Target(At(B.Button("Button_Close", go), 12, 7), go, "OnClickClose"), "CLOSE");
			B.Label(B.Target(At(B.Button("Button_Back", go), -12, 7), go, "OnClickBack"), "BACK");
			shop.screenBackground = B.Quad("Background", go);
			shop.anchorCenter = B.Go("AnchorCenter", go);
			shop.anchorItems = At(B.Go("Items", go, typeof(MUI_Scroll), typeof(MUI_setup_Scale)), 0, 0);
			shop.anchorItems.GetComponent<MUI_Scroll>().size = new Vector2(20, 12);

			// The row template: cloned per item; its parts are found again by name.
			var p = new IAPItemObject();
			p.group = In(B.Go("Item", shop.anchorItems), 0, 4);
			p.nextPos = In(B.Go("ItemNext", shop.anchorItems), 0, 2.5f);
			p.itemIcon = In(B.Quad("Icon", p.group), -10, 0);
			p.name = B.Text("Name", p.group);
			In(p.name.gameObject, -8, 0);
			p.newtext = B.Text("New", p.group, "NEW").gameObject;
			p.saletext = B.Text("Sale", p.group, "SALE").gameObject;
			p.button = B.Target(In(B.Button("Button_Buy", p.group), 6, 0), go, "OnClickBuy");
			p.price = B.Text("Price", p.button);
			p.priceGold = B.Text("PriceGold", p.button);
			p.iconGold = B.Quad("IconGold", p.button);
			p.buttondisabled = In(B.Button("Button_BuyDisabled", p.group), 6, 0);
			p.priceDisabled = B.Text("PriceDisabled", p.buttondisabled);
			p.priceGoldDisabled = B.Text("PriceGoldDisabled", p.buttondisabled);
			p.iconGoldDisabled = B.Quad("IconGoldDisabled", p.buttondisabled);
			p.descriptionButton = B.Label(B.Target(In(B.Button("Button_Description", p.group), 9, 0), go, "OnShowDescription"), "INFO");
			shop.itemPrefab = p;

			shop.description = Description(new IAPItemDescription(), go, "Description");
			var ship = Description(new IAPItemDescriptionShip(), go, "DescriptionShip");
			string[] stats = { "Sails", "Hull", "Cargo", "Crew", "Cannons", "Speed", "SideSpeed", "DeadAngle" };
			var t = new TextMesh[stats.Length];
			for (int i = 0; i < stats.Length; i++) t[i] = B.Text(stats[i], In(B.Go(stats[i] + "Anchor", ship.group), 4, 2 - i * 0.7f));
			ship.sails = t[0]; ship.hull = t[1]; ship.cargo = t[2]; ship.crew = t[3];
			ship.cannons = t[4]; ship.speed = t[5]; ship.sideSpeed = t[6]; ship.deadAngle = t[7];
			shop.descriptionShip = ship;

			go.SetActive(false);
			return shop;
		}

		static T Description<T>(T d, GameObject shop, string name) where T : IAPItemDescription {
			d.group = At(B.Go(name, shop), 0, 0);
			d.group.transform.localPosition += new Vector3(0, 0, -0.3f);
			d.bkg = B.Quad("Bkg", d.group);
			d.name = B.Text("Name", In(B.Go("NameAnchor", d.group), -4, 2));
			d.descr = B.Text("Descr", In(B.Go("DescrAnchor", d.group), -4, 1));
			d.button = B.Label(B.Target(In(B.Button("Button_Buy", d.group), 0, -2), shop, "OnClickBuy"), "");
			d.buttonDisabled = B.Label(In(B.Button("Button_BuyDisabled", d.group), 0, -2), "");
			B.Label(B.Target(In(B.Button("Button_Hide", d.group), 4, -2), shop, "OnHideDescription"), "CLOSE");
			return d;
		}

		/// <summary>The on-screen keyboard for a text field: a button beside it opens the keyboard (hiding screen); its keys send OnKeyPressed.</summary>
		public static MUI_ScreenKeyboard Keyboard(GameObject ui, MUI_InputText field, GameObject screen) {
			GameObject go = B.Go("ScreenKeyboard", ui);
			var kbd = go.AddComponent<MUI_ScreenKeyboard>();
			kbd.inputLabel = B.Text("Label", At(B.Go("LabelAnchor", go), -6, 5));
			GameObject input = At(B.Go("Input", go), -6, 4);
			kbd.inputText = input.AddComponent<MUI_InputText>();
			kbd.inputText.textMesh = B.Text("Text", input);
			string keys = "qwertyuiopasdfghjklzxcvbnm@ .";
			for (int i = 0; i < keys.Length; i++)
				Key(go, keys[i].ToString(), keys[i].ToString(), i % 10 - 5, 2 - i / 10);
			Key(go, "SHIFT", "SHIFT", -6, -1);
			Key(go, "SYMBOLS", "SYMBOLS", -6, -2);
			Key(go, "BACKSPACE", "BACKSPACE", 6, -1);
			Key(go, "ENTER", "ENTER", 6, -2);
			B.Label(B.Target(At(B.Button("Button_Cancel", go), 6, -3), go, "CancelKeyboard"), "CANCEL");
			field.gameObject.AddComponent<BoxCollider>();   // a tap on the field opens it for the keys
			var show = B.Label(In(B.Button("Button_Keyboard", field.gameObject), 4, 0), "KEYBOARD").AddComponent<MUI_Show_ScreenKeyboard>();
			show.keyboard = kbd;
			show.inputField = field;
			show.hideScreen = screen;
			go.SetActive(false);
			return kbd;
		}

		static void Key(GameObject kbd, string name, string key, float x, float y) {
			B.Label(B.Target(At(B.Button(name, kbd), x, y), kbd, "OnKeyPressed", key), key);
		}

		/// <summary>A part of a screen on the MUI camera's screen plane (screens lie at 0, their parts at z 5).</summary>
		static GameObject At(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x, y, 5);
			return go;
		}

		/// <summary>A part inside a part, on its plane.</summary>
		static GameObject In(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}
	}
}
