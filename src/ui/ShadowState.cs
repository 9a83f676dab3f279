namespace lanvarex.ui
{
	/// <summary>
	/// Two-state shadow toggle; ON is zero, so an unset value reads ON.
	/// </summary>
	public enum ShadowState {
		ON,
		OFF
	}
}
