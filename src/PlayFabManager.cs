/*
 * Connects the PlayFab account object to the rest of the game. Awake sets the PlayFab title id and
 * creates a PlayFabAccount, and every event from that account arrives in OnPlayFabEvent.
 * Initialize hands over the UI, Photon, service-init, push and social managers that the handlers
 * and actions call into. Requests come in through PerformAction, which dispatches to small
 * wrappers that mostly forward to the account object. Results come back as events and become UI
 * alerts, social actions, push registration or a link-account dialogue.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using ExitGames.Client.Photon;

namespace lanvarex
{
	public class PlayFabManager : ManagerBase
	{
		private const string TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";

		private PlayFabAccount playfabAccount;
		
		private lanvarex.ui.UIManager uiManager;
		
		private PhotonManager photonManager;
		
		private ServiceInitManager serviceInitManager;
		
		private PushNotificationManager pushNotificationManager;
		
		private SocialManager socialManager;
		
		/// <summary>
		/// Static, and set to Pending by UserInventory before stats and inventory are requested.
		/// </summary>
		public static Status InventoryStatus;

		public PlayFabManager ()
		{

		}
		
		void Awake()
		{			
			// This runs before the account object is created, so calls made through it use this
			// title.
			PlayFabSettings.TitleId = TITLE_ID;

			playfabAccount = new PlayFabAccount();
			// The account reports results only through this event, so without the subscription
			// none of the login, name or Facebook outcomes would reach the UI.
			playfabAccount.OnPlayFabEvent += OnPlayFabEvent;
		}
		
		void Start ()
		{
			
		}
		
		/// <summary>
		/// Stores references only. Run it before any action or event that reaches uiManager,
		/// serviceInitManager or socialManager, otherwise those calls use null fields.
		/// </summary>
		public void Initialize( lanvarex.ui.UIManager uimanager, PhotonManager photonmanager, ServiceInitManager serviceinitmanager, PushNotificationManager pushnotificationmanager, SocialManager socialmanager )
		{
			uiManager = uimanager;
			photonManager = photonmanager;
			serviceInitManager = serviceinitmanager;
			pushNotificationManager = pushnotificationmanager;
			socialManager = socialmanager;
		}

		private void GuestLogin()
		{
			serviceInitManager.Login( null );
		}
		
		private void Login()
		{
			playfabAccount.Login();
		}
		
		private void Logout()
		{
			playfabAccount.Logout();
		}

		private void UserInventory( System.Action action )
		{
			// Status is set to Pending before either request starts. The callback goes only to the
			// inventory request.
			InventoryStatus = Status.Pending;
			playfabAccount.GetPlayerStats();
			playfabAccount.GetUserInventory( action );
		}

		private void FacebookPFLogin()
		{
			// Ends the current PlayFab session, records Facebook as the login preference in
			// PlayerPrefs, then asks the UI to run its Login service state with no follow-up
			// action.
			playfabAccount.Logout();
			PlayerPrefs.SetString( "LoginPref", "Facebook" );
			uiManager.PerformAction( ServiceState.Login, new ServiceStateParams() { Action = null } );

		}

		private void FacebookLogout()
		{
			playfabAccount.Logout ();
			uiManager.PerformAction( ServiceState.Login, new ServiceStateParams() { Action = null } );
		}

		public void PlayFabMessage( string message, float timeout = 3.0f )
		{
			uiManager.UpdateUIValue<lanvarex.ui.MessageValue>( new lanvarex.ui.UIValue<lanvarex.ui.MessageValue>() { Type = lanvarex.ui.UIValueType.ConnectionAlert,		
				Value = new lanvarex.ui.MessageValue() 
				{ 
					Message = message, 
					Seconds = timeout 
				}
			});
		}

		private void LinkFaceBook()
		{
			playfabAccount.LinkFacebookAccount();
		}

		private void GetFriendsList()
		{
			playfabAccount.GetFriendsList();
		}

		private void SetUserName( string userName )
		{
			playfabAccount.SetUserName( userName );
		}

		private void ClientGetTitleData()
		{
			var request = new GetTitleDataRequest();
			// Each returned key/value pair is logged and written to PlayerPrefs under the same
			// key, replacing any stored value. An empty result changes nothing, and on error only
			// the message is logged.
			PlayFabClientAPI.GetTitleData( request, result =>
			{
				Debug.Log( "[ralriro] Got the following titleData:" );
				foreach( var eachValue in result.Data )
				{
					Debug.Log( "[ralriro] " + eachValue.Key + ": " + eachValue.Value );
					PlayerPrefs.SetString( eachValue.Key, eachValue.Value );
				}
			},
			error =>
			{
				Debug.Log( "Got error getting titleData:" );
				Debug.Log( error.ErrorMessage );
			}
			);
		}
		
		private void OnPlayFabEvent( object sender, PlayFabEventArgs e )
		{

			Debug.Log( string.Format( "[RALRIRO] - PlayFabEventArgs - Social Manager : {0}, {1}", GetType(), e.EventType ) );

			// Each event gets at most one reaction. MergeReady, MergeComplete and PushInvite are
			// accepted but do nothing.
			switch( e.EventType )
			{
				case PlayFabEvent.NameTaken:
				case PlayFabEvent.ProfaneName:
					PlayFabMessage( "Name not available, please choose another.", 3.0f );
					break;
					
				case PlayFabEvent.FacebookLoginError:
					PlayFabMessage( LocalizationText.GetText( "PlayFabFacebookError" ), 3.0f );
					break;
					
				case PlayFabEvent.MergeReady:
					break;
					
				case PlayFabEvent.MergeComplete:
					break;
					
				case PlayFabEvent.FacebookLoginSuccessful:
					socialManager.PerformAction( SocialAction.LoginSuccess );
					// Push registration is requested only when the account is logged in and
					// PushNotificationManager.CheckToken has already found a token.
					if( PlayFabAccount.IsLoggedIn && PushNotificationManager.HasToken )
					{
						uiManager.PerformAction( PushAction.Register );
					}
					break;
					
				case PlayFabEvent.LoginSuccessful:
					PlayFabMessage( LocalizationText.GetText( "PlayFabLoginSuccess" ), 3.0f );
					break;
					
				case PlayFabEvent.FacebookFriendsListError:
					PlayFabMessage( LocalizationText.GetText( "PlayFabFacebookFriendError" ), 3.0f );
					break;
					
				case PlayFabEvent.FacebookFriendsListSuccessful:
					
					lanvarex.ui.SocialValue socialValue = new lanvarex.ui.SocialValue()
					{
						SocialManager = socialManager,
						PushNotificationManager = pushNotificationManager
					};
					
					uiManager.UpdateUIValue<lanvarex.ui.SocialValue>( new lanvarex.ui.UIValue<lanvarex.ui.SocialValue>() { Type = lanvarex.ui.UIValueType.FacebookFriends,		
						Value = socialValue
					});
					break;
					
				case PlayFabEvent.FacebookLogout:
					socialManager.PerformAction( SocialAction.Logout );
					break;
					
				case PlayFabEvent.ValidateLogin:
					
					// GetInt returns 0 when the key is missing. A count of exactly 1 goes straight
					// to FacebookPFLogin. Any other count shows a dialogue: Cancel sends
					// SocialAction.Logout, and the link button sends
					// PlayFabAction.FacebookPFLogin, which ends in the same FacebookPFLogin call.
					int count = PlayerPrefs.GetInt( "LoginCount" );
					
					if( count == 1 )
					{
						FacebookPFLogin();
					}
					else
					{
						uiManager.DialogueRequest( new lanvarex.ui.DialogueRequest()
						{
							Type = lanvarex.ui.DialogueType.Full,
							
							Title = "Link Account",
							Summary = "Selecting the link button will link this device to your existing Facebook account and load it's progress. If you've started a guest account on this device its progress will be lost.",
							
							PrimaryLabel = "Cancel", 
							PrimaryAction = SocialAction.Logout,
							
							SecondaryLabel = "Link to Facebook",
							SecondaryAction = PlayFabAction.FacebookPFLogin
						});
					}
					break;
					
				case PlayFabEvent.PushInvite:
					break;
			}
		}
		
		
		/// <summary>
		/// After the base handling, action must be a PlayFabAction and actionParams must be a
		/// PlayFabParams or null, otherwise the casts throw.
		/// </summary>
		public override void PerformAction( object action, ActionParamsBase actionParams )
		{
			base.PerformAction( action, actionParams );

			PerformAction( (PlayFabAction)action, (PlayFabParams)actionParams );
		}
		
		/// <summary>
		/// UserName and UserInventory read actionParams, so they need a non-null PlayFabParams.
		/// FacebookAck does nothing, and unlisted actions are ignored.
		/// </summary>
		private void PerformAction( PlayFabAction action, PlayFabParams actionParams )
		{
			switch( action )			
			{
				case PlayFabAction.Login:
					Login();
					break;
					
				case PlayFabAction.UserName:
					SetUserName( actionParams.UserName );
					break;
					
				case PlayFabAction.GetFriendsList:
					GetFriendsList();
					break;
					
				case PlayFabAction.LinkFaceBook:
					LinkFaceBook();
					break;
					
				case PlayFabAction.FacebookPFLogin:
					FacebookPFLogin();
					break;

				case PlayFabAction.UserInventory:
					UserInventory( actionParams.Action );
					break;

				case PlayFabAction.GuestLogin:
					GuestLogin();
					break;
					
				case PlayFabAction.FacebookAck:
					break;
					
				case PlayFabAction.FacebookLogout:
					FacebookLogout();
					break;

				case PlayFabAction.GetTitleData:
					ClientGetTitleData();
					break;
			}
		}
		
		
		
		public override System.Type GetActionType()
		{
			return typeof( PlayFabAction );
		}
	}
}
