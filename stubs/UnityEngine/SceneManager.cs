// Stand-in for UnityEngine.SceneManagement: scenes built by host-registered builders, loaded on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Tracks loaded scenes as integer ids mapped to a name, build index and loaded flag, with
	/// build indexes taken from the builders list the host registers. Load calls only queue a
	/// request. ProcessPending later unloads all loaded scenes in Single mode, creates the new
	/// scene, runs its builder while Engine.buildingScene is set, then raises sceneLoaded. A
	/// DontDestroyOnLoad scene exists but is kept out of the loaded list.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int id;
		internal Scene(int id) { this.id = id; }
		SceneManager.Info I => SceneManager.info.TryGetValue(id, out var i) ? i : null;
		public int handle => id;
		public string name => I?.name;
		/// <summary>
		/// Gives the scene name, while Unity gives the scene's asset path.
		/// </summary>
		public string path => I?.name;
		public int buildIndex => I?.buildIndex ?? -1;
		public bool isLoaded => I?.loaded ?? false;
		public bool IsValid() => I != null;
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects() { int h = id; return Engine.objects.FindAll(g => g.tr.parentTr == null && g.sceneRef.id == h).ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a.id == b.id;
		public static bool operator !=(Scene a, Scene b) => a.id != b.id;
		public override bool Equals(object o) => o is Scene s && s.id == id;
		public override int GetHashCode() => id;
	}

	public static class SceneManager
	{
		internal class Info { public string name; public int buildIndex; public bool loaded; }
		internal static readonly Dictionary<int, Info> info = new Dictionary<int, Info>();
		internal static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
		static readonly List<Scene> loaded = new List<Scene>();
		internal static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
		static Scene active;
		static int nextId;
		internal static Scene ddol;
		internal static double loadTime;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		static SceneManager() { ResetAll(); }

		internal static void ResetAll()
		{
			info.Clear(); loaded.Clear(); pending.Clear();
			ddol = NewScene("DontDestroyOnLoad", -1); loaded.Clear();
			active = NewScene("Untitled", -1);
		}

		static Scene NewScene(string name, int index)
		{
			var s = new Scene(++nextId);
			info[s.id] = new Info { name = name, buildIndex = index, loaded = true };
			loaded.Add(s);
			return s;
		}

		public static int sceneCount => loaded.Count;
		public static int sceneCountInBuildSettings => builders.Count;
		public static Scene GetActiveScene() => active;
		public static Scene GetSceneAt(int index) => loaded[index];
		public static Scene GetSceneByName(string name) => loaded.Find(s => s.name == name);
		public static Scene GetSceneByBuildIndex(int index) => loaded.Find(s => s.buildIndex == index);
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || scene == ddol) return false;
			Scene old = active;
			active = scene;
			if (old != scene) Raise(() => activeSceneChanged?.Invoke(old, scene));
			return true;
		}

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(IndexOf(sceneName), sceneName, mode);
		public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, "#" + sceneBuildIndex, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), sceneName, mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneBuildIndex, "#" + sceneBuildIndex, mode);

		static int IndexOf(string name) => builders.FindIndex(b => b.name == name || b.name.EndsWith("/" + name));
		static AsyncOperation Queue(int index, string what, LoadSceneMode mode)
		{
			if (index < 0 || index >= builders.Count)
			{
				Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			pending.Add((index, mode, op));
			return op;
		}

		public static bool UnloadScene(Scene scene) { bool ok = Unload(scene); return ok; }
		public static bool UnloadScene(string sceneName) => Unload(GetSceneByName(sceneName));
		public static bool UnloadScene(int sceneBuildIndex) => Unload(GetSceneByBuildIndex(sceneBuildIndex));
		public static AsyncOperation UnloadSceneAsync(Scene scene) { var op = new AsyncOperation(); op.isDone = Unload(scene); return op; }
		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

		static bool Unload(Scene scene)
		{
			if (!scene.isLoaded || scene == ddol || (loaded.Count <= 1)) { Debug.LogWarning("Unloading the scene is not possible: " + scene.name); return false; }
			foreach (GameObject g in scene.GetRootGameObjects()) Engine.DestroyNow(g);
			info[scene.id].loaded = false;
			loaded.Remove(scene);
			if (active == scene) active = loaded[0];
			Raise(() => sceneUnloaded?.Invoke(scene));
			return true;
		}

		internal static void ProcessPending()
		{
			var due = pending.ToArray();
			pending.Clear();
			foreach (var p in due)
			{
				if (p.mode == LoadSceneMode.Single)
					foreach (Scene s in loaded.ToArray())
					{
						foreach (GameObject g in s.GetRootGameObjects()) Engine.DestroyNow(g);
						info[s.id].loaded = false;
						loaded.Remove(s);
						Scene gone = s;
						Raise(() => sceneUnloaded?.Invoke(gone));
					}
				var (name, build) = builders[p.index];
				Scene scene = NewScene(name, p.index);
				if (p.mode == LoadSceneMode.Single) { active = scene; loadTime = Time.timeD; }
				Engine.buildingScene = scene;
				try { Engine.Build(build); }
				catch (Exception ex) { Debug.LogException(ex); }
				finally { Engine.buildingScene = default; }
				p.op.isDone = true;
				Raise(() => sceneLoaded?.Invoke(scene, p.mode));
			}
		}

		static void Raise(Action a)
		{
			try { a(); } catch (Exception ex) { Debug.LogException(ex); }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1f : 0f;
		/// <summary>
		/// Ignored in this stub, so a queued load still runs; in Unity, false holds the load at
		/// progress 0.9.
		/// </summary>
		public bool allowSceneActivation = true;
	}
}
