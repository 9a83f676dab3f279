// Stand-in for UnityEngine's Input, Screen, Application, SystemInfo, Resources and audio types (plain state, host-settable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

	public static class Input
	{
		static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		// Host hook: presses the key for the next frame (GetKeyDown/GetKey/GetKeyUp are true during that frame).
		public static void PressKey(KeyCode key) { queued.Add(key); }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => down.Contains(key);
		/// <summary>
		/// True during the same frame as GetKeyDown in this stub, unlike Unity, where GetKeyUp is
		/// true only in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => down.Contains(key);
		internal static void BeginFrame() { down.Clear(); down.UnionWith(queued); queued.Clear(); }
		internal static void ResetAll() { queued.Clear(); down.Clear(); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		// Host hooks: the simulated display (a portrait phone by default).
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout = -2;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		// Host hooks: what the player reports about itself.
		public static string version = "1.0";
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor = false;
		public static bool isMobilePlatform = true;
		public static string productName = "Game";
		public static string persistentDataPath = ".";
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isPlaying = true;
		// Host-readable record of what the game asked for (not performed).
		public static string LastOpenedUrl;
		public static bool QuitRequested;

		public static void OpenURL(string url) { LastOpenedUrl = url; Console.WriteLine("[engine] OpenURL " + url); }
		public static void Quit() { QuitRequested = true; Console.WriteLine("[engine] Quit"); }
	}

	public static class SystemInfo
	{
		// Host hooks: the simulated device.
		public static string deviceUniqueIdentifier = "0000000000000000";
		public static string deviceModel = "Phone";
		public static string deviceName = "Phone";
		public static string operatingSystem = "Android OS 9 / API-28";
		public static int systemMemorySize = 2048;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Host hook: makes the object an asset under the path. A GameObject tree leaves the scene and gets no lifecycle.
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject g) { g.tr.SetParent(null, false); Engine.MarkAsset(g); }
			assets[path] = asset;
		}

		public static Object Load(string path) => assets.TryGetValue(path, out Object o) && o ? o : null;
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		float playingUntil = -1f;
		// Host-readable: the clip last started through Play or PlayOneShot.
		public AudioClip lastPlayed;
		public bool isPlaying => playingUntil >= 0 && (loop || Time.time < playingUntil);
		public void Play() { if (clip == null) return; lastPlayed = clip; playingUntil = Time.time + clip.length; }
		public void Stop() { playingUntil = -1f; }
		public void Pause() { playingUntil = -1f; }
		public void PlayOneShot(AudioClip c) { if (c != null) lastPlayed = c; }
		/// <summary>
		/// The volume scale is ignored here, unlike Unity, which scales the sound by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
		/// <summary>
		/// Plays nothing in this stub, unlike Unity, which plays the clip through a temporary audio
		/// source at the point.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
