/*
 * Nine outcomes of social login, friend lookup, account linking and logout, numbered from zero in
 * declaration order.
 */
namespace lanvarex
{
	public enum SocialEvent
	{
		FacebookFriendError,
		FacebookFriendsNotFound,
		FacebookFriendSuccess,
		FacebookLoginFailed,
		FacebookLoginSuccess,
		FacebookLinkAccount,
		FacebookPFLogin,
		FacebookGotMe,
		FacebookLogout
	}
}
