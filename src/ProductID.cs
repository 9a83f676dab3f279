namespace lanvarex
{
	/// <summary>
	/// The store products the game sells.
	/// </summary>
	public enum ProductID
	{
		NoAds
	}
}
