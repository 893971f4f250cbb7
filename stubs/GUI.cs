// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each OnGUI pass records its controls in
// Engine.controls, in order. A button is true in the frame in which a click on its text is pending, and
// a text field returns the text typed into its name.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

	public enum ScaleMode { ScaleToFit }

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) => this.text = text;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		const int charWidth = 8, lineHeight = 18;

		/// <summary>A plain estimate: the text's lines, each wrapped at width, of a fixed height.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			int perLine = Math.Max(1, (int)width / charWidth);
			return lineHeight * content.text.Split('\n').Sum(line => Math.Max(1, (line.Length + perLine - 1) / perLine));
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public record Control(string kind, string text, string name, bool right);

	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static GUISkin skin = new GUISkin();
		static string nextName;

		static void Record(string kind, string text, GUIStyle style = null)
		{
			Engine.controls.Add(new Control(kind, text ?? "", nextName, style?.alignment == TextAnchor.UpperRight));
			nextName = null;
		}

		public static void SetNextControlName(string name) => nextName = name;

		public static void Label(Rect position, string text) => Label(position, text, skin.label);

		public static void Label(Rect position, string text, GUIStyle style) => Record("label", text, style);

		public static bool Button(Rect position, string text)
		{
			Record("button", text);
			if (Engine.click != text) return false;
			Engine.click = null;
			return true;
		}

		public static string TextField(Rect position, string text)
		{
			string name = nextName;
			if (name != null && Engine.typed.Remove(name, out string typed)) text = typed;
			Record("field", text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) =>
			Record("texture", image?.GetType().Name);

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Record("scroll", "");
			return scrollPosition;
		}

		public static void EndScrollView() { }
	}
}
