namespace lanvarex
{
	/// <summary>
	/// Actions the settings responder performs.
	/// </summary>
	public enum SettingsAction
	{
		ToggleSound,
		ToggleShadows,
		SetShadows,
		EmailUs
	}
}
