// The four scenes: the objects, components and inspector values that the scripts need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builders that create each scene's objects when Engine loads that scene by name; the values they
/// write into script fields play the part of inspector settings.
/// </summary>
public static class Scenes
{
	// The inspector value PlayIntroSound.appStore, from the start's --store.
	public static AppStore Store = AppStore.quabetix;

	public static void Register()
	{
		// These keys are the names that --scene and the "load" command must use.
		Engine.Scenes["Splash"] = Splash;
		Engine.Scenes["Game"] = Game;
		Engine.Scenes["About"] = About;
		Engine.Scenes["Instructions"] = Instructions;
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// The position is in world space even for a child, so each Cube sits at y 1.48 like its
		// parent Cubes.
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// Adds a script; its GUIStyle, GUISkin, list and array fields get fresh objects, as Unity never leaves them null.
	static T Add<T>(GameObject go) where T : Component, new()
	{
		T c = go.AddComponent<T>();
		// Only public instance fields that are still null are filled: arrays become zero-length
		// arrays of their element type, and GUIStyle, GUISkin and other list types get a
		// parameterless instance; values the builders assign afterwards replace these.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(c) == null && (f.FieldType == typeof(GUIStyle) || f.FieldType == typeof(GUISkin) || f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
				f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		return c;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	/// <summary>
	/// Four objects named after the kind with an index, e.g. Blank&lt;Material&gt;("Point") gives
	/// Point0 to Point3.
	/// </summary>
	static T[] Blank<T>(string kind) where T : UnityEngine.Object, new() =>
		Enumerable.Range(0, 4).Select(i => new T { name = kind + i }).ToArray();

	static GameObject MainCamera(float x, float y, float z, float size)
	{
		GameObject cam = Make("Main Camera", x, y, z);
		cam.tag = "MainCamera";
		// The MainCamera tag is what Camera.main finds, and Start.Look skips everything when there
		// is no main camera.
		cam.AddComponent<Camera>().orthographicSize = size;
		return cam;
	}

	// A text shipped beside the program (a path relative to it, or a full one), named after its file.
	static TextAsset Shipped(string path) => new TextAsset(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, path)));

	static void Splash()
	{
		GameObject cam = MainCamera(0, 1.48f, -1, 1);
		Transform target = Make("Target", 0, 1.48f, 0).transform;
		Transform quabetixLogo = Make("QuabetixLogo", 0, 1.48f, 0).transform;
		Transform gameLogo = Make("GameLogo", 0, 0.48f, 0).transform;
		Transform cubes = Make("Cubes", 0, 1.48f, 0).transform;
		Transform games = Make("Games", 0, 0.48f, 0).transform;
		for (int i = 0; i < 4; i++)
		{
			// Four kinematic bodies per row at x -0.3, -0.1, 0.1 and 0.3 (start -0.3, step 0.2),
			// under Cubes at y 1.48 and Games at y 0.48.
			Make("Cube" + i, -0.3f + 0.2f * i, 1.48f, 0, cubes).AddComponent<Rigidbody>().isKinematic = true;
			Make("GameCube" + i, -0.3f + 0.2f * i, 0.48f, 0, games).AddComponent<Rigidbody>().isKinematic = true;
		}
		RandomCamera rc = Add<RandomCamera>(cam);
		rc._target = target;
		rc.quabetixLogo = quabetixLogo;
		rc.gameLogo = gameLogo;
		// quabetix and quabetixLogo are given the same transform.
		rc.quabetix = quabetixLogo;
		rc.cubes = cubes;
		rc.games = games;
		Add<Rotatez>(quabetixLogo.gameObject);
		Add<Rotatey>(gameLogo.gameObject);
		Add<Mirror>(Make("GameLogoReflection", 0, -0.48f, 0)).original = gameLogo;

		GameObject intro = Make("Intro", 0, 0, 0);
		intro.AddComponent<AudioSource>().clip = new AudioClip("IntroSound", 6);
		// Store already holds the --store value, because Main parses the arguments before Start
		// registers and loads the scenes.
		Add<PlayIntroSound>(intro).appStore = Store;
		// Directory.GetFiles returns full paths, which Shipped keeps, because Path.Combine drops
		// the base folder for a rooted path; each asset is named after its file without the .txt.
		Add<LanguageManager>(Make("LanguageManager", 0, 0, 0)).langFiles =
			Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Languages"), "*.txt").Select(Shipped).ToArray();
		GameObject radio = Make("RadioStation", 0, 0, 0);
		radio.AddComponent<AudioSource>();
		Add<RadioStation>(radio);
		Add<Analytiks>(Make("Analytiks", 0, 0, 0));
	}

