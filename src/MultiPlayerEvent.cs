namespace lanvarex
{
	/// <summary>
	/// Multiplayer events raised by the PhotonManager to MultiPlayerEventHandler subscribers.
	/// </summary>
	public enum MultiPlayerEvent
	{
		RemotePlayerTakeTurn,
		RemotePlayerTossedBag,
		RemoteBagStateChange,
		RemotePlayerEndTurn,
		EndOfInning,
		RemotePlayerRematch,
		CallEmote
	}
}
