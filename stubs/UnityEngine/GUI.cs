// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Each call is recorded for the display;
// a button is true in the frame a click lands inside it; a clicked text field takes typed characters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();

		// Lines of text at about half a font size a character, wrapped to the width.
		public float CalcHeight(GUIContent content, float width)
		{
			float size = fontSize > 0 ? fontSize : 14;
			int perLine = Math.Max(1, (int)(width / (size * 0.5f)));
			int lines = (content.text ?? string.Empty).Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
			return lines * size * 1.3f;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle();
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public static class GUI
	{
		public class Control
		{
			public string Kind, Text;
			public Rect Rect;
			public GUIStyle Style;
			public override string ToString() => $"{Kind} {Rect.x:0},{Rect.y:0} {Rect.width:0}x{Rect.height:0} {Text?.Replace("\n", "\\n")}";
		}

		static readonly GUISkin defaultSkin = new GUISkin();
		static List<Control> frame = new List<Control>();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static int fieldIndex, focus = -1, newFocus;

		public static GUISkin skin { get; set; } = defaultSkin;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static IReadOnlyList<Control> LastFrame { get; private set; } = new List<Control>();

		internal static void BeginFrame() { frame = new List<Control>(); fieldIndex = 0; newFocus = -1; }
		internal static void BeginBehaviour() { skin = defaultSkin; matrix = Matrix4x4.identity; offsets.Clear(); }
		internal static void EndFrame()
		{
			if (Input.GetMouseButtonDown(0)) focus = newFocus;
			LastFrame = frame;
		}

		static Rect Place(Rect r)
		{
			Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
			// Only the matrix's scale is used in this stub; its translation and rotation leave
			// controls where they are, unlike Unity, which applies the whole GUI.matrix.
			Vector3 s = matrix.scale;
			return new Rect((r.x + o.x) * s.x, (r.y + o.y) * s.y, r.width * s.x, r.height * s.y);
		}

		static Rect Record(string kind, Rect r, string text, GUIStyle style)
		{
			Rect placed = Place(r);
			frame.Add(new Control { Kind = kind, Rect = placed, Text = text, Style = style });
			return placed;
		}

		static bool Clicked(Rect placed) => Input.GetMouseButtonDown(0) && placed.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

		public static void Label(Rect position, string text) => Record("Label", position, text, skin.label);
		public static void Label(Rect position, string text, GUIStyle style) => Record("Label", position, text, style);
		public static void Box(Rect position, string text) => Record("Box", position, text, skin.box);
		public static void Box(Rect position, string text, GUIStyle style) => Record("Box", position, text, style);
		public static void Box(Rect position, Texture image) => Record("Box", position, image?.name, skin.box);
		public static void Box(Rect position, Texture image, GUIStyle style) => Record("Box", position, image?.name, style);
		public static void DrawTexture(Rect position, Texture image) => Record("Texture", position, image?.name, null);
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => Record("Texture", position, image?.name, null);
		/// <summary>
		/// True in the frame the mouse goes down inside the button in this stub; Unity's GUI.Button
		/// answers when the mouse is released over it.
		/// </summary>
		public static bool Button(Rect position, string text) => Clicked(Record("Button", position, text, skin.button));
		/// <summary>
		/// Ignores the name in this stub; keyboard focus moves only when a text field is clicked.
		/// </summary>
		public static void SetNextControlName(string name) { }

		public static string TextField(Rect position, string text)
		{
			int index = fieldIndex++;
			if (index == focus)
			{
				foreach (char c in Input.typed) text += c;
				if (Input.GetKeyDown("backspace") && text.Length > 0) text = text.Substring(0, text.Length - 1);
			}
			if (Clicked(Record("TextField", position, text, skin.textField))) newFocus = index;
			return text;
		}

		public static void BeginGroup(Rect position)
		{
			Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
			offsets.Push(new Vector2(o.x + position.x, o.y + position.y));
		}
		public static void EndGroup() => offsets.Pop();

		// As in Unity, the scroll position is kept within the view: from 0 to the view's size less the visible size.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			scrollPosition = new Vector2(Math.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width)), Math.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height)));
			Record("ScrollView", position, $"view {viewRect.width:0}x{viewRect.height:0} at {scrollPosition.x:0},{scrollPosition.y:0}", null);
			BeginGroup(new Rect(position.x - scrollPosition.x, position.y - scrollPosition.y, 0, 0));
			return scrollPosition;
		}
		public static void EndScrollView() => EndGroup();
	}
}
