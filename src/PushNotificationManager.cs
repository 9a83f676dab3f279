/*
 * Handles game challenges that are sent and received as push notifications. Awake takes the other
 * managers from ralriroCore and creates a GooglePushAccount, which receives this manager's Update,
 * pause and destroy calls. Outgoing invites run the SendPushNote cloud script and then start a
 * Facebook game. Incoming invites are queued through PerformAction and either show an
 * accept/decline dialogue or, when the app is paused, are joined at once. Joining finds the
 * inviter's PlayFab id by matching the name in the message against Facebook friends and the
 * Facebook-to-PlayFab id pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using lanvarex.ui;
using PlayFab;
using PlayFab.ClientModels;

namespace lanvarex
{
	public class PushNotificationManager : ManagerBase
	{
		private const string SENDER_ID = "YOUR_GCM_SENDER_ID";

		public static Status Status;

		/// <summary>
		/// True until Awake, then follows OnApplicationPause. QueueNotification uses it to choose
		/// between joining directly and showing a dialogue.
		/// </summary>
		private bool appPaused = true;
		
		public RALRIROCore ralriroCore;

		private GameManager gameManager;

		private PlayFabManager playFabManager;
		
		private SocialManager socialManager;

		private lanvarex.ui.UIManager uiManager;
		
		private PushAccountBase pushAccount;
		
		/// <summary>
		/// Changed only by CheckToken. PlayFabManager reads it before asking for push registration.
		/// </summary>
		private static bool hasToken;		
		public static bool HasToken{ get{ return hasToken; } }
		
		public PushNotificationManager()
		{
			
		}
		
		void Awake()
		{
			// ralriroCore must be assigned before Awake runs, because every manager reference
			// comes from it.
			gameManager = ralriroCore.gameManager;
			playFabManager = ralriroCore.playFabManager;
			socialManager = ralriroCore.socialManager;
			uiManager = ralriroCore.uiManager;
			
			appPaused = false;
			
			pushAccount = new GooglePushAccount( SENDER_ID, this );
			
		}
				
		private void Initialize()
		{
			pushAccount.Initialize();
		}

		void Update()
		{
			pushAccount.Update();
		}

		void OnDestroy()
		{
			pushAccount.Destroy();
		}

		void OnApplicationPause( bool pauseStatus )
		{
			pushAccount.OnApplicationPause( pauseStatus );
			appPaused = pauseStatus;
		}

		private void Register()
		{
			Status = Status.Pending;
			pushAccount.Register();
		}
		
		private void CheckToken()
		{
			hasToken = pushAccount.CheckToken();
		}
		
		private void SendInvite( string friendId, FacebookFriend friend, GameType gameType, GameMode gameMode, SceneName sceneName  )
		{
			FacebookMeResult me = FaceBookAccount.Me;

			FacebookPlayer InvitingPlayer = new FacebookPlayer( PlayFabAccount.PlayFabId, me.Name );
			FacebookPlayer InvitedPlayer = new FacebookPlayer( friendId, friend.Name );

			// Starting the game is wrapped in this delegate so it runs after the cloud script
			// succeeds, or is handed to the UI health check after a failure.
			Action PlayFBOnline = delegate 
			{ 
				gameManager.PerformAction( GameState.StartFacebookGame, new StartFacebookGameParams() 
				{ 
					TypeOfGame = gameType, 
					ModeOfGame = gameMode, 
					InvitedPlayer = InvitedPlayer,
					InvitingPlayer = InvitingPlayer, 
					Scene = sceneName
				});
			};

			// The title has the form "Cornhole player {name} wants to challenge you", which
			// JoinFaceBookGame later splits on.
			string message = string.Format( "{0} wants to challenge you", me.Name );
			string title = string.Format( "Cornhole player {0} wants to challenge you", me.Name );

			ExecuteCloudScriptRequest pushRequest = new ExecuteCloudScriptRequest()
			{
				FunctionName = "SendPushNote",
				FunctionParameter = new
				{
					title = title,
					message = message,
					friendId = friendId
				}
			};

			PlayFabClientAPI.ExecuteCloudScript( pushRequest, ( ExecuteCloudScriptResult result ) =>
			{
				Debug.Log( "[RALRIRO] Successfully sent push notification " + result.Logs );
				PlayFBOnline();
			},
			( 
				PlayFabError error ) =>
			{
				Debug.Log( error.ErrorMessage );
				PushMessage( LocalizationText.GetText("SendNotificationError") , 3.0f );
				uiManager.PerformAction( ServiceState.HealthCheck, new ServiceStateParams() { GameType = GameType.Online, Action = PlayFBOnline } );
			} );
		}

		/// <summary>
		/// Polls the PlayFab login in one-second steps. Because retries counts up from 0 past 11,
		/// it stops after 13 waits and carries on even if still logged out.
		/// </summary>
		private IEnumerator JoinFaceBookGame( string message )
		{
			int retries = 0;
			
			while( !PlayFabAccount.IsLoggedIn )
			{
				yield return new WaitForSeconds( 1.0f );
				
				if( retries > 11 )
				{
					retries = 0;
					break;
				}
				retries++;
			}

			string[] stringSeperators = new string[] {"Cornhole player ", " wants to challenge you"};
			// Splitting "Cornhole player Ace wants to challenge you" on both separators gives "",
			// "Ace", "", so element 1 is the name. The message must follow the title format built
			// in SendInvite for this to hold.
			string invitingPlayerName = message.Split( stringSeperators, StringSplitOptions.None )[1];
			Debug.Log( "[ralriro] GatherPlayerIds InvitingPlayerName: " + invitingPlayerName );

			// Stays empty when no friend name matches. If several pairs match, the last one wins.
			string invitingPlayerId = string.Empty;

			foreach( FacebookFriend eachFacebookFriend in FaceBookAccount.FaceBookFriends )
			{
				if( eachFacebookFriend.Name.Equals( invitingPlayerName ) )
				{
					Debug.Log( "[ralriro] found friend match : " + eachFacebookFriend.Name );

					foreach( FacebookPlayFabIdPair eachPair in PlayFabAccount.FaceBookPlayFabIds )
					{
						if( eachPair.FacebookId.Equals( eachFacebookFriend.Id ) )
						{
							invitingPlayerId = eachPair.PlayFabId;
							Debug.Log( "[ralriro] inviting player id: " + invitingPlayerId );
						}
					}
				}
			}
			
			string invitedPlayerId = PlayFabAccount.PlayFabId;
			string invitedPlayerName = FaceBookAccount.Me.Name;
			
			FacebookPlayer invitingPlayer = new FacebookPlayer( invitingPlayerId, invitingPlayerName );
			FacebookPlayer invitedPlayer = new FacebookPlayer( invitedPlayerId, invitedPlayerName );
			
			// Unlike SendInvite, this sets no mode or scene and fixes the type to OnlineFacebook.
			gameManager.SetGameState( GameState.StartFacebookGame, new StartFacebookGameParams()
			{
				TypeOfGame = GameType.OnlineFacebook,
				InvitingPlayer = invitingPlayer,
				InvitedPlayer = invitedPlayer
			}
			);
		}

		/// <summary>
		/// Ends any current game as a forfeit before joining the inviter's game from the message.
		/// </summary>
		public void ForfeitGame( string message  )
		{
			Debug.Log( "[ralriro] join game - message: " + message );
			
			if( gameManager.CurrentGame != null )
			{
				gameManager.SetGameState( GameState.Forfeit );
			}
			
			StartCoroutine( JoinFaceBookGame( message ) ) ;
		}

		public void Stay( )
		{

		}

		private void TriggerNotification( string message )
		{	

			uiManager.DialogueRequest( new DialogueRequest()
			{
				Type = DialogueType.Small,
				
				Title = "Challenge Request",
				Summary = message,
				
				PrimaryLabel = "Decline", 
				PrimaryAction = PushAction.Stay,
				
				SecondaryLabel = "Accept",
				SecondaryAction = PushAction.Accept,
				SecondaryParams = new PushParams()
				{
					Message = message
				}
			});
		}

		public void PushMessage( string message, float timeout = 3.0f )
		{
			uiManager.UpdateUIValue<lanvarex.ui.MessageValue>( new lanvarex.ui.UIValue<lanvarex.ui.MessageValue>() { Type = lanvarex.ui.UIValueType.ConnectionAlert,		
				Value = new lanvarex.ui.MessageValue() 
				{ 
					Message = message, 
					Seconds = timeout 
				}
			});
		}

		private string GeneratePushJSON( string invitingPlayerId, string invitingPlayerName, string invitedPlayerId, string invitedPlayerName, string title, string message )
		{
			// Doubled braces are literal braces for string.Format. The six values fill Title,
			// Message and the CustomData player fields.
			string jsonString = "{{\"Title\": \"{0}\",\"Message\": \"{1}\",\"CustomData\": {{\"invitingPlayerId\": \"{2}\",\"invitingPlayerName\": \"{3}\",\"invitedPlayerId\": \"{4}\",\"invitedPlayerName\": \"{5}\"}}}}";
			
			Debug.Log( "[ralriro] push note json : " + string.Format( jsonString, title, message, invitingPlayerId, invitingPlayerName, invitedPlayerId, invitedPlayerName) );
			
			string pushNoteJson = string.Format( jsonString, title, message, invitingPlayerId, invitingPlayerName, invitedPlayerId, invitedPlayerName );
			
			return pushNoteJson;
		}

		/// <summary>
		/// Passes null parameters, so it suits only actions that read none: Stay, Init, Register
		/// and CheckToken.
		/// </summary>
		public void PerformAction( object action )
		{
			PerformAction( action, null );
		}


		
		/// <summary>
		/// action must be a PushAction and actionParams must be a PushParams or null, otherwise the
		/// casts throw.
		/// </summary>
		public override void PerformAction( object action, ActionParamsBase actionParams )
		{
			base.PerformAction( action, actionParams );

			PerformAction( (PushAction)action, (PushParams)actionParams );
		}
		
		private void PerformAction( PushAction action, PushParams actionParams )
		{
			switch( action )			
			{
				case PushAction.Accept:
				Debug.Log("[ralriro] PushAction.Accept");
					ForfeitGame( actionParams.Message );
					break;

				case PushAction.Stay:
					Stay();
					break;
					
				// The invited friend's PlayFab id comes from the id pair in the Facebook friend
				// value.
				case PushAction.SendInvite:
					SendInvite( actionParams.FacebookFriendValue.IdPair.PlayFabId, actionParams.FacebookFriendValue.Friend, actionParams.TypeOfGame, actionParams.ModeOfGame, actionParams.Scene );
					break;
					
				// While paused, the invite is joined without asking. In the foreground the
				// Accept/Decline dialogue is shown, and Accept leads back through ForfeitGame.
				case PushAction.QueueNotification:
					if( appPaused  )
					{
						StartCoroutine( JoinFaceBookGame( actionParams.Message ) );
					}
					else
					{
						TriggerNotification( actionParams.Message );
					}
					break;
					
				case PushAction.Message:
					PushMessage( actionParams.Message ); 
					break;
					
				case PushAction.Init:
					Initialize();
					break;
					
				case PushAction.Register:
					Register();
					break;
					
				case PushAction.CheckToken:
					CheckToken();
					break;
			}
		}
		
		public override Type GetActionType()
		{
			return typeof( PushAction );
		}
	}
}
