namespace lanvarex
{
	/// <summary>
	/// The store products the game sells. None is zero, so TickerPanel's NoAds field reads as not
	/// bought until SetPurchases sets it.
	/// </summary>
	public enum ProductID
	{
		None,
		NoAds
	}
}
