namespace lanvarex
{
	/// <summary>
	/// The emotes a player can send; the emote number travels to the other player.
	/// </summary>
	public enum Emote
	{
		Default
	}
}
