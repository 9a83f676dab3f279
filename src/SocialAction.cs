/*
 * Seven social actions, from login and friend listing to logout and picture, numbered from zero.
 */
namespace lanvarex
{
	public enum SocialAction
	{
		Login,
		ShowFriends,
		FaceBookInit,
		Logout,
		LoginSuccess,
		UpdateUI,
		FacebookPicture
	}
}
