/*
 * Holds the push manager for Apple devices, but every other override does nothing, so no token is
 * ever requested or registered.
 */
using UnityEngine;
using Prime31;

namespace lanvarex
{
	public class ApplePushAccount : PushAccountBase
	{
		public ApplePushAccount( PushNotificationManager pushmanager )
		{
			pushManager = pushmanager;
		}

		public override void Initialize()
		{
			if( pushToken == string.Empty )
			{
			}
		}

		/// <summary>
		/// Always reports that no token is held.
		/// </summary>
		public override bool CheckToken()
		{
			return false;
		}

		public override void Register()
		{
		}

		public override void Update()
		{
		}

		public override void Destroy()
		{
		}

		public override void OnApplicationPause( bool pauseStatus )
		{
		}
	}
}
