/*
 * Event data giving a push-notification event type and the opponent's PlayFab id.
 */
using System;
namespace lanvarex
{
	public class PushNotificationEventArgs : EventArgs
	{
		public PushNotificationEventArgs()
		{
			
		}

		public PushNotificationEvent EventType { get; set; }

		public string OpponentPlayFabId { get; set; }
	}
}
