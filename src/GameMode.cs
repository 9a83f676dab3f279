namespace lanvarex
{
	/// <summary>
	/// Standard is zero, so a game that never sets a mode (time attack) still has rules RuleFactory knows.
	/// </summary>
	public enum GameMode
	{
		Standard,
		QuickMatch
	}
}
