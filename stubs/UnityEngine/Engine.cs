// Stand-in for the Unity engine: the player loop (life cycle, messages, coroutines, Invoke,
// Destroy) that Host.Frame drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;    // what the coroutine yielded last
		internal int waitFrame;     // frame in which it yielded
		internal float waitUntil;   // game time for WaitForSeconds
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal void Stop()
		{
			if (done) return;
			done = true;
			owner.routines.Remove(this);
			Engine.routines.Remove(this);
		}
	}

	enum Phase { Normal, EndOfFrame }

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

		// ---- reflection
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// argCount: 0 = parameterless method, 1 = one parameter, -1 = either (parameterless preferred).
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (methodCache.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
			MethodInfo best = null;
			for (Type t = type; t != null && best == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(All).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
				best = argCount != 1 ? ms.FirstOrDefault(m => m.GetParameters().Length == 0) : null;
				if (best == null && argCount != 0) best = ms.FirstOrDefault(m => m.GetParameters().Length == 1);
			}
			return methodCache[(type, name, argCount)] = best;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static void Message(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Call(mb, m);
			if (r is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
		}

		// ---- objects and life cycle
		internal static void Register(GameObject go)
		{
			objects.Add(go);
			foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
			foreach (Transform child in go.transform.children.ToArray()) Register(child.gameObject);
			if (go.transform.parentT == null) UpdateActivation(go);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			if (type == typeof(Transform)) return go.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(go);
			go.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				Refresh(mb);
			}
			return c;
		}

		internal static void UpdateActivation(GameObject go)
		{
			if (go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.activeNotified)
			{
				go.activeNotified = now;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (!now) foreach (var r in mb.routines.ToArray()) r.Stop();
					Refresh(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) UpdateActivation(child.gameObject);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.gameObject == null) return;
			bool goActive = mb.gameObject.activeNotified;
			if (goActive && !mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
				if (mb.destroyed) return;
				goActive = mb.gameObject.activeNotified;
			}
			bool live = goActive && mb.enabled;
			if (live == mb.live) return;
			mb.live = live;
			Message(mb, live ? "OnEnable" : "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float at)
		{
			if (!pendingDestroy.Any(p => ReferenceEquals(p.Key, obj))) pendingDestroy.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				DestroyTree(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			go.activeNotified = false;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				foreach (var r in mb.routines.ToArray()) r.Stop();
				if (mb.live) { mb.live = false; Message(mb, "OnDisable"); }
				if (mb.awoken) Message(mb, "OnDestroy");
				foreach (var r in mb.routines.ToArray()) r.Stop();
				invokes.RemoveAll(i => i.owner == mb);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- messages
		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool handled = false;
			foreach (GameObject go in targets.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					var m = value == null ? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
					if (m == null && value == null && FindMethod(mb.GetType(), name, 1) is MethodInfo one)
					{
						handled = true;
						Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires " + one.GetParameters().Length + ".");
						continue;
					}
					if (m == null) continue;
					handled = true;
					var ps = m.GetParameters();
					if (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(value))
					{
						Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with a parameter of type " + value.GetType().Name + " but the function expects " + ps[0].ParameterType.Name + ".");
						continue;
					}
					object r = Call(mb, m, value);
					if (r is IEnumerator e && !mb.destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
				}
			}
			if (!handled && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			mb.routines.Add(co);
			routines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until it yields something to wait for or ends.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				co.waitFor = y;
				co.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				if (y is Coroutine awaited) awaited.waiters.Add(co);
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.Stop();
			foreach (var w in co.waiters.ToArray())
				if (!w.done && w.waitFor == co) { w.waitFor = null; Step(w); }
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object y = co.waitFor;
			// WaitForFixedUpdate resumes in the end-of-frame phase here, unlike Unity, where it
			// resumes after the next FixedUpdate of the physics step.
			if (y is WaitForEndOfFrame || y is WaitForFixedUpdate) return phase == Phase.EndOfFrame;
			if (phase == Phase.EndOfFrame) return false;
			if (y is Coroutine) return false; // resumed when the awaited coroutine finishes
			if (co.waitFrame >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= co.waitUntil;
			if (y is WWW www) return www.isDone;
			return true;
		}

		static void RunRoutines(Phase phase)
		{
			foreach (var co in routines.ToArray())
				if (!co.done && Ready(co, phase)) Step(co);
		}

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new Invocation { owner = mb, method = method, due = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || Time.time < inv.due) continue;
				invokes.Remove(inv);
				if (inv.owner.destroyed) continue;
				var m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.owner, m);
			}
		}

		// ---- frame
		static IEnumerable<MonoBehaviour> Live() { return behaviours.ToArray().Where(b => b.live && !b.destroyed); }

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			for (bool again = true; again;)
			{
				again = false;
				foreach (var b in Live())
					if (!b.started && b.live) { b.started = true; again = true; Message(b, "Start"); }
			}
			// Unlike Unity's player loop, which calls FixedUpdate on a fixed time step before
			// Update, this frame never sends FixedUpdate.
			foreach (var b in Live()) if (b.started && b.live) Message(b, "Update");
			RunRoutines(Phase.Normal);
			RunInvokes();
			foreach (var b in Live()) if (b.started && b.live) Message(b, "LateUpdate");
			GUI.RunOnGUI(Live().Where(b => b.started && FindMethod(b.GetType(), "OnGUI", 0) != null).ToArray());
			RunRoutines(Phase.EndOfFrame);
			// Pending destroys run after the end-of-frame coroutines, so those coroutines still
			// see objects destroyed this frame. Unity's documentation places destruction after the
			// Update loop and before rendering, which is ahead of WaitForEndOfFrame.
			foreach (var p in pendingDestroy.ToArray())
			{
				if (p.Value > Time.time) continue;
				pendingDestroy.Remove(p);
				if (!p.Key.destroyed) DestroyNow(p.Key);
			}
		}

		internal static void Broadcast(string name, object arg)
		{
			foreach (var b in behaviours.ToArray())
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				var m = FindMethod(b.GetType(), name, arg == null ? 0 : 1);
				if (m != null) Call(b, m, arg);
			}
		}

		internal static void Reset()
		{
			foreach (var go in objects.ToArray()) if (go.transform.parentT == null && !go.destroyed) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
		}
	}
}
