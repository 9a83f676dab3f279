namespace lanvarex.ui
{
	/// <summary>
	/// Identifies each menu or panel: twenty values, with Main at zero and Ticker last.
	/// </summary>
	public enum MenuId {
		Main,
		SinglePlayer,
		MultiPlayer,
		Help,
		More,
		Game,
		OnlineGame,
		EndGame,
		FacebookPanel,
		Account,
		Customize,
		InputName,
		IOSPush,
		Pause,
		Alert,
		Settings,
		LoginPanel,
		LinkPanel,
		Dialogue,
		Ticker
	}
}
