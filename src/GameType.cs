namespace lanvarex
{
	/// <summary>
	/// Init is zero, so a GameTypeValue whose GameType was never set reads as Init (the tutorial).
	/// </summary>
	public enum GameType
	{
		Init,
		None,
		SinglePlayer,
		Tutorial,
		PassAndPlay,
		TimeAttack,
		Online,
		OnlineFacebook
	}
}
