/*
 * Arguments for PlayFabManager actions: a user name and an inventory callback.
 */
using System;

namespace lanvarex
{
	public class PlayFabParams : ActionParamsBase
	{
		public PlayFabParams()
		{
			
		}
		
		public string UserName { get; set; }
		
		public Action Action { get; set; }
	}
}
