// Stand-in for the Unity engine: UnityEngine.Object (null-equality of destroyed objects,
// Instantiate with reference remapping, Destroy, Find*OfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine.Object: a destroyed object compares equal to null and converts to
	/// false, Instantiate clones a GameObject's whole tree and points references within that tree
	/// at the clones, and the Find methods walk only the engine's registered, active GameObjects
	/// and their components.
	/// </summary>
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal Object ShallowCopy()
		{
			var c = (Object)MemberwiseClone();
			c.instanceId = ++nextId;
			return c;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, Time.time + t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	// Instantiate: clones a hierarchy, copies component fields and points references into the
	// original hierarchy at their clones.
	static class Cloner
	{
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
			Transform t = root.transform;
			t.localPosition = position ?? srcGo.transform.position;
			t.localRotation = rotation ?? srcGo.transform.rotation;
			t.localScale = srcGo.transform.localScale;
			Engine.Register(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.activeSelf = src.activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				// Every field is copied, serialized or not, whereas Unity copies only serialized
				// fields and leaves the others at their defaults.
				var copy = (Component)c.ShallowCopy();
				copy.ResetEngineState(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
			return go;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Object references into the original hierarchy point at the clones; arrays, lists and
		// [Serializable] classes are copied as the engine's serializer would, other values are shared.
		static void Remap(object target, Dictionary<Object, Object> map, int depth = 0)
		{
			Type stop = target is Component ? typeof(Component) : typeof(object);
			for (Type type = target.GetType(); type != null && type != stop && (type.Assembly != typeof(Object).Assembly || !(target is Object)); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string))
					{
						object v = f.GetValue(target), n = Copy(v, map, depth);
						if (!ReferenceEquals(v, n)) f.SetValue(target, n);
					}
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : v;
			Type t = v.GetType();
			if (v is Array arr && arr.Rank == 1)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) copy.Add(Copy(e, map, depth + 1));
				return copy;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.Assembly != typeof(object).Assembly)
			{
				object copy = memberwiseClone.Invoke(v, null);
				Remap(copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
