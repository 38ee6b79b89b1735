// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; a host presses a button by
// its caption (Host.ClickGUIButton), types into the next text field (Host.TypeGUIText), key
// presses arrive as Event.current, and the last Repaint's label texts are kept (Host.GUILabels).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12 }
	[Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
	public enum ImagePosition { ImageLeft = 0, ImageAbove = 1, ImageOnly = 2, TextOnly = 3 }

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public int clickCount { get; set; }
		public EventModifiers modifiers { get; set; }
		public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
		public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
		public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
		public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type <= EventType.MouseDrag; } }
		public void Use() { type = EventType.Used; }
	}

	public class GUIContent
	{
		public static GUIContent none { get { return new GUIContent(""); } }
		public GUIContent() : this("") { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
	}

	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.white;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
			richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			font = other.font; clipping = other.clipping; imagePosition = other.imagePosition; contentOffset = other.contentOffset;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
			onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
		}
		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { textColor = s.textColor, background = s.background }; }
		public static implicit operator GUIStyle(string name) { return GUI.skin.FindStyle(name) ?? new GUIStyle { name = name }; }

		public string name { get; set; } = "";
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public GUIStyleState onNormal { get; set; } = new GUIStyleState();
		public GUIStyleState onHover { get; set; } = new GUIStyleState();
		public GUIStyleState onActive { get; set; } = new GUIStyleState();
		public GUIStyleState onFocused { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset margin { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public RectOffset overflow { get; set; } = new RectOffset();
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public int clipping { get; set; }
		public ImagePosition imagePosition { get; set; }
		public Vector2 contentOffset { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.2f; } }
		public Vector2 CalcSize(GUIContent content)
		{
			float em = fontSize > 0 ? fontSize : 13;
			return new Vector2((content?.text ?? "").Length * em * 0.55f + padding.horizontal, lineHeight + padding.vertical);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			Vector2 s = CalcSize(content);
			return wordWrap && width > 0 ? Mathf.Ceil(s.x / width) * lineHeight + padding.vertical : s.y;
		}
	}

	public class GUISkin : Object
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
		public GUIStyle scrollView { get; set; } = new GUIStyle { name = "scrollview" };
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider { get; set; } = new GUIStyle { name = "verticalslider" };
		public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
		public GUIStyle FindStyle(string name)
		{
			foreach (GUIStyle s in new[] { box, button, label, textField, textArea, toggle, window, scrollView, verticalScrollbar, horizontalScrollbar, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb })
				if (string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles) if (s != null && s.name == name) return s;
			return null;
		}
		public GUIStyle GetStyle(string name) { return FindStyle(name) ?? GUIStyle.none; }
	}

	public static class GUI
	{
		internal static readonly List<string> clicks = new List<string>();
		internal static string typed;
		internal static readonly List<string> labels = new List<string>();
		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static GUISkin currentSkin;

		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static string tooltip { get; set; } = "";

		internal static void Reset()
		{
			clicks.Clear(); labels.Clear(); typed = null; currentSkin = null; defaultSkin = new GUISkin { name = "GameSkin" };
			enabled = true; changed = false; color = backgroundColor = contentColor = Color.white; matrix = Matrix4x4.identity;
		}

		// One OnGUI pass per event: Layout, each key or pointer event of the frame, then Repaint.
		internal static void RunOnGUI(MonoBehaviour[] behaviours)
		{
			labels.Clear();
			if (behaviours.Length == 0) return;
			var events = new List<Event> { new Event { type = EventType.Layout } };
			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.PointerDownThisFrame) events.Add(new Event { type = EventType.MouseDown, mousePosition = mouse, clickCount = 1 });
			foreach (KeyCode k in Input.KeysDown) events.Add(new Event { type = EventType.KeyDown, keyCode = k, character = k >= KeyCode.Space && k < KeyCode.Delete ? (char)k : '\0' });
			foreach (KeyCode k in Input.KeysUp) events.Add(new Event { type = EventType.KeyUp, keyCode = k });
			if (Input.PointerUpThisFrame) events.Add(new Event { type = EventType.MouseUp, mousePosition = mouse, clickCount = 1 });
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
			changed = true;
			return true;
		}
		internal static string Typed(string text)
		{
			if (!enabled || typed == null) return text ?? "";
			string t = typed;
			typed = null;
			changed = true;
			return t;
		}

		static void Drawn(string text) { if (Event.current != null && Event.current.type == EventType.Repaint) labels.Add(text); }
		public static void Label(Rect position, string text) { Drawn(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn(text); }
		public static void Label(Rect position, GUIContent content) { Drawn(content?.text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Drawn(content?.text); }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool Button(Rect position, GUIContent content) { return Clicked(content?.text); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Clicked(content?.text); }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
		public static bool RepeatButton(Rect position, string text) { return Clicked(text); }
		public static string TextField(Rect position, string text) { return Typed(text); }
		public static string TextField(Rect position, string text, int maxLength) { return Typed(text); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Typed(text); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Typed(password); }
		public static string TextArea(Rect position, string text) { return Typed(text); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Typed(text); }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Clicked(content?.text) ? !value : value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, GUIStyle style) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		static GUILayoutOption Opt() { return new GUILayoutOption(); }
		public static GUILayoutOption Width(float width) { return Opt(); }
		public static GUILayoutOption Height(float height) { return Opt(); }
		public static GUILayoutOption MinWidth(float minWidth) { return Opt(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return Opt(); }
		public static GUILayoutOption MinHeight(float minHeight) { return Opt(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return Opt(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return Opt(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return Opt(); }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(content?.text); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(content?.text); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text) ? !value : value; }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(content?.text) ? !value : value; }
		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options) { return value; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
		public static Vector2 GUIToScreenPoint(Vector2 p) { return p; }
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) { }
	}
}
