// Stand-in for Unity's engine, written for this project: immediate-mode GUI without a renderer.
// Each control is recorded for the host (Engine.drawn); a tap the host gave reaches the control it
// names or hits. Sizes are plain: ten pixels a character, twenty a line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Drawn
	{
		public string kind;
		public string text;
		public Rect rect;
		public bool hasRect;
		public string[] items;
		public int selected;

		public override string ToString()
		{
			string s = kind + " " + (items != null ? string.Join(" | ", items.Select((t, i) => i == selected ? "[" + t + "]" : t)) : "\"" + text + "\"");
			return hasRect ? s + " " + rect : s;
		}
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset margin = new RectOffset { left = 4, right = 4, top = 4, bottom = 4 };
		public TextAnchor alignment;
		/// <summary>
		/// The height is fixed here, while Unity's comes from the style's font.
		/// </summary>
		public float lineHeight { get { return 20; } }

		public Vector2 CalcSize(GUIContent content)
		{
			if (content.image != null) return new Vector2(content.image.width, content.image.height);
			return new Vector2(10 * content.text.Length, lineHeight);
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	public class GUILayoutOption
	{
	}

	// The host runs one GUI pass a frame, the repaint; Unity runs a layout pass before it.
	public enum EventType { Layout, Repaint }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI
	{
		static GUISkin currentSkin;
		static readonly GUISkin defaultSkin = new GUISkin();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();

		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;

		internal static void BeginFrame()
		{
			Event.current.type = EventType.Repaint;
			currentSkin = null;
			color = contentColor = Color.white;
			groups.Clear();
			groups.Push(Vector2.zero);
		}

		static Rect Absolute(Rect r) { Vector2 o = groups.Peek(); return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }

		internal static void Record(string kind, string text, Rect? rect)
		{
			Engine.drawn.Add(new Drawn { kind = kind, text = text, hasRect = rect.HasValue, rect = rect.HasValue ? Absolute(rect.Value) : default(Rect) });
		}

		static string Name(Texture t) { return t == null ? "(none)" : t.name; }

		public static bool Button(Rect position, string text)
		{
			Record("Button", text, position);
			return Engine.Hit(text, Absolute(position), true);
		}

		public static bool Button(Rect position, Texture image)
		{
			Record("Button", Name(image), position);
			return Engine.Hit(Name(image), Absolute(position), true);
		}

		public static void Label(Rect position, string text) { Record("Label", text, position); }
		public static void Label(Rect position, GUIContent content) { Record("Label", content.image != null ? Name(content.image) : content.text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, position); }
		/// <summary>
		/// A style background replaces the image in the record, while Unity draws the background
		/// with the image over it.
		/// </summary>
		public static void Label(Rect position, Texture image, GUIStyle style) { Record("Texture", Name(style.normal.background ?? image), position); }
		public static void Box(Rect position, string text) { Record("Box", text, position); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", Name(image), position); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		/// <summary>
		/// The scale mode and blending are ignored, so every DrawTexture form records the same
		/// entry.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }

		public static void BeginGroup(Rect position) { groups.Push(new Vector2(groups.Peek().x + position.x, groups.Peek().y + position.y)); }
		/// <summary>
		/// An EndGroup with no open group is dropped silently; Unity logs an error for an unmatched
		/// pop.
		/// </summary>
		public static void EndGroup() { if (groups.Count > 1) groups.Pop(); }
	}

	// Layout places nothing here: controls are recorded without a rect and tapped by their text.
	public static class GUILayout
	{
		public static void Label(string text) { GUI.Record("Label", text, null); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Button", text, null);
			return Engine.Hit(text, default(Rect), false);
		}

		public static int Toolbar(int selected, string[] texts)
		{
			Engine.drawn.Add(new Drawn { kind = "Toolbar", items = texts, selected = selected });
			for (int i = 0; i < texts.Length; i++) {
				if (Engine.Hit(texts[i], default(Rect), false)) return i;
			}
			return selected;
		}

		public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); }
		public static void EndArea() { GUI.EndGroup(); }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}
}
