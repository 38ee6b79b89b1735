// Stand-in for the Unity engine: renderers, materials, cameras, GUITexture and TextMesh. Nothing
// is drawn; the state is kept and cameras do the projection arithmetic.
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		internal Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; renderQueue = source.renderQueue; name = source.name; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
		public void SetMatrix(string prop, Matrix4x4 m) { }
	}

	public class Renderer : Component
	{
		Material shared, own;
		public bool enabled { get; set; } = true;
		// Like the engine, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (own == null) { own = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" }; shared = own; }
				return own;
			}
		}
		internal override void ResetEngineState(GameObject owner) { base.ResetEngineState(owner); own = null; }
	}
	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		// The element sits at its viewport position, sized by its scale (fraction of the screen) plus pixelInset.
		public Rect GetScreenRect()
		{
			Vector3 pos = transform.position, scl = transform.localScale;
			Rect r = pixelInset;
			return new Rect(pos.x * Screen.width - scl.x * Screen.width * 0.5f + r.x, pos.y * Screen.height - scl.y * Screen.height * 0.5f + r.y,
				scl.x * Screen.width + r.width, scl.y * Screen.height + r.height);
		}
		public bool HitTest(Vector3 p) { return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(p); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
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

		// Half extents of the view at distance z in front of the camera.
		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 origin = orthographic ? near : transform.position;
			return new Ray(origin, orthographic ? transform.forward : near - transform.position);
		}
	}
}
