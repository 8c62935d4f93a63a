// The MUI kit: settings kept across runs, and taps turned into button calls through MUI_Input.
using UnityEngine;
using Xunit;

public class MuiTests {
	static GameObject uiCam;

	/// <summary>A fresh world with the MUI camera, a party chooser and a button wired to its SetParty.</summary>
	static GameObject Setup(string param) {
		TestGame.Fresh();
		Player.homeParty = eParty.player;
		uiCam = new GameObject("MUI_Camera", typeof(Camera), typeof(MUI_Input));
		uiCam.transform.position = new Vector3(0, -1000, 0);
		GameObject chooser = new GameObject("ChooseParty", typeof(ChooseParty));
		GameObject button = new GameObject("Button_Party", typeof(BoxCollider), typeof(MUI_Button));
		button.transform.parent = uiCam.transform;
		button.transform.localPosition = new Vector3(1, 0.5f, 5);
		MUI_Button b = button.GetComponent<MUI_Button>();
		b.target = chooser;
		b.function = "SetParty";
		b.param = param;
		EngineHost.Step();
		return button;
	}

	/// <summary>The pointer pressed on the object, moved by move, released there; a frame for each.</summary>
	static void Tap(GameObject go, Vector3 move) {
		Vector3 p = uiCam.GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
		EngineHost.SetMouse(p, true);
		EngineHost.Step();
		EngineHost.SetMouse(p + move, true);
		EngineHost.Step();
		EngineHost.SetMouse(p + move, false);
		EngineHost.Step();
	}

	[Fact]
	public void SettingsSurviveARestart() {
		string prefs = TestGame.Fresh();
		Assert.True(MUI_data.Get(eCheck.music));
		Assert.False(MUI_data.Get(eCheck.gyroscope));
		MUI_data.SetFloat(eSlider.music, 0.7f);
		MUI_data.SetFloat(eSlider.fx, 1.5f);
		MUI_data.Set((int)eCheck.music, false);

		TestGame.Fresh(prefs);
		Assert.Equal(0.7f, MUI_data.GetFloat(eSlider.music));
		Assert.Equal(1f, MUI_data.GetFloat(eSlider.fx));
		Assert.False(MUI_data.Get(eCheck.music));
		// One slider under two names.
		MUI_data.SetFloat(eSlider.usage, 0.25f);
		Assert.Equal(0.25f, MUI_data.GetFloat(eSlider.level));
	}

	[Fact]
	public void TapOnAButtonRunsItsFunctionWithItsParameter() {
		GameObject button = Setup("2");
		Tap(button, Vector3.zero);
		Assert.Equal((eParty)2, Player.homeParty);

		// A parameter set by message (as CargoHold.Show does) replaces the inspector one.
		button.SendMessage("MUI_SetParam", 3);
		Tap(button, Vector3.zero);
		Assert.Equal((eParty)3, Player.homeParty);
	}

	[Fact]
	public void DisabledButtonOrDragDoesNotClick() {
		GameObject button = Setup("2");
		button.SendMessage("SetEnabled", false);
		Tap(button, Vector3.zero);
		Assert.Equal(eParty.player, Player.homeParty);

		button.SendMessage("SetEnabled", true);
		Tap(button, new Vector3(40, 0, 0));
		Assert.Equal(eParty.player, Player.homeParty);
	}

	[Fact]
	public void DragOnASliderSetsItsSetting() {
		Setup("2");
		GameObject slider = new GameObject("Slider", typeof(BoxCollider));
		slider.transform.parent = uiCam.transform;
		slider.transform.localPosition = new Vector3(-1, 0, 5);
		slider.transform.localScale = new Vector3(2, 0.5f, 0.001f);
		slider.SetActive(false);
		MUI_Slider s = slider.AddComponent<MUI_Slider>();
		s.square = new GameObject("Square").transform;
		s.val = eSlider.music;
		slider.SetActive(true);
		Camera cam = uiCam.GetComponent<Camera>();
		Vector3 from = cam.WorldToScreenPoint(slider.transform.position);
		Vector3 to = cam.WorldToScreenPoint(slider.transform.position + new Vector3(0.6f, 0, 0));
		EngineHost.SetMouse(from, true);
		EngineHost.Step();
		Assert.Equal(0.5f, MUI_data.GetFloat(eSlider.music), 3);
		EngineHost.SetMouse(to, true);
		EngineHost.Step();
		EngineHost.SetMouse(to, false);
		EngineHost.Step();
		// Local x 0.3 within the margins of 0.1: (0.3 + 0.4) / 0.8.
		Assert.Equal(0.875f, MUI_data.GetFloat(eSlider.music), 3);
		Assert.False(MUI_Input.drag);
	}

	[Fact]
	public void TextAreaBreaksLinesWithinItsWidth() {
		EngineHost.Reset();
		GameObject go = new GameObject("Text", typeof(MeshRenderer), typeof(TextMesh), typeof(MUI_setup_TextArea));
		go.GetComponent<MUI_setup_TextArea>().W = 1.2f;
		go.SendMessage("PrepareText", "aaaa bbbb cccc dddd");
		// Each character is 0.1 wide, so two words fit in a line.
		Assert.Equal("aaaa bbbb\ncccc dddd", go.GetComponent<TextMesh>().text);
		go.SendMessage("TextChanged");
		Assert.Equal("aaaa bbbb\ncccc dddd", go.GetComponent<TextMesh>().text);
	}
}
