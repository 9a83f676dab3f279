/*
 * Delegate type taking a sender object plus SocialEventArgs, in standard .NET event-handler form.
 */
using UnityEngine;

namespace lanvarex
{
public delegate void SocialEventHandler (object sender, SocialEventArgs e);

}
