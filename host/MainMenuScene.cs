// Scene "mainmenu": the Play button (into the game through the shipyard), the daily reward button and the cloud status line; the services (MenuScreens).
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
			B.Go("CloudConflictMessage", ui).SetActive(false);
			B.Fill(B.Go("MusicManager", (Transform)null, typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>());
			MenuScreens.MainMenu(ui);
			BattleParts.Options(ui);
		}
	}
}
