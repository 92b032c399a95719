// The start: registers the four scenes, loads --scene (default Splash), sets PlayIntroSound.appStore from --store,
// then runs frames, reading one command per line from stdin, and shows what the scripts draw.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Splash";
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--scene" && value != null) scene = value;
			else if (args[i] == "--store" && Enum.TryParse(value, out AppStore store)) Scenes.Store = store;
			else if (args[i] == "--platform" && Enum.TryParse(value, out RuntimePlatform platform)) Application.platform = platform;
			else
			{
				Console.Error.WriteLine("usage: example [--scene Splash|Game|About|Instructions] [--store " + string.Join("|", Enum.GetNames<AppStore>()) + "] [--platform " + string.Join("|", Enum.GetNames<RuntimePlatform>()) + "]");
				return 2;
			}
		}
		Start start = new Start(scene);
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!start.Execute(line)) Console.Error.WriteLine("unknown command: " + line);
		PlayerPrefs.Save();
		return 0;
	}
}

// Drives the engine stand-in as the start does: one command at a time, printing each GUI frame that differs from the last one printed.
public class Start
{
	string shown = string.Empty;
	Vector2 finger;

	public Start(string scene)
	{
		// The Personal folder is $HOME, as in Unity's Mono on Linux (.NET gives $HOME/Documents, or nothing where that is missing).
		Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	static bool Touching => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

	public void Step()
	{
		float t = Time.time;
		string scene = Application.loadedLevelName;
		Engine.Step();
		string now = string.Join("\n", GUI.LastFrame.Select(c => c.ToString()));
		if (now == shown) return;
		shown = now;
		Engine.Output("== t=" + t.ToString("0.00", CultureInfo.InvariantCulture) + " " + scene + (now.Length > 0 ? "\n" + now : ""));
	}

	void Pointer(string x, string y, TouchPhase phase)
	{
		float gx = float.Parse(x, CultureInfo.InvariantCulture), gy = float.Parse(y, CultureInfo.InvariantCulture);
		Input.MoveMouse(gx, gy);
		Vector2 at = new Vector2(gx, Screen.height - gy);
		if (Touching) Input.FeedTouch(new Touch { position = at, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : new Vector2(at.x - finger.x, at.y - finger.y), phase = phase });
		finger = at;
	}

	public bool Execute(string line)
	{
		string[] w = line.Trim().Split(' ', 2);
		string rest = w.Length > 1 ? w[1] : string.Empty;
		string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "wait":
				double end = Time.time + double.Parse(rest, CultureInfo.InvariantCulture) - 1e-4;
				while (Time.time < end) Step();
				return true;
			case "click" when xy.Length == 2:
				Pointer(xy[0], xy[1], TouchPhase.Began);
				Input.PressButton();
				Step();
				Input.ReleaseButton();
				Step();
				return true;
			case "press" when xy.Length == 2:
				Pointer(xy[0], xy[1], TouchPhase.Began);
				Input.PressButton();
				Step();
				return true;
			case "move" when xy.Length == 2:
				Pointer(xy[0], xy[1], TouchPhase.Moved);
				Step();
				return true;
			case "release":
				if (Touching) Input.FeedTouch(new Touch { position = finger, phase = TouchPhase.Ended });
				Input.ReleaseButton();
				Step();
				return true;
			case "key" when rest != string.Empty:
				Input.PressKeys(rest.Split('+'));
				Step();
				return true;
			case "type":
				Input.Type(rest);
				Step();
				return true;
			case "load" when rest != string.Empty:
				Application.LoadLevel(rest);
				Step();
				return true;
			case "look":
				foreach (string seen in Look()) Engine.Output(seen);
				return true;
		}
		return false;
	}

	// One line per active object with a collider: name, parent and the GUI point of its centre.
	public static IEnumerable<string> Look()
	{
		Camera cam = Camera.main;
		foreach (GameObject go in Engine.Objects)
		{
			Collider c = go.GetComponent<Collider>();
			if (cam == null || c == null || !go.activeInHierarchy || !c.Bounds(out Vector3 min, out Vector3 max)) continue;
			Vector3 s = cam.WorldToScreenPoint((min + max) / 2);
			yield return go.name + " " + (go.transform.parent != null ? go.transform.parent.name : "-") + " " + Math.Round(s.x) + "," + Math.Round(Screen.height - s.y);
		}
	}
}
