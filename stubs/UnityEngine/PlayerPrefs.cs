// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in a JSON file whose path the host sets.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps int, float and string values in a dictionary, loaded lazily from the JSON file at
	/// FilePath and reloaded whenever FilePath changes; each set or delete rewrites the whole file.
	/// </summary>
	public class PlayerPrefsException : System.Exception { public PlayerPrefsException(string error) : base(error) { } }

	public static class PlayerPrefs
	{
		// Host hook: the file holding the values (null keeps them in memory only). Every change is written through.
		public static string FilePath = "playerprefs.json";
		static Dictionary<string, object> values;
		static string loadedFrom;
		static readonly object gate = new object();

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (FilePath != null && File.Exists(FilePath))
					foreach (var p in JObject.Parse(File.ReadAllText(FilePath)))
						values[p.Key] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? p.Value.Value<float>() : (object)p.Value.Value<string>();
				return values;
			}
		}

		static void Set(string key, object v) { lock (gate) { Values[key] = v; Save(); } }
		static T Get<T>(string key, T defaultValue) { lock (gate) return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) { Values.Remove(key); Save(); } }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

		public static void Save()
		{
			lock (gate)
			{
				if (FilePath == null || values == null) return;
				string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				Directory.CreateDirectory(dir);
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
			}
		}
	}
}
