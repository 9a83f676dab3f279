namespace lanvarex
{
	/// <summary>
	/// Actions the IAPManager performs.
	/// </summary>
	public enum IAPAction
	{
		Purchase,
		Restore
	}
}
