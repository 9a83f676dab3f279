namespace lanvarex
{
	/// <summary>
	/// Colours RALRIROUtils.Log tags its messages with.
	/// </summary>
	public enum RALRIROColor
	{
		white,
		green,
		yellow,
		red,
		blue
	}
}
