// Stand-in for the Unity engine: renderers, materials, cameras, GUITexture and TextMesh. Nothing
// is drawn; the state is kept and cameras do the projection arithmetic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue; name = source.name; props = new Dictionary<string, object>(source.props); }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = 2000;
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public void SetTexture(string prop, Texture t) { if (prop == "_MainTex") mainTexture = t; else props[prop] = t; }
		public Texture GetTexture(string prop) { return prop == "_MainTex" ? mainTexture : props.TryGetValue(prop, out var v) ? v as Texture : null; }
		public void SetColor(string prop, Color c) { if (prop == "_Color") color = c; else props[prop] = c; }
		public Color GetColor(string prop) { return prop == "_Color" ? color : props.TryGetValue(prop, out var v) && v is Color c ? c : Color.clear; }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public float GetFloat(string prop) { return props.TryGetValue(prop, out var v) && v is float f ? f : 0f; }
		public void SetMatrix(string prop, Matrix4x4 m) { props[prop] = m; }
		public void SetVector(string prop, Vector4 v) { props[prop] = v; }
		public bool HasProperty(string prop) { return true; }
	}

	public class Renderer : Component
	{
		Material shared, own;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get { return shared; } set { shared = value; own = null; } }
		// Like the engine, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (own == null) { own = shared == null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" }; shared = own; }
				return own;
			}
			set { shared = own = value; }
		}
		internal override void ResetEngineState(GameObject owner) { base.ResetEngineState(owner); own = null; }
		public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
		public Material[] sharedMaterials { get { return new[] { shared }; } set { sharedMaterial = value.FirstOrDefault(); } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public FontStyle fontStyle { get; set; }
		public Font font { get; set; }
	}
	public class Font : Object { }

	public class GUIElement : Behaviour
	{
		public virtual bool HitTest(Vector3 screenPosition) { return false; }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
	}
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.gray;
		public Rect pixelInset { get; set; }
		// The element sits at its viewport position, sized by its scale (fraction of the screen) plus pixelInset.
		public Rect GetScreenRect()
		{
			Vector3 pos = transform.position, scl = transform.localScale;
			Rect r = pixelInset;
			return new Rect(pos.x * Screen.width - scl.x * Screen.width * 0.5f + r.x, pos.y * Screen.height - scl.y * Screen.height * 0.5f + r.y,
				scl.x * Screen.width + r.width, scl.y * Screen.height + r.height);
		}
		public override bool HitTest(Vector3 p) { return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(p); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; } }
		// Nothing is drawn; scripts on the camera's object get OnPostRender, as after a real render.
		public void Render() { gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver); }

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		// Half extents of the view at distance z in front of the camera.
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half(l.z);
			return new Vector3(h.x == 0 ? 0.5f : (l.x / h.x + 1f) / 2f, h.y == 0 ? 0.5f : (l.y / h.y + 1f) / 2f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 origin = orthographic ? near : transform.position;
			return new Ray(origin, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
	}
}
