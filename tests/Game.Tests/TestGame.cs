// What the test files share: temp files deleted when the run ends, a fresh world, a fresh run of the start, Play to the sea,
// and frames run until a condition holds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class TestGame {
	static readonly List<string> files = new List<string>();

	static TestGame() {
		AppDomain.CurrentDomain.ProcessExit += (s, e) => {
			lock (files)
				foreach (string f in files) { File.Delete(f); File.Delete(f + ".cloud.json"); }
		};
	}

	/// <summary>A test that sets no PlayerPrefs file of its own uses one of these too, not one in the folder the tests run in.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void SetDefaultPrefs() {
		EngineHost.PlayerPrefsPath = NewFile();
	}

	/// <summary>A new file in the temp folder holding text; it and the cloud file named after it are deleted when the test run ends.</summary>
	public static string NewFile(string text = "") {
		string p = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(p, text);
		lock (files) files.Add(p);
		return p;
	}

	/// <summary>A fresh world with the given PlayerPrefs file, or a new one; returns the file.</summary>
	public static string Fresh(string prefs = null) {
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = prefs ?? NewFile();
		return EngineHost.PlayerPrefsPath;
	}

	/// <summary>A fresh run of the start (a new PlayerPrefs file unless given): the world and the player as a new process has them,
	/// then what before sets up, then the main menu.</summary>
	public static void Start(string prefs = null, Action before = null) {
		Fresh(prefs);
		Player.ClearAllMembers();
		foreach (string f in new[] { "lockedInputKeysCounter", "lockedCameraCounter" })	// no window is open in a new process
			typeof(LockGameInput).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		before?.Invoke();
		Host.Scenes.Start();
	}

	/// <summary>Play in the main menu, and the frames (600 at most) until the sea scene is loaded.</summary>
	public static void PlayToSea() {
		Host.Scenes.Click("Button_Play");
		StepUntil(() => Application.loadedLevelName == "sea", 600);
	}

	/// <summary>Runs frames, at most the given number, until the condition holds; returns whether it does.</summary>
	public static bool StepUntil(Func<bool> condition, int frames) {
		for (int i = 0; i < frames && !condition(); i++)
			EngineHost.Step();
		return condition();
	}

	/// <summary>Runs frames (the game thread) until the condition holds or the time in milliseconds is up; returns whether it does.</summary>
	public static bool Until(Func<bool> condition, int ms = 5000) {
		Stopwatch sw = Stopwatch.StartNew();
		while (!condition() && sw.ElapsedMilliseconds < ms) {
			EngineHost.Step();
			Thread.Sleep(5);
		}
		return condition();
	}
}
