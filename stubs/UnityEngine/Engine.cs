// Stand-in for the Unity engine (UnityEngine): the frame loop, scenes, Application, Time, Screen, Debug,
// PlayerPrefs, SystemInfo and Resources. `Engine` holds the hooks the start and the tests drive it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> Output = Console.WriteLine;
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static long frame;
		internal static double time;
		internal static string pendingLevel;
		static List<Component> building;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static IReadOnlyList<GameObject> Objects => objects;

		internal static void Add(GameObject go) { go.inScene = true; objects.Add(go); }

		// A prefab: kept out of the scene (not updated, not found, not hit); its clones are in the scene.
		public static GameObject Prefab(string name) => new GameObject(name, false);

		internal static void Awake(Component c)
		{
			if (building != null) building.Add(c);
			else if (c is MonoBehaviour b) Invoke(b, "Awake", null);
		}

		internal static MethodInfo Find(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return methods[(type, name, args)] = found;
		}

		internal static object Invoke(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Find(b.GetType(), name, 1) ?? Find(b.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
				return result;
			}
			catch (Exception e) { Report(e); return null; }
		}

		internal static void Report(Exception e)
		{
			string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + (where != null ? " " + where : ""));
		}

		// Destroys all but the DontDestroyOnLoad objects and builds the named scene.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) go.DestroyTree();
			Application.loadedLevelName = name;
			building = new List<Component>();
			Scenes[name]();
			List<Component> made = building;
			building = null;
			Output("[scene] " + name);
			foreach (Component c in made) Awake(c);
		}

		static IEnumerable<MonoBehaviour> Behaviours() => objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

		// Runs one frame: Start, Update, coroutines, rigidbodies, OnMouseOver, OnGUI, then a pending LoadLevel.
		public static void Step()
		{
			frame++;
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Invoke(b, "Start", null); }
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Invoke(b, "Update", null);
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (Coroutine co in b.routines.ToList())
					if (!co.done && co.Ready()) co.Run();
				b.routines.RemoveAll(co => co.done);
			}
			// Rigidbodies step once per frame here, after Update and coroutines and with the fixed
			// frame delta, whereas Unity runs physics in its own fixed steps before Update.
			foreach (Rigidbody body in objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()))
				body.Step(Time.deltaTime);
			Camera cam = Camera.main;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity))
				foreach (MonoBehaviour b in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (b.isActiveAndEnabled) Invoke(b, "OnMouseOver", null);
			GUI.BeginFrame();
			// OnGUI runs once per frame in this stub; Unity calls it several times a frame, once
			// for each GUI event such as layout and repaint.
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed) { GUI.BeginBehaviour(); Invoke(b, "OnGUI", null); }
			GUI.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			Input.EndFrame();
			time += Time.deltaTime;
		}

		// Back to a fresh engine: no objects, time 0, default platform, empty preferences (for tests).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) go.DestroyTree();
			objects.Clear();
			frame = 0;
			time = 0;
			pendingLevel = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
			PlayerPrefs.values = null;
			Input.EndFrame();
			Input.ReleaseButton();
		}
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		/// <summary>
		/// Every frame lasts exactly 1/30 s here, and timeScale scales nothing; in Unity deltaTime
		/// is the measured frame length and both it and time follow timeScale.
		/// </summary>
		public static float deltaTime => 1f / 30;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 800;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Output("[log] " + message);
		public static void LogError(object message) => Engine.Output("[error] " + message);
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Arabic, Chinese, English, French, German, Hindi, Italian, Japanese, Korean, Portuguese, Russian, Spanish }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		// Offline when the web server's folder does not exist.
		public static NetworkReachability internetReachability => Directory.Exists(WWW.Root) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void OpenURL(string url) => Engine.Output("[url] " + url);
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Backgammon_Data");
		public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "quabeTix Games", "Backgammon");

		public static SystemLanguage systemLanguage
		{
			get
			{
				string[] codes = { "ar", "zh", "en", "fr", "de", "hi", "it", "ja", "ko", "pt", "ru", "es" };
				int i = Array.IndexOf(codes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
				return i < 0 ? SystemLanguage.English : (SystemLanguage)i;
			}
		}
	}

	// Preferences kept as `Key=Value` lines in a plain file under persistentDataPath.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int eq = line.IndexOf('=');
						if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
					}
				return values;
			}
		}

		/// <summary>
		/// Values carry no type here, so GetInt reads a number stored with SetString ("5" gives 5),
		/// where Unity keeps each key's type and gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.Replace("\n", "\\n")));
		}
	}

	public static class SystemInfo
	{
		static string CpuInfo(string field)
		{
			try { return File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith(field))?.Split(':')[1].Trim() ?? string.Empty; }
			catch (IOException) { return string.Empty; }
		}

		public static string deviceModel => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		/// <summary>
		/// Graphics details are fixed zeros and "None" in this stub, unlike Unity, which reports
		/// the actual graphics device.
		/// </summary>
		public static int graphicsDeviceID => 0;
		public static string graphicsDeviceName => "None";
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVendor => "None";
		public static string graphicsDeviceVersion => "None";
		public static int graphicsMemorySize => 0;
		public static int graphicsPixelFillrate => 0;
		public static int graphicsShaderLevel => 0;
		public static int supportedRenderTargetCount => 1;
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static string processorType => CpuInfo("model name");
		public static int processorCount => Environment.ProcessorCount;
		public static int processorFrequency => (int)double.Parse("0" + CpuInfo("cpu MHz"), CultureInfo.InvariantCulture);
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);

		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
			}
		}
	}

	public static class Resources
	{
		// A TextAsset from the game's Resources folder (copied beside the program).
		public static Object Load(string name)
		{
			// Only a file in a Resources folder beside the program is found, matched with or
			// without its extension and always returned as a TextAsset; Unity's Resources.Load
			// takes a path without extension and returns the asset's own type.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name) : null;
			return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
		}
	}
}
