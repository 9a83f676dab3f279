// Stand-in for UnityEngine.GameObject: components, tag, layer, active flags, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeFlag = true;
		internal bool isAsset;
		internal SceneManagement.Scene sceneRef;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			tr = new Transform { go = this };
			components.Add(tr);
			Engine.Register(this);
			if (types != null) foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public SceneManagement.Scene scene => tr.root.go.sceneRef;
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && !isAsset && activeFlag && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Engine.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		static bool Live(Component c) => !c.destroyed;
		public T GetComponent<T>() { foreach (Component c in components) if (c is T t && Live(c)) return t; return default; }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && Live(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && Live(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T t && Live(c)) l.Add(t); return l.ToArray(); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (Component c in components) if (type.IsInstanceOfType(c) && Live(c)) l.Add(c); return l.ToArray(); }

		void Collect<T>(bool includeInactive, List<T> result, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t && Live(c)) { result.Add(t); if (firstOnly) return; }
			foreach (Transform child in tr.children.ToArray())
			{
				child.go.Collect(includeInactive, result, firstOnly);
				if (firstOnly && result.Count > 0) return;
			}
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(includeInactive, l, true); return l.Count > 0 ? l[0] : default; }
		public Component GetComponentInChildren(Type t, bool includeInactive = false) { foreach (Component c in GetComponentsInChildren(t, includeInactive)) return c; return null; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(includeInactive, l, false); return l.ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); Collect(includeInactive, result, false); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => Array.FindAll(GetComponentsInChildren<Component>(includeInactive), c => t.IsInstanceOfType(c));
		public T GetComponentInParent<T>() { for (Transform p = tr; p != null; p = p.parentTr) if (p.go.activeInHierarchy) { T t = p.go.GetComponent<T>(); if (t != null) return t; } return default; }
		/// <summary>
		/// This stub walks every parent, inactive ones included, unlike Unity, whose
		/// GetComponentInParent(Type) skips inactive objects unless includeInactive is passed.
		/// </summary>
		public Component GetComponentInParent(Type type) { for (Transform p = tr; p != null; p = p.parentTr) { Component c = p.go.GetComponent(type); if (c != null) return c; } return null; }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			for (Transform p = tr; p != null; p = p.parentTr) if (includeInactive || p.go.activeInHierarchy) l.AddRange(p.go.GetComponents<T>());
			return l.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform p = tr; p != null; p = p.parentTr) any |= Engine.SendMessage(p.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = Broadcast(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object value)
		{
			bool any = Engine.SendMessage(this, methodName, value);
			foreach (Transform child in tr.children.ToArray()) any |= child.go.Broadcast(methodName, value);
			return any;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.LiveObjects())
			{
				if (!g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
				Transform t = g.tr; int i = path.Length - 2;
				for (; i >= 0; i--) { t = t.parentTr; if (t == null || t.name != path[i]) break; }
				if (i < 0 && (!name.StartsWith("/") || t.parentTr == null)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// A tag that was never defined gives null in this stub, with no check, unlike Unity, which
		/// throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects().FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
