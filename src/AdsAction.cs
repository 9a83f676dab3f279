namespace lanvarex
{
	/// <summary>
	/// Actions the AdsManager performs.
	/// </summary>
	public enum AdsAction
	{
		Toggle,
		AdsOn,
		AdsOff,
		BannerAdOn,
		BannerAdOff,
		ShowFullscreen
	}
}
