// Starts a scene as the start does, with a fresh HOME, fresh statics and the output kept for the test to read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static List<string> Output = new List<string>();

	public static Start Begin(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, AppStore store = AppStore.quabetix, int seed = 1, Action before = null)
	{
		Engine.Reset();
		Output = new List<string>();
		Engine.Output = Output.Add;
		string home = Harness.NewFolder();
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("WWW_ROOT", null);
		UnityEngine.Random.InitState(seed);
		Application.platform = platform;
		Scenes.Store = store;
		GUISettingss.moves = GUISettingss.gameMode = GUISettingss.defaultLanguage = 0;
		GUISettingss.gameChain = string.Empty;
		GUISettingss.showInstructions = false;
		GUIAbout.unlocked = GUIAbout.unibill = GUIAbout.coincharged = GUIAbout.showOK = false;
		GUIAbout.koins = 0;
		GUIAbout.messageString = GUIAbout.expiration = string.Empty;
		GUIAbout.appStore = store;
		UnibillHelper.IAPready = UnibillHelper.doDeactivate = UnibillHelper.purchaseInitiated = false;
		LanguageManager.langPack = new Hashtable();
		LanguageManager.loadedLang = 0;
		before?.Invoke();
		return new Start(scene);
	}

	// A folder path of the test's own under the temp folder, not yet made.
	public static string NewFolder() => Path.Combine(Path.GetTempPath(), "backgammon-tests", Guid.NewGuid().ToString("N"));

	public static T Find<T>() where T : Component => Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);

	public static GameObject Named(string name) => Engine.Objects.First(g => g.name == name);

	public static IEnumerable<string> Frames() => Output.Where(l => !l.StartsWith("["));
}
