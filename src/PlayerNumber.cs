namespace lanvarex
{
	/// <summary>
	/// The two players, used as the indexes 0 and 1; PlayerOne and PlayerTwo are the names
	/// BagManager uses for the same players.
	/// </summary>
	public enum PlayerNumber
	{
		One,
		Two,
		PlayerOne = One,
		PlayerTwo = Two
	}
}