	static void Game()
	{
		Add<CameraControl>(MainCamera(0, 20, 0, 10));
		GameObject table = Make("Table", 0, -0.5f, 0);
		table.AddComponent<Renderer>();
		// The 32 by 20 box spans x -16 to 16 and z -10 to 10, under every point and bear-off.
		Box(table, Vector3.zero, new Vector3(32, 1, 20));

		List<Transform> order = new List<Transform>();
		for (int n = 1; n <= 24; n++)
		{
			// Points 1 to 12 and 13 to 24 each use columns 0 to 11. Columns 0 to 5 step 1.8 left
			// from x 11.5 down to 2.5, and columns 6 to 11 run from -2.5 to -11.5, leaving a gap
			// of 5 around the bar at x 0. For example, n = 7 gives column 6 and x -2.5 at z -9,
			// while n = 13 gives column 0 and x -11.5 at z 9.
			int col = (n - 1) % 12;
			float side = col < 6 ? 11.5f - 1.8f * col : -2.5f - 1.8f * (col - 6);
			GameObject point = n <= 12 ? Make("Point" + n, side, 0, -9) : Make("Point" + n, -side, 0, 9);
			// The far row is turned half a turn so its collider offset points the other way from
			// the near row's.
			if (n > 12) point.transform.eulerAngles = new Vector3(0, 180, 0);
			point.tag = "Point";
			point.layer = 8;
			point.AddComponent<Renderer>();
			Add<PointInfo>(point);
			// The box is 1.7 wide and 7 deep and sits 3.5 along the point's local z, so for the
			// near row (z -9) it spans z -9 to -2.
			Box(point, new Vector3(0, 0, 3.5f), new Vector3(1.7f, 0.1f, 7));
			// The list index is the point number minus one, e.g. Point1 at index 0 and Point24 at
			// index 23.
			order.Add(point.transform);
		}
		// Player numbers: Bar1 is 25 for player one and -1 for player two, Bar2 the reverse;
		// BearOff1 is 24 for player one, BearOff2 24 for player two.
		Transform bar1 = Side("Bar1", 0, 0.5f, 25, -1, false), bar2 = Side("Bar2", 0, -0.5f, -1, 25, false);
		Transform bearOff1 = Side("BearOff1", 13.8f, -9, 24, -1, true), bearOff2 = Side("BearOff2", 13.8f, 9, -1, 24, true);

		GameObject checker = Engine.Prefab("Checker");
		checker.tag = "Checker";
		checker.AddComponent<Renderer>();
		checker.AddComponent<MeshFilter>();
		checker.AddComponent<CheckerInfo>();
		Box(checker, new Vector3(0, 0.25f, 0), new Vector3(1.4f, 0.5f, 1.4f));

		GameObject controller = Make("GameController", 0, 0, 0);
		GameObject[] dice = { Make("Dice_1", -6.5f, 1, 0), Make("Dice_2", 6.5f, 1, 0) };
		Material[] points = Blank<Material>("Point"), pointsOn = Blank<Material>("PointOn"), pointsGo = Blank<Material>("PointGo");
		GameInfo gi = Add<GameInfo>(controller);
		PlayerController pc = Add<PlayerController>(controller);
		Add<TrialControl>(controller);
		controller.AddComponent<AudioSource>().clip = new AudioClip("GameOver", 2);
		GameObject pickDrop = Make("PickDropAudio", 0, 0, 0, controller.transform);
		pc.pickDropAudio = pickDrop.AddComponent<AudioSource>();

		gi.playerOneMaterial = Blank<Material>("CheckerDark");
		gi.playerTwoMaterial = Blank<Material>("CheckerLight");
		gi.playersMeshFilters = Blank<Mesh>("CheckerMesh");
		gi.tableMaterials = Blank<Material>("Table");
		// Both components receive the same three arrays, so a material swapped through one is seen
		// by the other.
		gi.pointsMaterials = pc.pointsMaterials = points;
		gi.pointsMaterialsOn = pc.pointsMaterialsOn = pointsOn;
		gi.pointsMaterialsGo = pc.pointsMaterialsGo = pointsGo;
		gi.allDiceMaterials = Blank<Material>("Dice");
		gi.table = table;
		gi.dice = dice;
		gi.checkerPrefab = checker;
		gi.currentPlayerTextColor = Color.white;
		gi.nextPlayerTextColor = new Color(0.5f, 0.5f, 0.5f);
		gi.playerColors = Blank<Texture2D>("PlayerColor");
		gi.chipsDark = Blank<Texture2D>("ChipDark");
		gi.chipsLight = Blank<Texture2D>("ChipLight");
		gi.gameGuide = new Texture2D { name = "GameGuide" };
		gi.gameOverTexture = new Texture2D { name = "GameOver" };
		gi.instructions = new Texture2D { name = "Instructions" };

		// Only playerTwoOrder is given the Point1 to Point24 list here.
		pc.playerTwoOrder = order;
		pc.playerOneBar = bar1;
		pc.playerTwoBar = bar2;
		pc.player_1_BearOff = bearOff1;
		pc.player_2_BearOff = bearOff2;
		pc.pick = new AudioClip("Pick", 0.3f);
		pc.drop = new AudioClip("Drop", 0.3f);
		pc.blot = new AudioClip("Blot", 0.5f);
		pc.canThrow = true;
		// Die 1 starts at x -6.5, shows at -7.5 and is thrown from 5.5; die 2 starts at 6.5, shows
		// at -5.5 and is thrown from 7.5; all at y 1 and z 0.
		pc.dice_1 = Die(dice[0], pc, -6.5f, -7.5f, 5.5f);
		pc.dice_2 = Die(dice[1], pc, 6.5f, -5.5f, 7.5f);
		// The cross links are set only after both dice exist, since each needs the other's
		// component.
		pc.dice_1.otherDice = pc.dice_2;
		pc.dice_2.otherDice = pc.dice_1;
	}

