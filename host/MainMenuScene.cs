// Scene "mainmenu": the Play button (into the game through the shipyard), the daily reward button, the cloud status line and the
// connection test; the services (MenuScreens).
using UnityEngine;

namespace Host {
	static class MainMenuScene {
		public static void Build() {
			GameObject ui = Scenes.UICamera();
			GameObject screen = B.Go("MainScreen", ui);
			B.Text("Title", screen, "MAIN MENU");
			GameObject play = B.Button("Button_Play", screen, typeof(MUI_click_LoadScene_Progress_Fade));
			play.GetComponent<MUI_click_LoadScene_Progress_Fade>().sceneName = "shipyard";
			B.Label(play, "PLAY");
			play.transform.localPosition = new Vector3(0, 0, 5);
			GameObject daily = B.Button("Button_DailyReward", screen, typeof(DailyReward));
			daily.transform.localPosition = new Vector3(0, -1.5f, 5);
			daily.GetComponent<DailyReward>().rewardInfoText = B.Text("Text", daily);
			B.Target(daily, daily, "OnClickDailyReward");
			B.Text("Cloud_Status_Text", B.Go("Anchor Lower Left", screen));
			// ConnectionTest shows the page at CONNECTION_TEST_URL (unset: no label).
			string url = System.Environment.GetEnvironmentVariable("CONNECTION_TEST_URL");
			if (!string.IsNullOrEmpty(url)) {
				TextMesh test = B.Text("ConnectionTest", ui);	// not on MainScreen, which the options switch off
				test.transform.localPosition = new Vector3(0, -6, 5);
				test.gameObject.AddComponent<ConnectionTest>().url = url;
			}
			B.Go("CloudConflictMessage", ui).SetActive(false);
			Scenes.Music();
			MenuScreens.MainMenu(ui);
			BattleParts.Options(ui);
		}
	}
}
