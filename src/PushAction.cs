namespace lanvarex
{
	/// <summary>
	/// Actions the PushNotificationManager performs.
	/// </summary>
	public enum PushAction
	{
		Init,
		Register,
		CheckToken,
		Message,
		QueueNotification,
		SendInvite,
		Accept,
		Stay
	}
}
