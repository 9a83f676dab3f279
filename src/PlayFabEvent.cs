namespace lanvarex
{
	/// <summary>
	/// PlayFab outcomes raised to PlayFabEventHandler subscribers.
	/// </summary>
	public enum PlayFabEvent
	{
		LoginSuccessful,
		LoginError,
		ValidateLogin,
		FacebookLoginSuccessful,
		FacebookLoginError,
		FacebookLogout,
		FacebookFriendsListSuccessful,
		FacebookFriendsListError,
		DisplayNameSet,
		NameTaken,
		ProfaneName,
		MergeReady,
		MergeComplete,
		UserInventoryError,
		PushInvite
	}
}
