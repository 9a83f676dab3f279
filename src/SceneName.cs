/*
 * Names the three game scenes; BackyardBBQ is zero and so the enum's default.
 */
namespace lanvarex
{
	public enum SceneName
	{
		BackyardBBQ,
		TailGate,
		Beach
	}
}
