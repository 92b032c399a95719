using System;
using System.IO;
using System.Linq;
using ArabicSupport;
using UnityEngine;
using Xunit;

public class InstructionsTests
{
	// PlayerPrefs and a language pack written into the fresh HOME before the start.
	static Action Home(string prefs, string pack = null, string packText = null) => () =>
	{
		string dir = Application.persistentDataPath;
		Directory.CreateDirectory(Path.Combine(dir, "Languages"));
		File.WriteAllText(Path.Combine(dir, "prefs"), prefs);
		if (pack != null) File.WriteAllText(Path.Combine(dir, "Languages", pack + ".txt"), packText);
	};

	static GUI.Control Shown(string kind) => GUI.LastFrame.Single(c => c.Kind == kind);

	// The splash screen reads Language from PlayerPrefs, then `load Instructions`; returns the rules label.
	static GUI.Control Rules(int language)
	{
		Start s = Harness.Begin("Splash", before: Home("Language=" + language));
		s.Execute("wait 7");
		s.Execute("load Instructions");
		s.Execute("wait 1");
		Assert.Equal("Instructions", Application.loadedLevelName);
		return Shown("Label");
	}

	[Fact]
	public void ChosenLanguageShowsThroughTheSplash()
	{
		GUI.Control text = Rules(1);
		Assert.StartsWith("Le backgammon se joue à deux", text.Text);
		Assert.Equal(TextAnchor.UpperLeft, text.Style.alignment);
	}

	[Fact]
	public void ArabicRulesAreJoinedRightToLeftAndRightAligned()
	{
		GUI.Control text = Rules(10);
		// "... بالنقاط. وهذه" ends the first line: shown reversed, in joined forms
		Assert.StartsWith("\uFEE9\uFEAC\uFEEB\uFEED .\uFEC1\uFE8E\uFED8\uFEE8\uFEDF\uFE8E\uFE91", text.Text);
		Assert.DoesNotContain(text.Text, c => c >= '\u0621' && c <= '\u064A');
		Assert.Equal(TextAnchor.UpperRight, text.Style.alignment);
	}

	[Fact]
	public void HindiRulesComeFromTheShippedText()
	{
		GUI.Control text = Rules(11);
		Assert.StartsWith("बैकगैमन दो खिलाड़ियों का खेल है", text.Text);
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "Hindi.txt")), text.Text);
	}

	[Fact]
	public void ScrollViewIsAsTallAsEachLanguagesText()
	{
		var seen = new System.Collections.Generic.HashSet<string>();
		for (int lang = 0; lang < 12; lang++)
		{
			Harness.Begin("Instructions", before: () => GUISettingss.defaultLanguage = lang).Step();
			GUI.Control text = Shown("Label");
			int h = (int)text.Style.CalcHeight(new GUIContent(text.Text), 950);
			Assert.True(h > 440, "taller than the view: " + lang);
			Assert.Equal(h, (int)text.Rect.height);
			Assert.Equal($"view 950x{h} at 0,0", Shown("ScrollView").Text);
			Assert.True(seen.Add(text.Text), "own text: " + lang);
		}
	}

	[Fact]
	public void TouchDragScrollsWithinTheTextOnAndroid()
	{
		Start s = Harness.Begin("Instructions", RuntimePlatform.Android);
		s.Execute("wait 0.1");
		int h = (int)Shown("Label").Rect.height;
		s.Execute("press 640 600");
		s.Execute("move 640 300");
		Assert.Equal("view 950x" + h + " at 0,300", Shown("ScrollView").Text);
		Assert.Equal(180 - 300, Shown("Label").Rect.y);
		s.Execute("move 640 -2000");
		Assert.Equal($"view 950x{h} at 0,{h - 440}", Shown("ScrollView").Text);
		s.Execute("move 640 3000");
		s.Execute("release");
		Assert.Equal($"view 950x{h} at 0,0", Shown("ScrollView").Text);
	}

	[Fact]
	public void GetTextJoinsArabicPacksOnly()
	{
		const string pack = "Player 1 = اللاعب 1\n";
		Start s = Harness.Begin("Splash", RuntimePlatform.Android, before: Home("Language=10", "Arabic", pack));
		s.Execute("wait 7");
		Assert.Contains(GUI.LastFrame, c => c.Text != null && c.Text.StartsWith("1 \uFE90\uFECB\uFEFC\uFEDF\uFE8D\n"));
		Assert.Equal("Player 2", LanguageManager.GetText("Player 2"));
		s = Harness.Begin("Splash", RuntimePlatform.Android, before: Home("Language=1", "French", pack));
		s.Execute("wait 7");
		Assert.Equal("اللاعب 1", LanguageManager.GetText("Player 1"));
	}

	[Fact]
	public void HindiFixerPutsShortIBeforeItsConsonant()
	{
		Assert.Equal("िकताब", LanguageManager.HindiFixer("किताब"));
		Assert.Equal("िक", LanguageManager.HindiFixer("कि"));
		Assert.Equal("िकिस िदन बार", LanguageManager.HindiFixer("किसि दिन बार"));
	}

	[Theory]
	[InlineData("ب", "\uFE8F")]                          // a letter alone
	[InlineData("بيت", "\uFE96\uFEF4\uFE91")]             // start, middle, end
	[InlineData("بدب", "\uFE8F\uFEAA\uFE91")]             // dal doesn't join forward
	[InlineData("لا بلا", "\uFEFC\uFE91 \uFEFB")]         // lam-alef alone and joined
	[InlineData("ب 12 abc د", "\uFEA9 12 abc \uFE8F")]    // digits and Latin keep reading order
	[InlineData("ب\nabc (1)", "\uFE8F\nabc (1)")]        // lines kept in order; a line without Arabic unchanged
	public void FixJoinsAndReverses(string text, string shown)
	{
		Assert.Equal(shown, ArabicFixer.Fix(text));
	}
}
