namespace lanvarex
{
	/// <summary>
	/// The game states and steps GameManager switches on; GamePrep is set once both online players are in the room.
	/// </summary>
	public enum GameState
	{
		GamePrep,
		SceneSelect,
		StartGame,
		StartOnlineGame,
		StartFacebookGame,
		SceneLoaded,
		BagThrown,
		AllBagsStopped,
		BagStateChange,
		NextBag,
		EndOfInning,
		Pause,
		Resume,
		Forfeit,
		Complete,
		Rematch,
		GameOver
	}
}
