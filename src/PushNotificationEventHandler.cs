/*
 * Delegate type taking a sender object plus PushNotificationEventArgs, in standard .NET
 * event-handler form.
 */
using UnityEngine;


namespace lanvarex
{
public delegate void PushNotificationEventHandler(object sender, PushNotificationEventArgs e);

}
