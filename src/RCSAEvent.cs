/*
 * Enumerates nine game and service event kinds, numbered from zero in declaration order.
 */
namespace lanvarex
{
	public enum RCSAEvent
	{
		GameOver,
		PlayFabError,
		FaceBookFriends,
		UserNameDialogue,
		PhotonError,
		FailedInviteJoin,
		Rematch,
		RematchRequested,
		StartGame
	}
}
