namespace lanvarex
{
	/// <summary>
	/// Push notification outcomes carried by PushNotificationEventArgs.
	/// </summary>
	public enum PushNotificationEvent
	{
	}
}
