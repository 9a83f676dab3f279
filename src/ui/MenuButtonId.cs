/*
 * Identifies each menu button, grouped by a menu prefix, and is the value IMenu.OnButtonClick
 * receives with the clicked object.
 */
namespace lanvarex.ui
{   
	public enum MenuButtonId {
        /// <summary>
        /// Back is zero, so an unassigned MenuButtonId reads Back.
        /// </summary>
        Back,
		MainMenu_SinglePlayer,
		MainMenu_MultiPlayer,
		MainMenu_Customize,
        MainMenu_Help,
        MainMenu_More,
		MainMenu_RemoveAds,

		MultiPlayer_PlayOnline,
		MultiPlayer_PassAndPlay,

		SinglePlayer_SinglePlayer,
		SinglePlayer_TimeAttack,

		More_MoreApps,
		More_RALRIROWebsite,	
		/// <summary>
		/// Settings_RestorePurchases sits among the More_ members, so a prefix does not mark a
		/// contiguous value range.
		/// </summary>
		Settings_RestorePurchases,
		More_EmailUs,
		
		InGame_ExitGame,
		InGame_InputSubmit,
		InGame_Resume,
		InGame_ToggleSound,
		InGame_ToggleShadows,

		OnlineGame_Random,
		OnlineGame_Facebook,

		EndGame_Resume,
		EndGame_Forfeit,
		EndGame_RemoveAds,
		EndGame_Quit,
		EndGame_Rematch,

		FacebookPanel_Back,
		FacebookPanel_Friend,

		Account_Back,
		Account_Leaderboards,
		Account_SignOut,

		Account_Achievements,

		Customize_Back,

		Push_Accept,
		Push_Stay,

		/// <summary>
		/// Later members append after earlier groups, so FacebookPanel_Login falls apart from the
		/// other FacebookPanel_ values.
		/// </summary>
		FacebookPanel_Login,
		Customize_BuyBoard,
		Customize_BuyBagColors,

		MainMenu_Account,
		MainMenu_Settings,

		Settings_SoundFx,
		Settings_Shadows,
		Settings_FaceBook,
		Settings_GameServices,
		Settings_Back,

		Dialogue_Primary,
		Dialogue_Secondary,

		Scene_BackyardBBQ,

		FacebookPanel_Refresh,
		Scene_TailGate,
		Scene_Beach,
		Settings_EmailUs
    }
}
