using UnityEngine;

// The game's settings, loaded from PlayerPrefs by the splash screen and read by every scene.
public class GUISettingss
{
	public static int pointType;
	public static int tableType;
	public static int diceType;
	public static int checkerType;
	public static int gameMode;
	public static int defaultLanguage;
	public static int moves;
	public static bool showInstructions;
	public static bool fasterRender;
	public static float volumeFX;
	public static float volumeBG;
	public static string gameChain;
	public static string langsVersions;
	/// <summary>
	/// Screens narrower than this many pixels, and all mobile platforms, get the GUI scaled in
	/// GameInfo.OnGUI.
	/// </summary>
	public static int widthLimit = 1280;
}
