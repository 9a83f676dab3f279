/*
 * Six difficulty names; None is zero, and Beginner through Pro take one to five.
 */
namespace lanvarex.ui
{
	public enum AIDifficultyName
	{
		None,
		Beginner,
		Easy,
		Intermediate,
		Hard,
		Pro
	}
}
