// Stand-in helpers shared by the service stand-ins (Facebook, Prime31, Unity services): answers on a later frame, and plain JSON values as the plug-ins' MiniJSON readers give them.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ServiceStandIns
{
	// A hidden behaviour that runs queued answers on a frame after the one that asked, as the real plug-ins call back asynchronously.
	internal class LaterFrame : MonoBehaviour
	{
		const string RunnerName = "ServiceStandIns";
		static LaterFrame runner;
		readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

		public static void Run(Action answer)
		{
			// A new runner when the old one is gone (destroyed, or the engine's objects were reset).
			if (runner == null || GameObject.Find(RunnerName) != runner.gameObject)
			{
				var go = new GameObject(RunnerName);
				DontDestroyOnLoad(go);
				runner = go.AddComponent<LaterFrame>();
			}
			runner.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		void Update()
		{
			var due = queue.FindAll(q => q.Key < Time.frameCount);
			queue.RemoveAll(q => q.Key < Time.frameCount);
			foreach (var q in due)
			{
				try { q.Value(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
		}
	}

	// JSON text to Dictionary<string, object> / List<object> / string / long / double / bool / null, and back.
	internal static class PlainJson
	{
		public static object Decode(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
					return ToPlain(JToken.ReadFrom(reader));
			}
			catch (JsonException) { return null; }
		}

		public static string Encode(object value)
		{
			return JsonConvert.SerializeObject(value);
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in (JObject)token) dict[p.Key] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (var item in (JArray)token) list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer: return token.Value<long>();
				case JTokenType.Float: return token.Value<double>();
				case JTokenType.Boolean: return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return token.ToString();
			}
		}
	}
}
