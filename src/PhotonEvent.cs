namespace lanvarex
{
	/// <summary>
	/// Photon outcomes raised to PhotonManager's event handling.
	/// </summary>
	public enum PhotonEvent
	{
		Connecting,
		ConnectError,
		ConnectSuccessful,
		ConnectedToMaster,
		JoiningRoom,
		CreatingRoom,
		RandomJoinFailed,
		JoinedRoomWithPlayer,
		JoinedRoomWithoutPlayer,
		RemotePlayerJoinedRoom,
		RemotePlayerLeftRoom,
		FailedToJoinInvitationRoom
	}
}
