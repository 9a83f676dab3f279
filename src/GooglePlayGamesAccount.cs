/*
 * Backs the account contract with Prime31's Play Game Services plugin. The constructor stores the
 * account manager and calls OnEnable, which subscribes handlers to the static GPGManager events.
 * Login starts authentication. On success, the handler loads the avatar on Android, requests all
 * events and writes the player's name into the account UI. The loaded event list then sets
 * singleGamesWon. Every score, achievement, event and UI call returns silently when the player is
 * not signed in. Logout is the only exception and calls signOut unconditionally.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

namespace lanvarex
{
	public class GooglePlayGamesAccount : AccountBase
	{
		public GooglePlayGamesAccount( AccountManager accountManager )
		{
			Debug.Log( "[ralriro]Account Auth" );
			this.accountManager = accountManager;
			// OnEnable is an ordinary private method here, not an engine callback. Each new
			// instance adds its own set of handlers to the static GPGManager events.
			OnEnable();
		}

		public override void Login()
		{
			Debug.Log( "[ralriro]Account Auth" );
			PlayGameServices.enableDebugLog( true );
			PlayGameServices.authenticate();
		}

		public override void UnlockAchievement( string achievementId )
		{
			// The same signed-in guard appears in every method below except Logout, so calls made
			// before authentication are dropped rather than queued.
			if( !PlayGameServices.isSignedIn() )
				return;
			
			PlayGameServices.unlockAchievement( achievementId, true );
		}

		public override void SubmitScore( string leaderboardId, long score )
		{
			if( !PlayGameServices.isSignedIn() )
				return;

			PlayGameServices.submitScore( leaderboardId, score, string.Empty );
		}

		public override void IncrementEvent( string eventId )
		{
			if( !PlayGameServices.isSignedIn() )
				return;
			
			// Each call raises the event's count by exactly 1.
			PlayGameServices.incrementEvent( eventId, 1 );
		}

		public override void ShowLeaderboards()
		{
			if( !PlayGameServices.isSignedIn() )
				return;

			PlayGameServices.showLeaderboards();
		}

		public override void ShowAchievements()
		{
			if( !PlayGameServices.isSignedIn() )
				return;

			PlayGameServices.showAchievements();
		}

		public override void ShowQuests()
		{
			if( !PlayGameServices.isSignedIn() )
				return;
			
			PlayGameServices.showQuestList();
		}
		
		public override void Logout()
		{
			PlayGameServices.signOut();
		}

		private void OnEnable()
		{
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			GPGManager.authenticationFailedEvent += ( error ) =>
			{
			};
			GPGManager.licenseCheckFailedEvent += () =>
			{
			};
			GPGManager.profileImageLoadedAtPathEvent += ( obj ) =>
			{
			};
			GPGManager.finishedSharingEvent += ( errorOrNull ) =>
			{
			};
			
			GPGManager.loadPlayerCompletedEvent += loadPlayerCompletedEvent;
			GPGManager.allEventsLoadedEvent += allEventsLoadedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
		}

		private void authenticationSucceededEvent( string param )
		{
			GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
			Utils.logObject( playerInfo );
			
			// The profile image is only requested on Android, and only when the player has an
			// avatar URI.
			if( Application.platform == RuntimePlatform.Android && playerInfo.avatarUri != null )
			{
				PlayGameServices.loadProfileImageForUri( playerInfo.avatarUri );	
			}	
			// The event list that comes back is handled by allEventsLoadedEvent, which fills
			// singleGamesWon.
			PlayGameServices.loadAllEvents();

			accountManager.SetAccountButtonText( playerInfo.name );
			accountManager.SetAccountNameLabel( playerInfo.name );

		}
		
		private void loadPlayerCompletedEvent( GPGPlayerInfo playerInfo, string error )
		{
			if( playerInfo != null )
				Utils.logObject( playerInfo );
			else
				Debug.Log( error );
		}	
		
		private void userSignedOutEvent()
		{
			// After sign-out, the account button and name label go back to localized sign-in
			// texts.
			accountManager.SetAccountButtonText( LocalizationText.GetText( "SignIn" ) );
			accountManager.SetAccountNameLabel( LocalizationText.GetText( "NotLoggedIn" ) );
		}
		
		private void allEventsLoadedEvent( List<GPGEvent> events )
		{
			for( int i = 0; i < events.Count; ++i )
			{
				if( events[i].eventId == AccountBase.GamesWonSinglePlayerEventID )
				{
					// The long count is narrowed to int. For example, 12 wins stays 12, but counts
					// above int.MaxValue keep only their low 32 bits.
					singleGamesWon = ( int )events[i].count;
				}
			}
		}
		
		private void loadScoresSucceededEvent( List<GPGScore> scores )
		{
			Utils.logObject( scores );
		}
	}
}
