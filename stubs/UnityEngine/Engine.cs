// Stand-in for the Unity player loop: lifecycle messages, coroutines, invokes, cloning, destroy, simulated frames. Host hooks live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		// Host hook: simulated seconds per frame.
		public static float FrameStep = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string name, double time, float rate)> invokes = new List<(MonoBehaviour, string, double, float)>();
		static readonly List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static int suspend;
		internal static Scene buildingScene;

		// Host hook: runs one frame (scene loads due, Start, FixedUpdate + physics, Update, coroutines, LateUpdate, destroys).
		public static void Frame()
		{
			Time.Advance(FrameStep);
			Input.BeginFrame();
			SceneManager.ProcessPending();
			RunStarts();
			Time.fixedAccum += Time.deltaTime;
			// No cap applies to the number of fixed steps. If FrameStep is 1 and fixedDeltaTime is
			// 0.02, one frame runs 50 fixed steps, whereas Unity limits the time fed to fixed
			// steps in a frame by Time.maximumDeltaTime.
			while (Time.fixedAccum >= Time.fixedDeltaTime - 1e-6f)
			{
				Time.fixedAccum -= Time.fixedDeltaTime;
				Time.inFixed = true; Time.FixedAdvance();
				try { Broadcast("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); RunCoroutines(2); }
				finally { Time.inFixed = false; }
			}
			RunInvokes();
			Broadcast("Update");
			RunCoroutines(0);
			Broadcast("LateUpdate");
			RunCoroutines(1);
			ProcessDestroys();
		}

		// Host hook: runs frames for the given simulated seconds (at least one frame).
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < n; i++) Frame();
		}

		// Host hook: runs the builder with lifecycle held back (like a scene or prefab being loaded), then wakes what it made.
		public static void Build(Action builder)
		{
			suspend++;
			try { builder(); }
			finally
			{
				suspend--;
				if (suspend == 0) foreach (GameObject g in objects.ToArray()) if (g.tr.parentTr == null) RefreshActive(g);
			}
		}

		// Host hook: registers a scene builder; the registration order gives the build index.
		public static void RegisterScene(string name, Action builder) => SceneManager.builders.Add((name, builder));

		// Host hook: root objects of every loaded scene (DontDestroyOnLoad ones included), in creation order.
		public static List<GameObject> RootObjects() => objects.FindAll(g => g.tr.parentTr == null && !g.destroyed);

		// Host hooks: tell every active behaviour the app was paused/resumed or is quitting (OnApplicationPause / OnApplicationQuit).
		public static void ApplicationPause(bool paused) => Message("OnApplicationPause", paused);
		public static void ApplicationQuit() => Message("OnApplicationQuit", null);
		static void Message(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.go.activeInHierarchy) Call(mb, name, arg, arg != null);
		}

		// Host hook: forgets every object, scene, coroutine, resource and the clock (for tests).
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			suspend = 0; buildingScene = default;
			SceneManager.ResetAll(); Resources.assets.Clear(); Time.ResetAll(); Input.ResetAll(); Physics.ResetAll();
		}

		internal static List<GameObject> LiveObjects() => objects;

		internal static List<Object> FindAll(Type type)
		{
			var l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				else foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		internal static void Register(GameObject g)
		{
			g.sceneRef = buildingScene.IsValid() ? buildingScene : SceneManager.GetActiveScene();
			objects.Add(g);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.go.isAsset) return;
			behaviours.Add(mb);
			if (suspend == 0 && c.go.activeInHierarchy) Activate(mb);
		}

		internal static void MarkAsset(GameObject g)
		{
			foreach (GameObject x in Tree(g))
			{
				x.isAsset = true;
				objects.Remove(x);
				foreach (Component c in x.components) if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb, k => true); }
			}
		}

		internal static void ParentChanged(Transform t)
		{
			if (t.parentTr != null) foreach (GameObject x in Tree(t.go)) x.sceneRef = t.root.go.sceneRef;
			RefreshActive(t.go);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g == null) return;
			// The whole tree under the object's root is kept, even when a child or a child's
			// component is passed. Unity keeps only root objects (or components on them) and warns
			// for a child.
			foreach (GameObject x in Tree(g.tr.root.go)) x.sceneRef = SceneManager.ddol;
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			var l = new List<GameObject> { root };
			for (int i = 0; i < l.Count; i++) foreach (Transform c in l[i].tr.children) l.Add(c.go);
			return l;
		}

		// ---- lifecycle ----
		internal static void RefreshActive(GameObject g)
		{
			if (suspend > 0 || g.destroyed || g.isAsset) return;
			bool act = g.activeInHierarchy;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) { if (act) Activate(mb); else Deactivate(mb); }
			foreach (Transform ch in g.tr.children.ToArray()) RefreshActive(ch.go);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.isEnabled && !mb.enabledLive && !mb.destroyed && mb.go.activeInHierarchy) { mb.enabledLive = true; Call(mb, "OnEnable", null); }
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.enabledLive) { mb.enabledLive = false; Call(mb, "OnDisable", null); }
			StopCoroutines(mb, k => true);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || suspend > 0 || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (mb.isEnabled && !mb.enabledLive) { mb.enabledLive = true; Call(mb, "OnEnable", null); }
			else if (!mb.isEnabled && mb.enabledLive) { mb.enabledLive = false; Call(mb, "OnDisable", null); }
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.enabledLive && !mb.destroyed) { mb.started = true; again = true; Call(mb, "Start", null); }
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enabledLive && !mb.destroyed && FindMethod(mb.GetType(), message, false) != null) Call(mb, message, null);
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, bool withArg = false)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m; else if (n == 1 && one == null) one = m;
				}
				found = withArg ? one ?? zero : zero;
			}
			methods[(type, name, withArg)] = found;
			return found;
		}

		// Calls a message on a behaviour if it has one; exceptions are logged. Returns whether a receiver was found.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg = false)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, withArg);
			if (m == null) return false;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				if (arg != null && !pt.IsInstanceOfType(arg)) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong argument type " + arg.GetType().Name); return true; }
				args = new[] { arg };
			}
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e) StartCoroutine(mb, e, name);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
			return true;
		}

		internal static bool SendMessage(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, name, value, true);
			return any;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex, c.owner); Finish(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				if (y is Coroutine sub) { if (sub.done) continue; c.waitFor = sub; return; }
				if (y is WaitForSeconds w) c.resumeTime = Time.timeD + w.seconds;
				else if (y is WaitForEndOfFrame) c.endOfFrame = true;
				else if (y is WaitForFixedUpdate) c.fixedStep = true;
				else if (y is AsyncOperation op && !op.isDone) c.waitOp = op;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine p in coroutines.ToArray())
				if (p.waitFor == c && !p.done) { p.waitFor = null; Step(p); }
		}

		// phase 0: after Update, 1: end of frame, 2: after a fixed step
		static void RunCoroutines(int phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (phase == 1) { if (!c.endOfFrame) continue; c.endOfFrame = false; }
				else if (phase == 2) { if (!c.fixedStep) continue; c.fixedStep = false; }
				else
				{
					if (c.endOfFrame || c.fixedStep || c.lastFrame == Time.frameCount) continue;
					if (c.waitFor != null && !c.waitFor.done) continue;
					if (c.waitOp != null && !c.waitOp.isDone) continue;
					if (Time.timeD + 1e-5 < c.resumeTime) continue;
					c.waitFor = null; c.waitOp = null;
				}
				Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) => invokes.Add((mb, name, Time.timeD + time, rate));
		internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
		internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Exists(i => i.mb == (object)mb && (name == null || i.name == name));

		static void RunInvokes()
		{
			invokes.RemoveAll(i => i.mb.destroyed);
			foreach (var inv in invokes.ToArray())
			{
				if (inv.time > Time.timeD + 1e-5 || !inv.mb.go.activeInHierarchy) continue;
				int idx = invokes.IndexOf(inv);
				if (idx < 0) continue;
				if (inv.rate > 0) invokes[idx] = (inv.mb, inv.name, inv.time + inv.rate, inv.rate); else invokes.RemoveAt(idx);
				if (!Call(inv.mb, inv.name, null)) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			pendingDestroy.Add((obj, Time.timeD + t));
		}

		static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = pendingDestroy.FindAll(p => p.time <= Time.timeD + 1e-5);
				if (due.Count == 0) return;
				pendingDestroy.RemoveAll(p => p.time <= Time.timeD + 1e-5);
				foreach (var p in due) DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				List<GameObject> tree = Tree(g);
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.enabledLive) { mb.enabledLive = false; Call(mb, "OnDisable", null); }
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null);
				foreach (GameObject x in tree)
				{
					foreach (Component c in x.components) Forget(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				g.tr.parentTr?.children.Remove(g.tr);
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.enabledLive) { mb.enabledLive = false; Call(mb, "OnDisable", null); }
					if (mb.awoken) Call(mb, "OnDestroy", null);
				}
				Forget(c);
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb, k => true); CancelInvoke(mb, null); }
			Physics.Forget(c);
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null) return original.CloneLoose();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			suspend++;
			try
			{
				clone = CloneTree(src, map);
				clone.name = src.name + "(Clone)";
				foreach (var pair in map)
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				if (parent != null) clone.tr.SetParent(parent, worldSpace);
				if (position.HasValue) { clone.tr.position = position.Value; clone.tr.rotation = rotation.Value; }
			}
			finally { suspend--; }
			RefreshActive(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag, hideFlags = src.hideFlags };
			map[src] = g; map[src.tr] = g.tr;
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (n is Behaviour b) b.isEnabled = ((Behaviour)c).isEnabled;
				g.components.Add(n);
				map[c] = n;
				ComponentAdded(n);
			}
			foreach (Transform child in src.tr.children)
			{
				GameObject cc = CloneTree(child.go, map);
				cc.tr.parentTr = g.tr;
				g.tr.children.Add(cc.tr);
			}
			return g;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			// Every instance field not marked [NonSerialized] and not a delegate is copied,
			// private and readonly ones included. Unity's Instantiate copies only public fields
			// and those marked [SerializeField], so private state set at run time carries into
			// clones here but not in Unity.
			for (Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			return fieldCache[type] = list;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type || depth > 7) return v;
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
				return nl;
			}
			string ns = t.Namespace ?? "";
			// Other System collections such as Dictionary or HashSet are rebuilt through their
			// one-argument copy constructor, which shares the elements themselves. Unity does not
			// serialize these types, so a Unity clone keeps the field's initial value instead.
			if (ns.StartsWith("System"))
			{
				if (!(v is IEnumerable)) return v;
				foreach (ConstructorInfo ci in t.GetConstructors())
				{
					ParameterInfo[] ps = ci.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType != typeof(string) && ps[0].ParameterType.IsAssignableFrom(t)) return ci.Invoke(new[] { v });
				}
				return v;
			}
			// An instance of a class without [Serializable] is shared by reference between the
			// original and the clone. Unity does not serialize such fields, so its clone gets the
			// field's initial value instead.
			if (!t.IsSerializable) return v;
			object copy = memberwiseClone.Invoke(v, null);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
