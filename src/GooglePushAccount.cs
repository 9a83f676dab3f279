/*
 * Registers the device for Google Cloud Messaging push through Prime31 and hands the resulting
 * token to PlayFab. Initialize runs only while no token is stored. It marks the shared status
 * Pending, subscribes handlers and registers with the sender ID, and registrationSucceededEvent
 * then stores the token. Register sends that token to PlayFab and sets the status to Success or
 * Failed. On failure it also passes the error text to the manager. Incoming notifications are
 * queued on the manager, Destroy removes both handlers, and resuming the app checks for pending
 * notifications.
 */
using System.Collections.Generic;
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;
using Prime31;

namespace lanvarex
{
	public class GooglePushAccount : PushAccountBase
	{
		private string SENDER_ID;

		public GooglePushAccount( string sender_id, PushNotificationManager pushmanager )
		{
			SENDER_ID = sender_id;
			pushManager = pushmanager;
		}

		public override void Initialize()
		{
			if( pushToken == string.Empty )
			{
				// The status is static on PushNotificationManager, so it is shared by every push
				// account.
				PushNotificationManager.Status = Status.Pending;

				GoogleCloudMessaging.setPushNotificationAlternateKey( "title", "default" );
				GoogleCloudMessaging.setPushNotificationAlternateKey( "subtitle", "default" );

				GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
				GoogleCloudMessaging.register( SENDER_ID );

				GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
			}
		}

		public override void Update()
		{
		}

		public override bool CheckToken()
		{
			if( pushToken == string.Empty )
				return false;
			
			return true;
		}

		public override void Register()
		{
			Debug.Log( "[ralriro] PushNotificationManager: Register | pushToken: " + pushToken );

			// Only a null token skips the request; any other value, including an empty one, is
			// sent to PlayFab.
			if( pushToken != null )
			{
				AndroidDevicePushNotificationRegistrationRequest request = new AndroidDevicePushNotificationRegistrationRequest();
				request.DeviceToken = pushToken;
				// This asks PlayFab not to send a confirmation push after registering.
				request.SendPushNotificationConfirmation = false;

				PlayFabClientAPI.AndroidDevicePushNotificationRegistration(
					request,
					( res ) => 
					{
						Debug.Log( "RESULT: " + res );
						PushNotificationManager.Status = Status.Success;
					},
					( pushError ) =>
					{
						Debug.Log( "[ralriro] Push Registration Error: " + pushError.ErrorMessage );
						pushManager.PerformAction( PushAction.Message, new PushParams { Message = pushError.ErrorMessage } );
						PushNotificationManager.Status = Status.Failed;
					},
					null,
					null
				);
			}
		}

		public override void Destroy()
		{
			GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
			GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		}

		public override void OnApplicationPause(bool pauseStatus)
		{
			// This runs only on resume (pauseStatus false), not when the app pauses.
			if( !pauseStatus )
			{
				Prime31.GoogleCloudMessaging.checkForNotifications();
			}
		}

		private void registrationSucceededEvent( string regId )
		{
			Debug.Log( "[ralriro] token received: " + regId );
			pushToken = regId;
		}

		private void notificationReceivedEvent( Dictionary<string,object> dict )
		{
			Debug.Log( "notificationReceivedEvent" );

			Utils.logObject(dict);

			// The payload must contain a "default" entry; without one, the dictionary indexer
			// throws KeyNotFoundException.
			var message = dict["default"].ToString();

			Debug.Log( "[ralriro] push message: " + message );

			pushManager.PerformAction( PushAction.QueueNotification, new PushParams { Message = message } );
		}
	}
}