	// A bar (no collider) or a bear-off (tag BearOff, layer 8, collider) with its number for each player.
	static Transform Side(string name, float x, float z, int one, int two, bool bearOff)
	{
		GameObject go = Make(name, x, 0, z);
		// This compares (z > 0) with bearOff. Bar2 (z -0.5, false == false) and BearOff2 (z 9,
		// true == true) are turned; Bar1 and BearOff1 are not.
		if (z > 0 == bearOff) go.transform.eulerAngles = new Vector3(0, 180, 0);
		go.AddComponent<Renderer>();
		PointInfo info = Add<PointInfo>(go);
		info.player_1_PointNumber = one;
		info.player_2_PointNumber = two;
		if (bearOff)
		{
			go.tag = "BearOff";
			go.layer = 8;
			// A bear-off box is 2.2 wide, wider than a point's 1.7, and likewise 7 deep, offset
			// 3.5 along local z.
			Box(go, new Vector3(0, 0, 3.5f), new Vector3(2.2f, 0.1f, 7));
		}
		return go.transform;
	}

	static DiceBehaviour Die(GameObject die, PlayerController pc, float first, float show, float thrown)
	{
		die.AddComponent<Renderer>();
		die.AddComponent<Rigidbody>();
		die.AddComponent<AudioSource>().clip = new AudioClip("DiceRoll", 0.5f);
		Box(die, Vector3.zero, Vector3.one);
		DiceBehaviour db = Add<DiceBehaviour>(die);
		db.PC = pc;
		db.firstThrow = true;
		// The three marker objects are new scene objects named after the die, e.g. Dice_1FirstPos,
		// Dice_1ShowPos and Dice_1ThrowPos.
		db.firstPos = Make(die.name + "FirstPos", first, 1, 0).transform;
		db.showPos = Make(die.name + "ShowPos", show, 1, 0).transform;
		db.throwPos = Make(die.name + "ThrowPos", thrown, 1, 0).transform;
		return db;
	}

	static void About()
	{
		MainCamera(0, 10, 0, 5);
		GameObject about = Make("About", 0, 0, 0);
		Add<GUIAbout>(about).blackBox = new Texture2D { name = "BlackBox" };
		Add<UnibillHelper>(about);
	}

	static void Instructions()
	{
		MainCamera(0, 10, 0, 5);
		// The path is relative to the program's folder, so Scripts/Hindi.txt has to be shipped
		// beside it.
		Add<GUIInstructions>(Make("Instructions", 0, 0, 0)).hindi = Shipped("Scripts/Hindi.txt");
	}
}
