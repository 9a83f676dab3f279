namespace lanvarex
{
	/// <summary>
	/// Actions the PlayFabManager performs.
	/// </summary>
	public enum PlayFabAction
	{
		Login,
		GuestLogin,
		GetTitleData,
		UserInventory,
		UserName,
		LinkFaceBook,
		FacebookPFLogin,
		FacebookAck,
		FacebookLogout,
		GetFriendsList
	}
}
