// Scene "DailyReward": the dice game whose reward reaches the player (a game already loaded, else the save and Player.Init); Close goes back to the menu.
using UnityEngine;

namespace Host {
	static class DailyRewardScene {
		public static void Build() {
			GameObject ui = Scenes.UICamera();
			GameObject go = B.Go("DiceGame", ui, typeof(DiceGame));
			var g = go.GetComponent<DiceGame>();
			// Two dice: the reward list pays by their sum, 2 to 12.
			g.dice = new Dice[2];
			g.button = new GameObject[2];
			for (int i = 0; i < 2; i++) {
				g.dice[i] = B.Quad("Dice" + i, go).AddComponent<Dice>();
				g.button[i] = B.Target(Pos(B.Button("Button_Dice" + i, go), i - 0.5f, -1.5f), go, "HoldDice", i);
			}
			g.text = B.Text("Text", go);
			g.rewardList = B.Text("RewardList", go);
			g.buttonThrow = B.Label(B.Target(Pos(B.Button("Button_Throw", go), -1, -3), go, "Throw"), "THROW");
			g.buttonThrow2 = B.Label(B.Target(Pos(B.Button("Button_Throw2", go), 0, -3), go, "Throw2"), "THROW");
			g.buttonClaim = B.Label(B.Target(Pos(B.Button("Button_Claim", go), 1, -3), go, "Claim"), "CLAIM");
			g.buttonClose = Pos(B.Button("Button_Close", go, typeof(MUI_click_LoadScene_Fade)), 2, -3);
			g.buttonClose.GetComponent<MUI_click_LoadScene_Fade>().sceneName = LoadingLevel.levelMainMenu;
			B.Label(g.buttonClose, "CLOSE");
		}

		static GameObject Pos(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x * 1.2f, y, 5);
			return go;
		}
	}
}
