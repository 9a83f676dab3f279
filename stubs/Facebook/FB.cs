// Stand-in for the Facebook SDK for Unity (Facebook.Unity): answers from the player's profile settings file instead of Facebook.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServiceStandIns;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public static class FB
	{
		// Host setting: path of the profile's Facebook settings file, JSON {"me": {"id", "name"}, "friends": [{"id", "name"}]} (friends who have the app). No file: login is cancelled.
		public static string SettingsFile;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return IsInitialized && AccessToken.CurrentAccessToken != null; }
		}

		// The session survives restarts, as the SDK's cached token does, in a file beside the settings file.
		static string SessionFile
		{
			get { return string.IsNullOrEmpty(SettingsFile) ? null : SettingsFile + ".session"; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			LaterFrame.Run(() =>
			{
				IsInitialized = true;
				JObject me = Me();
				string session = SessionFile;
				if (me != null && session != null && File.Exists(session))
				{
					string[] saved = File.ReadAllLines(session);
					if (saved.Length >= 2 && saved[0] == (string)me["id"])
						AccessToken.CurrentAccessToken = new AccessToken(saved[1], saved[0], Permissions(saved.Skip(2)));
				}
				if (onInitComplete != null) onInitComplete();
			});
		}

		// Records the app launch with Facebook; the stand-in has nobody to tell.
		public static void ActivateApp()
		{
			CheckInit();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			CheckInit();
			List<string> perms = Permissions(permissions);
			LaterFrame.Run(() =>
			{
				JObject me = Me();
				var result = new FacebookResult();
				if (me == null)
				{
					result.Cancelled = true;
					result.Set(new JObject { ["cancelled"] = true });
				}
				else
				{
					string userId = (string)me["id"];
					// The token names its user after its last ':', as the Backend reads it.
					var token = new AccessToken("EAA" + Guid.NewGuid().ToString("N") + ":" + userId, userId, perms);
					AccessToken.CurrentAccessToken = token;
					File.WriteAllLines(SessionFile, new[] { userId, token.TokenString }.Concat(perms));
					result.AccessToken = token;
					result.Set(new JObject
					{
						["access_token"] = token.TokenString,
						["user_id"] = userId,
						["granted_permissions"] = string.Join(",", perms)
					});
				}
				if (callback != null) callback(result);
			});
		}

		public static void LogOut()
		{
			CheckInit();
			AccessToken.CurrentAccessToken = null;
			string session = SessionFile;
			if (session != null && File.Exists(session)) File.Delete(session);
		}

		// Graph queries the game makes: "me?fields=...", "me/friends", "{id}/picture?type=...".
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			CheckInit();
			LaterFrame.Run(() =>
			{
				var result = Graph(query, method);
				if (callback != null) callback(result);
			});
		}

		static FacebookResult Graph(string query, HttpMethod method)
		{
			var result = new FacebookResult();
			string path = query.Split('?')[0].Trim('/');
			var args = new Dictionary<string, string>();
			if (query.Contains("?"))
				foreach (string pair in query.Substring(query.IndexOf('?') + 1).Split('&'))
				{
					string[] kv = pair.Split(new[] { '=' }, 2);
					args[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
				}
			string[] parts = path.Split('/');
			JObject me = IsLoggedIn ? Me() : null;
			if (method != HttpMethod.GET)
				return result.Fail("Unsupported request method", 100);
			if (parts[0] == "me" && me == null)
				return result.Fail("An active access token must be used to query information about the current user.", 2500);

			string id = parts[0] == "me" ? (string)me["id"] : parts[0];
			string fields = args.ContainsKey("fields") ? args["fields"] : "id,name";
			if (parts.Length == 1)
			{
				JObject user = id == (string)me?["id"] ? me : Friends().FirstOrDefault(f => (string)f["id"] == id);
				if (user == null) return result.Fail("Unsupported get request. Object with ID '" + id + "' does not exist.", 100);
				return result.Set(Fields(user, fields));
			}
			if (parts.Length == 2 && parts[1] == "friends" && parts[0] == "me")
			{
				var data = new JArray(Friends().Select(f => Fields(f, fields)));
				return result.Set(new JObject { ["data"] = data, ["summary"] = new JObject { ["total_count"] = data.Count } });
			}
			if (parts.Length == 2 && parts[1] == "picture")
			{
				result.Texture = new Texture2D(200, 200) { name = id + "/picture" };
				return result.Set(new JObject { ["data"] = new JObject { ["id"] = id, ["is_silhouette"] = true, ["height"] = 200, ["width"] = 200 } });
			}
			return result.Fail("Unknown path components: /" + path, 2500);
		}

		// The requested fields of a user; first and last name come from the full name unless the file gives them.
		static JObject Fields(JObject user, string fields)
		{
			string name = (string)user["name"] ?? "";
			int space = name.IndexOf(' ');
			var o = new JObject();
			foreach (string field in fields.Split(','))
			{
				string f = field.Trim();
				JToken value = user[f];
				if (value == null && f == "first_name") value = space < 0 ? name : name.Substring(0, space);
				if (value == null && f == "last_name") value = space < 0 ? "" : name.Substring(space + 1);
				if (value != null) o[f] = value;
			}
			return o;
		}

		static JObject Settings()
		{
			if (string.IsNullOrEmpty(SettingsFile) || !File.Exists(SettingsFile)) return null;
			return JObject.Parse(File.ReadAllText(SettingsFile));
		}

		static JObject Me()
		{
			JObject settings = Settings();
			var me = settings?["me"] as JObject;
			return me != null && me["id"] != null ? me : null;
		}

		static IEnumerable<JObject> Friends()
		{
			var friends = Settings()?["friends"] as JArray;
			return friends == null ? Enumerable.Empty<JObject>() : friends.OfType<JObject>();
		}

		static List<string> Permissions(IEnumerable<string> requested)
		{
			var perms = new List<string> { "public_profile" };
			if (requested != null) perms.AddRange(requested.Where(p => !perms.Contains(p)));
			return perms;
		}

		static void CheckInit()
		{
			if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			Permissions = permissions.ToList();
			ExpirationTime = DateTime.UtcNow.AddDays(60);
			LastRefresh = DateTime.UtcNow;
		}

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public DateTime? LastRefresh { get; private set; }
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	class FacebookResult : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public IList<object> ResultList { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }

		public FacebookResult Set(JObject body)
		{
			RawResult = body.ToString(Newtonsoft.Json.Formatting.None);
			ResultDictionary = PlainJson.Decode(RawResult) as Dictionary<string, object>;
			ResultList = ResultDictionary != null && ResultDictionary.ContainsKey("data") ? ResultDictionary["data"] as IList<object> : null;
			return this;
		}

		public FacebookResult Fail(string message, int code)
		{
			Error = message;
			return Set(new JObject { ["error"] = new JObject { ["message"] = message, ["type"] = "OAuthException", ["code"] = code } });
		}
	}
}
