// Stand-in for Prime31's Google Cloud Messaging plug-in (GoogleCloudMessaging, GoogleCloudMessagingManager): a push token for this device and delivery of its notifications.
using System;
using System.Collections.Generic;
using ServiceStandIns;

namespace Prime31
{
	public static class GoogleCloudMessaging
	{
		// Host setting: the device id the push token is made from.
		public static string DeviceId = "device";

		static readonly Dictionary<string, string> alternateKeys = new Dictionary<string, string>();

		// Notifications use this key's value when they lack the given key (e.g. "title" from "default").
		public static void setPushNotificationAlternateKey(string originalKey, string alternateKey)
		{
			alternateKeys[originalKey] = alternateKey;
		}

		public static void register(string gcmSenderId)
		{
			string token = "push-" + gcmSenderId + "-" + DeviceId;
			LaterFrame.Run(() => GoogleCloudMessagingManager.RegistrationSucceeded(token));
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
}
