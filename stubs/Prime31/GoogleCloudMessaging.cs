// Stand-in for Prime31's Google Cloud Messaging plug-in (GoogleCloudMessaging, GoogleCloudMessagingManager): a push token for this device and delivery of its notifications, which the Backend keeps for the token.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PlayFab;
using ServiceStandIns;
using UnityEngine;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		// Host setting: the device id the push token is made from.
		public static string DeviceId = "device";

		static readonly Dictionary<string, string> alternateKeys = new Dictionary<string, string>();
		static PushChannel channel;

		// Notifications use this key's value when they lack the given key (e.g. "title" from "default").
		public static void setPushNotificationAlternateKey(string originalKey, string alternateKey)
		{
			alternateKeys[originalKey] = alternateKey;
		}

		public static void register(string gcmSenderId)
		{
			string token = "push-" + gcmSenderId + "-" + DeviceId;
			LaterFrame.Run(() => GoogleCloudMessagingManager.RegistrationSucceeded(token));
			if (channel == null)
			{
				var go = new GameObject("PushChannel");
				UnityEngine.Object.DontDestroyOnLoad(go);
				channel = go.AddComponent<PushChannel>();
			}
			channel.Token = token;
		}

		public static void checkForNotifications()
		{
		}

		// Host hook: a push message for this device arrives (raised on a later frame).
		public static void Deliver(Dictionary<string, object> data)
		{
			foreach (var k in alternateKeys)
				if (!data.ContainsKey(k.Key) && data.ContainsKey(k.Value)) data[k.Key] = data[k.Value];
			LaterFrame.Run(() => GoogleCloudMessagingManager.NotificationReceived(data));
		}
	}

	public static class GoogleCloudMessagingManager
	{
		public static event Action<string> registrationSucceededEvent;
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;

		internal static void RegistrationSucceeded(string token) { registrationSucceededEvent?.Invoke(token); }
		internal static void NotificationReceived(Dictionary<string, object> data) { notificationReceivedEvent?.Invoke(data); }
	}

	// The device's end of the push service: about once a second it asks the Backend for the notes waiting for its token, and delivers each.
	internal class PushChannel : MonoBehaviour
	{
		static readonly HttpClient client = new HttpClient();
		internal string Token;
		Task<string> poll;
		float next;

		void Update()
		{
			if (poll != null && poll.IsCompleted)
			{
				if (poll.Status == TaskStatus.RanToCompletion)
					foreach (JObject note in JObject.Parse(poll.Result)["data"]["Notes"])
						GoogleCloudMessaging.Deliver(note.ToObject<Dictionary<string, object>>());
				poll = null;
			}
			if (poll == null && Time.realtimeSinceStartup >= next)
			{
				next = Time.realtimeSinceStartup + 1f;
				poll = Fetch(PlayFabSettings.BackendUrl.TrimEnd('/') + "/Push/Notes", new JObject { ["DeviceToken"] = Token }.ToString());
			}
		}

		static async Task<string> Fetch(string url, string body)
		{
			using (var answer = (await client.PostAsync(url, new StringContent(body))).EnsureSuccessStatusCode())
				return await answer.Content.ReadAsStringAsync();
		}
	}
}
