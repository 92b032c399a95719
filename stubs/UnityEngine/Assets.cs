// Stand-in for the Unity engine (UnityEngine): assets (blank placeholders here), renderers and audio.
using System.Text;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Mesh : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
	}

	public class AudioClip : Object
	{
		public float length { get; }
		public bool isReadyToPlay => true;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public enum AudioType { UNKNOWN, MPEG, OGGVORBIS, WAV }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		float playedAt = -1;
		public bool isPlaying => clip != null && playedAt >= 0 && Time.time < playedAt + clip.length;

		/// <summary>
		/// No sound here: it only notes the start time for isPlaying and prints the clip's name,
		/// where Unity plays the clip.
		/// </summary>
		public void Play()
		{
			playedAt = Time.time;
			Engine.Output("[audio] " + gameObject.name + " " + (clip != null ? clip.name : "(none)"));
		}
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };
		public Material material { get => materials[0]; set => materials[0] = value; }

		internal override Component CloneTo(GameObject owner)
		{
			Renderer r = (Renderer)base.CloneTo(owner);
			r.materials = (Material[])materials.Clone();
			return r;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
