// The splash screen: settings, licence and version checks, language packs, music, analytics and the splash camera.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SplashTests
{
	static string Home => Environment.GetEnvironmentVariable("HOME");
	/// <summary>
	/// The folder under HOME where the game keeps its own copies of packs, songs and lists; tests
	/// read results back from here.
	/// </summary>
	static string Kept(string file) => Path.Combine(Home, "Library/Application Support/quabeTix Games/Backgammon", file);
	/// <summary>
	/// The shipped web content, one folder per host, so a path such as Songs below is both a URL
	/// tail and a file path.
	/// </summary>
	static string Served(string file) => Path.Combine(AppContext.BaseDirectory, "www", file);
	const string Songs = "www.baknogames.com/audio/backgammonsongs.txt", Langs = "www.baknogames.com/Backgammon/Languages/", Downloads = "www.gamestudio.example/Backgammon/downloads/";

	// A web server of the test's own (WWW_ROOT): a copy of the shipped one with some files changed (null: removed).
	static void Server(params (string file, string text)[] changes)
	{
		// A fresh folder each call, so the changes never touch the shipped copy or another test's
		// server.
		string root = Harness.NewFolder();
		foreach (string f in Directory.GetFiles(Served(""), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(root, Path.GetRelativePath(Served(""), f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		// Deleting a file makes its request fail, which the game logs as 404 Not Found.
		foreach ((string file, string text) in changes)
			if (text == null) File.Delete(Path.Combine(root, file));
			else File.WriteAllText(Path.Combine(root, file), text);
		// Set last, once every file is in place.
		Environment.SetEnvironmentVariable("WWW_ROOT", root);
	}

	/// <summary>
	/// One frame can draw several lines; splitting lets an assertion match a single drawn element.
	/// </summary>
	static string[] Lines() => Harness.Frames().SelectMany(f => f.Split('\n')).ToArray();
	/// <summary>
	/// One line per song started on the radio, so the count is the number of songs begun.
	/// </summary>
	static string[] Radio() => Harness.Output.Where(l => l.StartsWith("[audio] RadioStation ")).ToArray();

	[Theory]
	[InlineData(AppStore.quabetix, "Game")]
	[InlineData(AppStore.TresDm, "About")]
	public void IntroLoadsTheSettingsCountsTheRunAndLeavesWhenItEnds(AppStore store, string next)
	{
		Start s = Harness.Begin("Splash", store: store, before: () =>
		{
			PlayerPrefs.SetInt("PointType", 2); PlayerPrefs.SetInt("TableType", 1); PlayerPrefs.SetInt("DiceType", 3);
			PlayerPrefs.SetInt("CheckerType", 1); PlayerPrefs.SetInt("GameMode", 1); PlayerPrefs.SetInt("ShowInstructions", 0);
			PlayerPrefs.SetFloat("VolumeFX", 0.25f); PlayerPrefs.SetFloat("VolumeBG", 0.75f); PlayerPrefs.SetInt("Language", 3);
			PlayerPrefs.SetString("CurrentState", "saved"); PlayerPrefs.SetInt("Runs", 4);
			GUIAbout.unlocked = true;
		});
		s.Step();
		Assert.Contains("[audio] Intro IntroSound", Harness.Output);
		Assert.Equal((2, 1, 3, 1, 1, 3), (GUISettingss.pointType, GUISettingss.tableType, GUISettingss.diceType, GUISettingss.checkerType, GUISettingss.gameMode, GUISettingss.defaultLanguage));
		Assert.Equal((false, 0.25f, 0.75f, "saved"), (GUISettingss.showInstructions, GUISettingss.volumeFX, GUISettingss.volumeBG, GUISettingss.gameChain));
		// One run more than the stored 4.
		Assert.Equal(5, PlayerPrefs.GetInt("Runs", 0));
		GUISettingss.gameChain = string.Empty;
		// The scene changes between 5.9 and 6.1 seconds after the start.
		s.Execute("wait 5.9");
		Assert.Equal("Splash", Application.loadedLevelName);
		Assert.False(GUIAbout.unlocked); // no stored address: a trial
		s.Execute("wait 0.2");
		// The store picks the next scene: the TresDm build goes to About instead of Game.
		Assert.Equal(next, Application.loadedLevelName);
	}

	[Theory]
	[InlineData(AppStore.quabetix, "The saved email and key code do not match.")]
	[InlineData(AppStore.Google, "")]
	public void AStoredKeyThatIsNotTheAddresssIsRefused(AppStore store, string message)
	{
		Start s = Harness.Begin("Splash", store: store, before: () =>
		{
			PlayerPrefs.SetString("Email", "player@example.com");
			PlayerPrefs.SetString("KeyCode", "NOT-THE-KEY-OF-THIS-ADDRESS");
			GUIAbout.unlocked = true;
			GUIAbout.koins = 3;
		});
		s.Execute("wait 1.5");
		// The message label is drawn every frame; the last one is the current text. Google builds
		// show it empty.
		Assert.Equal("Label 440,80 400x50 " + message, Lines().Last(l => l.StartsWith("Label 440,80 ")));
		Assert.False(GUIAbout.unlocked);
		// A refused key takes the tokens too, not only the licence.
		Assert.Equal(0, GUIAbout.koins);
	}

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, "Linux")]
	[InlineData(RuntimePlatform.OSXPlayer, "MacOSX")]
	public void ANewMajorVersionOffersTheDownload(RuntimePlatform platform, string folder)
	{
		string bin = Harness.NewFolder(), path = Environment.GetEnvironmentVariable("PATH");
		Directory.CreateDirectory(bin);
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nhead -c 100000 /dev/zero >&2\necho \"$@\" > \"$(dirname \"$0\")/opened\"\n");
		// Without the execute bit the script is not run as a command.
		File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		// Put first so it shadows any real xdg-open; PATH is process-wide, hence the restore in
		// finally.
		Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		try
		{
			// Major version 9 is above the shipped 8, which is what brings up the download button.
			Start s = Harness.Begin("Splash", platform, before: () => Server((Downloads + "mayorversion.txt", "9"), (Downloads + "version.txt", "2.6.0.0")));
			s.Execute("wait 2");
			Assert.Equal(("2.6.0.0", "9"), (PlayIntroSound.publishedversion, PlayIntroSound.publmayorversion));
			Assert.Contains("Button 510,720 260x60 Download New Version", Lines());
			// (640, 750) lies inside the button's 510..770 by 720..780. The 10 s bound fails the
			// test if the click hangs on the browser's output.
			Assert.True(System.Threading.Tasks.Task.Run(() => s.Execute("click 640 750")).Wait(10000)); // a browser that writes much to its error stream
			string url = "https://www.gamestudio.example/Backgammon/downloads/" + folder + "/Backgammon.zip";
			// Linux opens the address through xdg-open; macOS logs it as [url].
			if (platform == RuntimePlatform.LinuxPlayer) Assert.Equal(url, File.ReadAllText(Path.Combine(bin, "opened")).Trim());
			else Assert.Contains("[url] " + url, Harness.Output);
		}
		finally { Environment.SetEnvironmentVariable("PATH", path); }
	}

	[Theory]
	[InlineData(0, "Player 1\\nClick a die to throw")]
	[InlineData(5, "Jugador 1\\nHaz clic en un dado para tirar")]
	public void TheShippedPackIsKeptLoadedAndShownInTheGame(int language, string label)
	{
		Start s = Harness.Begin("Splash", before: () => PlayerPrefs.SetInt("Language", language));
		s.Execute("wait 6.1");
		string pack = "Languages/" + LanguageManager.langNames[language] + ".txt";
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, pack)), File.ReadAllText(Kept(pack)));
		Assert.True(LanguageManager.allDone);
		// One pack entry per line of the kept file.
		Assert.Equal(File.ReadAllLines(Kept(pack)).Length, LanguageManager.langPack.Count);
		// An unknown key comes back as itself.
		Assert.Equal("No Such Text", LanguageManager.GetText("No Such Text"));
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Contains(Lines(), l => l.StartsWith("Label 80,736 128x64 " + label));
		Assert.DoesNotContain("Download New Version", string.Join("\n", Harness.Frames()));
	}

	[Theory]
	[InlineData(null)]
	[InlineData("English,3\nFrench,3\nTurkish,2\n")] // fewer lines than the local list, a language it lacks, an empty line
	public void NewerPacksAreDownloadedAndOnesNotOnTheServerLogged(string list)
	{
		// The served list with English and French raised from 2 to 3, so both count as newer.
		list ??= File.ReadAllText(Served(Langs + "version.txt")).Replace("English,2", "English,3").Replace("French,2", "French,3");
		// French is not served at all, so its download fails.
		Start s = Harness.Begin("Splash", before: () => Server((Langs + "version.txt", list), (Langs + "English.txt", "Single Die Start = Roll a die\nEmail = E-mail"), (Langs + "Turkish.txt", "Email = E-posta")));
		s.Execute("wait 6.1");
		Assert.Equal("Single Die Start = Roll a die\nEmail = E-mail", File.ReadAllText(Kept("Languages/English.txt")));
		Assert.Equal(("Roll a die", "E-mail"), (LanguageManager.GetText("Single Die Start"), LanguageManager.GetText("Email")));
		Assert.Equal(list, GUISettingss.langsVersions);
		Assert.Contains("[log] 404 Not Found", Harness.Output); // French,3 is listed but not served
		// A failed download leaves the shipped pack in place.
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Languages/French.txt")), File.ReadAllText(Kept("Languages/French.txt"))); // the shipped one
		Assert.Contains(Lines(), l => l.StartsWith("Label 80,736 128x64 Player 1\\nRoll a die"));
		// A pack is kept only for a language the list names.
		Assert.Equal(list.Contains("Turkish"), File.Exists(Kept("Languages/Turkish.txt")));
	}

	[Theory]
	[InlineData("<html>Service Unavailable</html>")]
	[InlineData("<html>Service Unavailable, please try again later</html>")]
	public void UnreadableOrMissingVersionAnswersStillReachTheGame(string list)
	{
		// Both version files are removed, so only the defaults remain.
		Start s = Harness.Begin("Splash", before: () => Server((Langs + "version.txt", list), (Downloads + "mayorversion.txt", null), (Downloads + "version.txt", null)));
		s.Execute("wait 6.1");
		Assert.True(LanguageManager.allDone); // the language list can't be read: the languages finish all the same
		// The shipped defaults stay when the server gives nothing.
		Assert.Equal(("2.5.0.0", "8"), (PlayIntroSound.publishedversion, PlayIntroSound.publmayorversion));
		Assert.DoesNotContain("Download New Version", string.Join("\n", Harness.Frames()));
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("Click a die to throw", LanguageManager.GetText("Single Die Start"));
	}

	[Fact]
	public void TheRadioPlaysObfuscatedSongsOneAfterAnotherThroughSceneChanges()
	{
		Start s = Harness.Begin("Splash", before: () => { PlayerPrefs.SetFloat("VolumeBG", 0.8f); Server((Songs, File.ReadAllText(Served(Songs)) + "\n")); }); // a list that ends in a new line
		// The radio stays silent until the splash ends.
		s.Execute("wait 5.9");
		Assert.Empty(Radio()); // not during the splash
		while (Radio().Length == 0 && Time.time < 20) s.Step();
		float first = Time.time;
		// The third word of the log line is the song's file name.
		string song = Radio().Single().Split(' ')[2];
		AudioSource radio = Harness.Named("RadioStation").GetComponent<AudioSource>();
		// Half the stored background volume: 0.8 gives 0.4.
		Assert.Equal(0.4f, radio.volume, 4);
		// Every byte of the kept file is the complement of the served one.
		Assert.Equal(File.ReadAllBytes(Served("www.baknogames.com/audio/songs/" + song + ".ogg")).Select(b => (byte)~b), File.ReadAllBytes(Kept("Songs/" + song + ".ogg")));
		// Each songs.txt line is name,artist,length; the name without spaces is the file name.
		string[] info = File.ReadAllLines(Kept("Songs/songs.txt")).Select(l => l.Split(',')).Single(i => i[0].Replace(" ", "") == song);
		float length = float.Parse(info[2]);
		// Changing scene mid-song checks that the radio carries on.
		s.Execute("load About");
		// Wait until half a second before the first song ends.
		s.Execute("wait " + (first + length - 0.5f - Time.time));
		Assert.Single(Radio()); // until the song's length has passed
		// The next song has to start within 4 seconds after the end and must differ from the one
		// just played.
		s.Execute("wait 4.5");
		Assert.Equal(2, Radio().Length);
		Assert.NotEqual(song, Radio()[1].Split(' ')[2]);
		Assert.Equal("About", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)] // on the network, but the song list can't be had
	public void OfflineTheRadioPlaysOnlyKeptSongs(bool listFails)
	{
		// A fixed seed makes the random song choice repeatable.
		Start s = Harness.Begin("Splash", seed: 5, before: () =>
		{
			if (listFails) Server(("www.baknogames.com/audio/backgammonurl.txt", null));
			else Environment.SetEnvironmentVariable("WWW_ROOT", Harness.NewFolder());
			Directory.CreateDirectory(Kept("Songs"));
			// Morning Dice is listed but has no kept file.
			File.WriteAllText(Kept("Songs/songs.txt"), "Morning Dice,quabeTix Band,1\nDoubles Blues,quabeTix Band,1\nBear Off,quabeTix Band,1\n");
			File.WriteAllBytes(Kept("Songs/BearOff.ogg"), Enumerable.Repeat((byte)0xFF, 88200).ToArray());
			// Twice the size of Bear Off, which the clip lengths 1 and 2 tell apart.
			File.WriteAllBytes(Kept("Songs/DoublesBlues.ogg"), Enumerable.Repeat((byte)0xFF, 2 * 88200).ToArray());
		});
		s.Execute("wait 24");
		Assert.Equal(Enumerable.Repeat("[audio] RadioStation Temp", 4), Radio()); // the kept songs again and again, the list started anew once both have played
		AudioClip clip = Harness.Named("RadioStation").GetComponent<AudioSource>().clip;
		Assert.Contains(clip.length, new[] { 1f, 2f }); // Bear Off or Doubles Blues, never Morning Dice
		// The temporary copy is removed once loaded.
		Assert.False(File.Exists(Kept("Songs/Temp.ogg")));
		// Offline, a listed song without a kept file is not fetched.
		Assert.False(File.Exists(Kept("Songs/MorningDice.ogg")));
	}

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, null)]
	[InlineData(RuntimePlatform.OSXPlayer, "Library/Application Support/quabeTix Games/Backgammon/Logs")]
	[InlineData(RuntimePlatform.Android, ".config/unity3d/quabeTix Games/Backgammon/Logs")]
	[InlineData(RuntimePlatform.IPhonePlayer, "Library/Caches/Backgammon/Logs")]
	public void AnalyticsStartOnEveryPlatform(RuntimePlatform platform, string logs)
	{
		try
		{
			Start s = Harness.Begin("Splash", platform, before: () => PlayerPrefs.SetInt("Runs", 6));
			s.Step();
			// One run more than the stored 6.
			Assert.Equal(7, Analytiks.runs);
			if (logs != null) Assert.True(Directory.Exists(Path.Combine(Home, logs)));
			IEnumerator logged = Analytiks.LogEvent("Test Event");
			// Logging an event finishes at once without an error.
			Assert.False(logged.MoveNext());
			Assert.DoesNotContain(Harness.Output, l => l.StartsWith("[error]"));
		}
		finally { PlayIntroSound.mobile = false; }
	}

	[Fact]
	public void TheSplashCameraFliesAtTheLogosThenFreesTheCubes()
	{
		Start s = Harness.Begin("Splash");
		Harness.Named("Intro").GetComponent<AudioSource>().clip = new AudioClip("IntroSound", 6); // to see the end of the flight
		Transform cam = Harness.Named("Main Camera").transform, target = Harness.Named("Target").transform, gameLogo = Harness.Named("GameLogo").transform;
		Transform quabetix = Harness.Named("QuabetixLogo").transform, mirror = Harness.Named("GameLogoReflection").transform;
		Rigidbody[] cubes = Harness.Named("Cubes").transform.Cast<Transform>().Concat(Harness.Named("Games").transform.Cast<Transform>()).Select(c => c.GetComponent<Rigidbody>()).ToArray();
		Vector3 from = cam.position;
		s.Execute("wait 2");
		Assert.False(cam.position == from);
		Assert.True(target.position == quabetix.position);
		Assert.True(Vector3.Dot(cam.forward, (target.position - cam.position).normalized) > 0.999f);
		Assert.All(cubes, c => Assert.True(c.isKinematic));
		// After 2 s at -80 degrees a second the angle is -160, read back as 200.
		Assert.Equal(200, gameLogo.eulerAngles.y, 0); // Rotatey: -80 degrees a second
		Assert.Equal(200, quabetix.eulerAngles.z, 0); // Rotatez
		// The reflection's rotation has y and w negated.
		Assert.Equal((-gameLogo.rotation.y, -gameLogo.rotation.w), (mirror.rotation.y, mirror.rotation.w)); // Mirror
		Assert.True(mirror.position == new Vector3(gameLogo.position.x, -gameLogo.position.y, gameLogo.position.z));
		s.Execute("wait 2.2");
		Assert.All(cubes, c => Assert.False(c.isKinematic));
		Assert.All(cubes, c => Assert.True(c.transform.eulerAngles != Vector3.zero)); // turning, freed
		s.Execute("wait 0.8");
		// By about 5 s the target has reached the game logo and the camera sits near (0, 0.48,
		// -1.5).
		Assert.True(Vector3.Distance(target.position, gameLogo.position) < 0.2f);
		Assert.True(Vector3.Distance(cam.position, new Vector3(0, 0.48f, -1.5f)) < 0.2f);
		Assert.True(Vector3.Dot(cam.forward, (target.position - cam.position).normalized) > 0.999f);
		Assert.Equal("Splash", Application.loadedLevelName);
	}
}
