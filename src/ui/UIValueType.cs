/*
 * Names the kinds of UI data, with comments grouping them into game, social panel and generic
 * entries, numbered from zero.
 */
namespace lanvarex.ui
{
	public enum UIValueType {
		//game related
		GameType,
		PlayerScores,
		WindForce,
		Inning,
		InGameMessage,
		FadeMessage,
		SetMessage,
		Timer,
		InputDialog,

		//Facebook panel
		FacebookPanelMessage,
		FacebookFriends,
		FacebookLikes,

		//Ui Generic Stuff
		AccountButtonLabel,
		AccountNameLabel,
		CustomizeValue,
		ChangeAdsRelatedElementsVisibility,
		ResetRoundScore,
		TossType,
		PushInvite,
		SetRoundItemScore,
		SetScoreLabel,
		MultiplierScoreLabel,
		UIBagColor,
		UIBagAlpha,
		PlayFabLogin,
		ConnectionAlert,
		MultiPlayerAlert,
		PlayFabSetUser,
		EndGame,
		SetPlayers,
		FaceBookStatus,
		UpdateCustomizePurchases,
		GetVersion,
		SoundState,
		ShadowState,
		EndGameMetrics,
		Emote,
		RemoteWind,
		LoadingMessage
	}
}
