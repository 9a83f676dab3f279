namespace lanvarex
{
	/// <summary>
	/// Actions the PhotonManager performs.
	/// </summary>
	public enum PhotonAction
	{
		Connect,
		Disconnect
	}
}
