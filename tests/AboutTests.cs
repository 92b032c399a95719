/*
 * Drives the About scene through the same text commands the start reads, after a second of the
 * splash screen, then checks the last GUI frame. Each control in that frame is a text line giving
 * its kind, position, size and caption. The tests also check GUIAbout's statics, the VT count in
 * PlayerPrefs and the lines the harness collected. Clicks are aimed inside the printed rectangles,
 * so a moved control breaks them. Under LinuxPlayer, opened addresses reach an xdg-open script
 * that Opened puts first on PATH; under WindowsPlayer they show up as "[url]" output lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AboutTests
{
	const string Email = "me@x.io";

	// Through the splash screen (English texts), then the About scene, as `load About` does from the start.
	internal static Start About(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, AppStore store = AppStore.quabetix, Action before = null)
	{
		Start s = Harness.Begin("Splash", platform, store, before: before);
		// A one-second wait lets the splash run before the switch, and 0.2 s more lets About draw
		// frames to assert on.
		Run(s, "wait 1", "load About", "wait 0.2");
		return s;
	}

	/// <summary>
	/// Each command must be one Execute knows; the command text is the failure message.
	/// </summary>
	internal static void Run(Start s, params string[] commands) { foreach (string c in commands) Assert.True(s.Execute(c), c); }

	/// <summary>
	/// Joined as Start.Step joins it, so the strings match what the start prints.
	/// </summary>
	internal static string Screen() => string.Join("\n", GUI.LastFrame.Select(c => c.ToString()));

	// An xdg-open of our own on PATH that appends each address it is given to a file; returns that file, emptied.
	static string Opened()
	{
		string bin = Path.Combine(Path.GetTempPath(), "backgammon-tests", "bin"), opened = Path.Combine(bin, "opened");
		Directory.CreateDirectory(bin);
		// The script adds its first argument as a line, so ReadAllLines later gives the opened
		// addresses in order.
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
		if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		string path = Environment.GetEnvironmentVariable("PATH");
		// Prepended only when it is not already first, so repeated calls do not keep growing PATH.
		if (!path.StartsWith(bin + ":")) Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		// Emptied so the file holds only the current test's addresses.
		File.WriteAllText(opened, "");
		return opened;
	}

	// Types into the email field (the first text field) and, when given, the key field.
	static void Fill(Start s, string email, string key = null)
	{
		// The email field is drawn at 400,180 with size 480x60, so 450,200 falls inside it;
		// 450,300 falls inside the key field at 400,280.
		Run(s, "click 450 200", "type " + email);
		if (key != null) Run(s, "click 450 300", "type " + key);
	}

	[Fact]
	public void TrialScreenShowsNameVersionFieldsAndPurchases()
	{
		About();
		string screen = Screen();
		foreach (string shown in new[] { "Label 540,80 200x40 Backgammon", "Trial Version 2.5.0.0", "Label 400,150 140x60 Email", "Key Code",
			"TextField 400,180 480x60 ", "TextField 400,280 480x60 ", "Button 780,400 160x80 License\\nUS $4.95",
			"Button 780,500 160x80 10 Tokens\\nUS $0.99", "Button 780,600 160x80 Subscription\\nUS $4.95", "Buy a license to unlock the full game." })
			Assert.Contains(shown, screen);
		// With both fields empty, no Unlock button is drawn.
		Assert.DoesNotContain("Unlock", screen);
	}

	[Fact]
	public void UnlockRefusesShortFieldsAndAKeyNotTheAddresss()
	{
		Start s = About();
		Fill(s, Email, "abc");
		// 800,300 hits Unlock at 760,280 (120x60). A key of "abc" is too short, while the later
		// 34-character key passes the length test but not the match.
		Run(s, "click 800 300");
		Assert.Contains("Please enter a valid email address and the full key code.", Screen());
		Run(s, "click 450 300", "type 0123456789012345678901234567890123", "click 800 300");
		Assert.Contains("This key code does not match the email address.", Screen());
		Assert.False(GUIAbout.unlocked);
	}

	[Theory]
	[InlineData(" me @x.io", "0123456789 0123456789 0123456789", "TextField 400,180 350x60 me@x.io", "does not match")]
	[InlineData("me@x.io", "0123456789 012345678 0123456789", "TextField 400,280 350x60 01234567890123456780123456789", "full key code")]
	[InlineData("mex.io.com", "012345678901234567890123456789", "mex.io.com", "full key code")]
	[InlineData("a@b.io", "012345678901234567890123456789", "a@b.io", "full key code")]
	public void UnlockTrimsBothFieldsBeforeItChecksThem(string email, string key, string field, string message)
	{
		Start s = About();
		Fill(s, email, key);
		// Once a field holds text, the button appears and the field narrows from 480 to 350,
		// ending at x 750, before the button at 760.
		Assert.Contains("Button 760,280 120x60 Unlock", Screen());
		Run(s, "click 800 300");
		Assert.Contains(field, Screen());
		Assert.Contains(message, Screen());
	}

	[Fact]
	public void VerifyAsksTheLicenceServerUntilTenTries()
	{
		Start s = About();
		Fill(s, Email);
		Run(s, "wait 0.1", "click 800 200", "wait 0.1");
		Assert.Contains("Could not verify your purchase. Please check your internet connection.", Screen());
		// Together with the first click this makes ten tries; the VT count reaches 10 without the
		// limit message, and the eleventh click shows it.
		for (int i = 0; i < 9; i++) Run(s, "click 800 200", "wait 0.1");
		Assert.DoesNotContain("Too many", Screen());
		Assert.Equal(10, PlayerPrefs.GetInt("VT", 0));
		Run(s, "click 800 200", "wait 0.1");
		Assert.Contains("Too many verification attempts. Please contact support.", Screen());
	}

	[Fact]
	public void VerifyShowsForAValidAddressAndChecksItAgainWhenPressed()
	{
		Start s = About();
		Fill(s, "a@b.io");
		Run(s, "wait 0.1");
		Assert.DoesNotContain("Verify", Screen());
		Run(s, "type x");
		Run(s, "wait 0.1");
		Assert.Contains("Button 760,180 120x60 Verify", Screen());
		Assert.Contains("TextField 400,180 350x60 a@b.iox", Screen());
		Run(s, "key backspace", "key backspace", "wait 0.1", "click 800 200");
		Assert.Contains("Please enter a valid email address.", Screen());
		Run(s, "click 800 200", "wait 0.1");
		Assert.Contains("Please enter a valid email address.", Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("VT", 0));
		// Five backspaces empty the field, so it widens again and both the button and the message
		// go.
		Run(s, "click 450 200", "key backspace", "key backspace", "key backspace", "key backspace", "key backspace", "wait 0.1");
		Assert.DoesNotContain("Verify", Screen());
		Assert.DoesNotContain("valid email", Screen());
		Assert.Contains("TextField 400,180 480x60 ", Screen());
	}

	[Fact]
	public void PurchaseButtonsOpenTheirPayPalAddresses()
	{
		string opened = Opened();
		Start s = About();
		// The buttons are at 780,400, 780,500 and 780,600 (160x80), so y 440, 540 and 640 fall
		// inside them.
		Run(s, "click 800 440", "click 800 540", "click 800 640", "wait 0.1");
		Assert.Equal(new[] { "LICENSE", "TOKENS", "SUBSCRIPTION" }.Select(b => "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=" + b + "_BUTTON_ID"),
			File.ReadAllLines(opened));
		Assert.DoesNotContain(Harness.Output, l => l.StartsWith("[url]") || l.StartsWith("[error]"));
	}

	[Fact]
	public void ExpressCheckoutRefusedFallsBackToTheButtonAddress()
	{
		Start s = About(RuntimePlatform.WindowsPlayer);
		// Under WindowsPlayer the License address is not output at once: after one second only the
		// browser message shows, and the [url] line comes after 1.2 s more.
		Run(s, "click 800 440", "wait 1");
		Assert.Contains("Complete the payment in your web browser, then return to the game.", Screen());
		Assert.DoesNotContain(Harness.Output, l => l.StartsWith("[url]"));
		Run(s, "wait 1.2");
		Assert.Equal("[url] https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=LICENSE_BUTTON_ID", Harness.Output.Last(l => l.StartsWith("[url]")));
		Assert.Contains("Button 780,500 160x80", Screen());
		Run(s, "click 800 540");
		Assert.Equal("[url] https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=TOKENS_BUTTON_ID", Harness.Output.Last(l => l.StartsWith("[url]")));

		// Without the server's express checkout switch the button opens its address at once.
		s = About(RuntimePlatform.WindowsPlayer, before: () => Environment.SetEnvironmentVariable("WWW_ROOT", Path.GetTempPath()));
		Run(s, "click 800 640");
		Assert.Equal("[url] https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=SUBSCRIPTION_BUTTON_ID", Harness.Output.Last(l => l.StartsWith("[url]")));
		Assert.DoesNotContain("Complete the payment", Screen());
	}

	[Fact]
	public void BehindTheLicenceThanksContactAndClear()
	{
		string opened = Opened();
		Start s = About();
		GUIAbout.unlocked = true;
		Run(s, "wait 0.1");
		foreach (string shown in new[] { "Label 540,110 200x40 Version 2.5.0.0", "Thank you for your purchase!", "email us at info@gamestudio.example.",
			"Button 760,440 120x60 Email", "Button 760,510 120x60 Website", "Button 760,580 120x60 Support" })
			Assert.Contains(shown, Screen());
		Assert.DoesNotContain("TextField", Screen());
		// The buttons are at 760,440, 760,510 and 760,580 (120x60), so y 470, 540 and 610 hit
		// them.
		Run(s, "click 800 470", "click 800 540", "click 800 610", "wait 0.1");
		Assert.Equal(new[] { "mailto:info@gamestudio.example?subject=Backgammon-Linux", "http://www.gamestudio.example/", "http://www.gamestudio.example/Support/index.html" },
			File.ReadAllLines(opened));

		GUIAbout.koins = 7;
		Run(s, "wait 0.1");
		Assert.Contains("Label 440,80 400x50 7 Tokens", Screen());
		GUIAbout.koins = 0;
		GUIAbout.expiration = "2030-01-31";
		Run(s, "wait 0.1");
		Assert.Contains("Subscription expires on 2030-01-31", Screen());
		GUIAbout.koins = 3;
		// The key l on its own leaves the licence in place. Pressing "left cmd" and "l" together,
		// split on the plus sign, clears unlocked and koins and brings the fields back.
		Run(s, "key l");
		Assert.True(GUIAbout.unlocked);
		Run(s, "key left cmd+l", "wait 0.1");
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);
		Assert.Contains("TextField", Screen());
	}

	[Theory]
	[InlineData("showOK", "OK")]
	[InlineData("showCancel", "Cancel")]
	public void OkAndCancelReloadTheScreen(string flag, string button)
	{
		Start s = About();
		GUIAbout about = Harness.Find<GUIAbout>();
		// The flags cover static and instance fields of any access, and SetValue ignores the
		// object for a static field.
		typeof(GUIAbout).GetField(flag, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(about, true);
		GUIAbout.messageString = "Something happened.";
		Run(s, "wait 0.1");
		Assert.Contains("Button 580,640 120x60 " + button, Screen());
		// 600,660 hits the button at 580,640 (120x60). The reload shows as a second "[scene]
		// About" line and produces a new GUIAbout.
		Run(s, "click 600 660", "wait 0.1");
		Assert.Equal(2, Harness.Output.Count(l => l == "[scene] About"));
		Assert.NotSame(about, Harness.Find<GUIAbout>());
		Assert.Contains("Button 780,400 160x80 License", Screen());
	}
}
