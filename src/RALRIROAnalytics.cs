/*
 * Turns a game event plus a game type into one named custom event sent through Unity Analytics.
 * Online and OnlineFacebook share one table of nine events, while TimeAttack, SinglePlayer and
 * PassAndPlay each map only StartGame, GameOver and Rematch. Any other pair, such as a Tutorial
 * game or PhotonError during TimeAttack, sends nothing.
 */
using UnityEngine.Analytics;

namespace lanvarex
{
	public class RALRIROAnalytics
	{
        /// <summary>
        /// gameType defaults to Online, so a call that passes only the event is logged under the
        /// online names; no parameters are attached to any event.
        /// </summary>
        public static void Event(RCSAEvent state, GameType gameType = GameType.Online)
        {
            switch(gameType)
            {
                case GameType.Online :
                case GameType.OnlineFacebook :
                    // Both online types send the same names, so their events cannot be told apart
                    // in the analytics data.
                    switch(state)
                    {
                        case RCSAEvent.StartGame :
							Analytics.CustomEvent("onlineGame");
							break;
                        case RCSAEvent.PlayFabError :
							Analytics.CustomEvent("PlayFabError");
							break;
                        case RCSAEvent.FaceBookFriends :
							Analytics.CustomEvent("Online_showFacebookFriends");
							break;
                        case RCSAEvent.UserNameDialogue :
							Analytics.CustomEvent("Online_showUserNameDialog");
							break;
                        case RCSAEvent.PhotonError :
							Analytics.CustomEvent("Online_PhotonError");
							break;
                        case RCSAEvent.FailedInviteJoin :
							Analytics.CustomEvent("Online_FailedToJoinInvitationRoom");
							break;
                        case RCSAEvent.RematchRequested :
							Analytics.CustomEvent("Online_RematchRequested");
							break;
                        case RCSAEvent.Rematch :
							Analytics.CustomEvent("Online_RematchAccepted");
							break;
                        case RCSAEvent.GameOver :
							Analytics.CustomEvent("onlineGame_CompletedWithWinner");
							break;
                    }
                    break;
                // Each local mode reports start, completion and replay, and a Rematch event here
                // is sent as a replay.
                case GameType.TimeAttack :
                    switch(state)
                    {
                        case RCSAEvent.StartGame :
							Analytics.CustomEvent("Local_TimeAttack_Started");
							break;
                        case RCSAEvent.GameOver :
							Analytics.CustomEvent("Local_TimeAttack_Complete");
							break;
                        case RCSAEvent.Rematch :
							Analytics.CustomEvent("Local_TimeAttack_Replay");
							break;
					}
                    break;
                case GameType.SinglePlayer :
                    switch(state)
                    {
                        case RCSAEvent.StartGame :
							Analytics.CustomEvent("Local_TraditionalGame_Started");
							break;
                        case RCSAEvent.GameOver :
							Analytics.CustomEvent("Local_TraditionalGame_Complete");
							break;
                        case RCSAEvent.Rematch :
							Analytics.CustomEvent("Local_TraditionalGame_Replay");
							break;
					}
                    break;
                case GameType.PassAndPlay :
                    switch(state)
                    {
                        case RCSAEvent.StartGame :
							Analytics.CustomEvent("Local_PassAndPlay_Started");
							break;
                        case RCSAEvent.GameOver :
							Analytics.CustomEvent("Local_PassAndPlay_Complete");
							break;
                        case RCSAEvent.Rematch :
							Analytics.CustomEvent("Local_PassAndPlay_Replay");
							break;
					}
                    break;
            }
        }
	}
}
