// Stand-in for the Unity engine: GameObject (components, active flags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool activeNotified; // activeInHierarchy as last announced to the behaviours
		Transform t;

		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type c in components) AddComponent(c);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			t = new Transform();
			t.Attach(this);
			components.Add(t);
			if (register) Engine.Register(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted here, unlike Unity, which only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfFlag; } internal set { activeSelfFlag = value; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform x = t; x != null; x = x.parentT) if (!x.gameObject.activeSelfFlag) return false;
				return !destroyed;
			}
		}
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || destroyed) return;
			activeSelfFlag = value;
			Engine.UpdateActivation(this);
		}

		// Components
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return InChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return InChildren(type, includeInactive).ToArray(); }

		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in GetComponents(type)) yield return c;
			foreach (Transform child in t.children.ToArray())
				if (includeInactive || child.gameObject.activeSelfFlag)
					foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
		}

		// Old-style shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			var targets = new List<GameObject>();
			void Walk(GameObject go) { targets.Add(go); foreach (Transform c in go.t.children) Walk(c.gameObject); }
			Walk(this);
			Engine.Send(targets, methodName, parameter, options);
		}

		// Finding
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Trim('/').Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform x = go.t;
				int i = parts.Length - 1;
				while (i > 0 && x.parentT != null && x.parentT.name == parts[i - 1]) { x = x.parentT; i--; }
				if (i == 0 && (!rooted || x.parentT == null)) return go;
			}
			return null;
		}
	}
}
