// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; a host presses a button by
// its caption (Host.ClickGUIButton), types into the next text field (Host.TypeGUIText), key
// presses arrive as Event.current, and the last Repaint's label texts are kept (Host.GUILabels).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
	}

	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Copies only the margin, unlike Unity, whose copy constructor copies every setting of the
		/// style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
		}

		public RectOffset margin { get; set; } = new RectOffset();
	}

	public class GUISkin : Object
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle();
	}

	public static class GUI
	{
		internal static readonly List<string> clicks = new List<string>();
		internal static string typed;
		internal static readonly List<string> labels = new List<string>();
		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };

		/// <summary>
		/// Read-only in this stub, unlike Unity, where GUI.skin can be set to swap the skin.
		/// </summary>
		public static GUISkin skin { get { return defaultSkin; } }
		public static bool enabled { get; set; } = true;

		internal static void Reset()
		{
			clicks.Clear(); labels.Clear(); typed = null; defaultSkin = new GUISkin { name = "GameSkin" };
			enabled = true;
		}

		// One OnGUI pass per event: Layout, each key or pointer event of the frame, then Repaint.
		internal static void RunOnGUI(MonoBehaviour[] behaviours)
		{
			labels.Clear();
			if (behaviours.Length == 0) return;
			var events = new List<Event> { new Event { type = EventType.Layout } };
			if (Input.PointerDownThisFrame) events.Add(new Event { type = EventType.MouseDown });
			foreach (KeyCode k in Input.KeysDown) events.Add(new Event { type = EventType.KeyDown, keyCode = k });
			foreach (KeyCode k in Input.KeysUp) events.Add(new Event { type = EventType.KeyUp, keyCode = k });
			if (Input.PointerUpThisFrame) events.Add(new Event { type = EventType.MouseUp });
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				foreach (MonoBehaviour b in behaviours)
				{
					if (b.destroyed || !b.live) continue;
					Event.current = e;
					Engine.Call(b, Engine.FindMethod(b.GetType(), "OnGUI", 0));
				}
			}
			Event.current = null;
		}

		internal static bool Clicked(string caption)
		{
			if (!enabled || caption == null || !clicks.Contains(caption)) return false;
			clicks.Remove(caption);
			return true;
		}
		internal static string Typed(string text)
		{
			if (!enabled || typed == null) return text ?? "";
			string t = typed;
			typed = null;
			return t;
		}

		static void Drawn(string text) { if (Event.current != null && Event.current.type == EventType.Repaint) labels.Add(text); }
		public static void Label(Rect position, string text) { Drawn(text); }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static string TextField(Rect position, string text) { return Typed(text); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		static GUILayoutOption Opt() { return new GUILayoutOption(); }
		/// <summary>
		/// The height is ignored and the option carries nothing, unlike Unity, where it fixes the
		/// height of the laid-out control.
		/// </summary>
		public static GUILayoutOption Height(float height) { return Opt(); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
	}
}
