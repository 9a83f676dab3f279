namespace lanvarex
{
	/// <summary>
	/// Actions the MultiPlayerManager performs.
	/// </summary>
	public enum MultiPlayerAction
	{
		Cancel,
		Retry,
		Emote
	}
}
