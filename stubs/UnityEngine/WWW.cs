// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. `file://` reads the file; `http(s)://host/path`
// reads `<www root>/host/path` (the copied stubs/www, or the folder in WWW_ROOT); a missing file is "404 Not Found".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
	}

	public class WWW : YieldInstruction
	{
		public string url { get; }
		public string error { get; }
		public byte[] bytes { get; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public bool isDone => true;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string path = Resolve(url);
			if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "404 Not Found";
		}

		static string Resolve(string url)
		{
			if (url.StartsWith("file://")) return url.Substring(7);
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return null;
			return Path.Combine(Root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
		}

		// The web server's folder: WWW_ROOT, else the copied stubs/www.
		internal static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("WWW_ROOT");
				return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "www") : root;
			}
		}

		// A clip named after the file, as long as its bytes would last as 16-bit mono sound at 44.1 kHz.
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) =>
			new AudioClip(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath), bytes.Length / 88200f);
	}
}
