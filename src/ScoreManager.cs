/*
 * Keeps the score state of a match as one PlayerScores per player, indexed by PlayerNumber.
 * AddScore records bags and tracks hole-in streaks and achievements. EndOfInning tallies every
 * player, and TwoPlayerZeroSum cancels the two totals into DisplayScore. The static pair converts
 * only the bag array to and from bytes. Initialize must run first.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using System;

using lanvarex.ui;

namespace lanvarex
{
	public class ScoreManager
	{
		private PlayerScores[] playerScores;
		
		public ScoreManager()
		{
			
		}
		
		public AccountManager AccountManager { get; set; }
		
		public int Inning { get; set; }
		
		/// <summary>
		/// Player i gets PlayerNumber i, and GetPlayerScores indexes by the enum value, so the
		/// values must match array indices starting at 0.
		/// </summary>
		public void Initialize( int numPlayers, int numBags )
		{
			playerScores = new PlayerScores[ numPlayers ];
			
			for( int i = 0; i < numPlayers; i++ )
			{
				playerScores[ i ] = new PlayerScores( (PlayerNumber)i, numBags );
				playerScores[ i ].DisplayScore = 0;
			}
		}

		/// <summary>
		/// A full reset also zeroes Inning and DisplayScore. Both paths clear every bag and
		/// TotalScore, because PlayerScores.Reset() resets the total too.
		/// </summary>
		public void Reset( bool fullreset = true )
		{
			if( fullreset )
			{
				Inning = 0;
				
				for( int i = 0; i < playerScores.Length; i++ )
				{
					playerScores[ i ].DisplayScore = 0;
					playerScores[ i ].Reset();
				}
			}
			else
			{
				for( int i = 0; i < playerScores.Length; i++ )
				{
					playerScores[ i ].Reset();
				}
			}
		}
		
		public void AddScore( GameStateScoreParams scoreParams, bool consecutive = true )
		{

			PlayerScores currentPlayerScore = playerScores[ (int)scoreParams.Player ];
			
			Debug.Log( "[ralriro] AddScore Player: " + scoreParams.Player + ", BagIndex: " + scoreParams.BagIndex + ", HOLEIN,ONBOARD,LIVE:" + scoreParams.Score.IsHoleIn + "," + scoreParams.Score.IsOnBoard + "," + scoreParams.Score.IsLive );

			// Overwrites whatever was already recorded for that bag index.
			currentPlayerScore.Scores[ scoreParams.BagIndex ] = scoreParams.Score;

			if( consecutive == true )
			{
				if( scoreParams.Score.IsHoleIn == true )
				{
					currentPlayerScore.ConsecutiveHoleIns += 1;

					if( currentPlayerScore.ConsecutiveHoleIns > currentPlayerScore.MaxConsecutiveHoleIns )
					{
						currentPlayerScore.MaxConsecutiveHoleIns = currentPlayerScore.ConsecutiveHoleIns;
					}
					
					// Both checks run on every hole-in from the third or fourth in a row, so the
					// achievement actions repeat while the streak lasts.
					if( currentPlayerScore.ConsecutiveHoleIns >= 3 )
					{
						AccountManager.PerformAction( AccountAction.HatTrickAchievement );
					}
					
					if( currentPlayerScore.ConsecutiveHoleIns >= 4 )
					{
						AccountManager.PerformAction( AccountAction.DialedInAchievement );
					}
				}
				else
				{
					// A throw that is not a hole-in ends the streak; a streak of 3 or more reports
					// its length before the counter drops to 0.
					if( currentPlayerScore.ConsecutiveHoleIns >= 3 )
					{
						AccountManager.PerformAction( AccountAction.ConsecutiveHoleIns, new AccountActionParams { NumberStat = currentPlayerScore.ConsecutiveHoleIns } );
					}
					
					currentPlayerScore.ConsecutiveHoleIns = 0;
				}
				
			}
		}

		public void EndOfInning()
		{
			Debug.Log( "ScoreManager.EndOfInning()" );

			for( int i = 0; i < playerScores.Length; i++ )
			{
				PlayerScores iterationPlayerScore = playerScores[ i ];
				
				iterationPlayerScore.TallyScores();
			}

			Inning += 1;
		}
		
		public bool TwoPlayerZeroSum( PlayerScores startingPlayer, PlayerScores otherPlayer )
		{
			Debug.Log( "[ralriro] startingPlayer.TotalScore: " + startingPlayer + ", " + startingPlayer.TotalScore + "::: otherPlayer.TotalScore: " + otherPlayer + ", " + otherPlayer.TotalScore );

			// Only the difference counts: with totals 5 and 2, the starting player's DisplayScore
			// gains 3. It returns true only when otherPlayer leads, and a tie adds nothing and
			// returns false. Every path clears bags and totals.
			if( startingPlayer.TotalScore > otherPlayer.TotalScore )
			{
				startingPlayer.DisplayScore += startingPlayer.TotalScore - otherPlayer.TotalScore;

				Reset( false );

				return false;
			}
			else if ( otherPlayer.TotalScore > startingPlayer.TotalScore )
			{
				otherPlayer.DisplayScore += otherPlayer.TotalScore - startingPlayer.TotalScore;

				Reset( false );

				return true;
			}
			else
			{
				Reset( false );

				return false;
			}
		}
		
		public void SetMultiplier( GameStateScoreParams scoreParams, PlayerNumber currentPlayer )
		{
			int currentMultiplier = GetPlayerScores( currentPlayer ).ConsecutiveHoleIns;
			
			// The hole-in streak becomes the multiplier: 3 in a row gives 3, none gives 1, and
			// above 10 the score keeps its existing Multiplier.
			if( currentMultiplier <= 10 && currentMultiplier > 0 )
			{
				scoreParams.Score.Multiplier = currentMultiplier;
			}
			else if( currentMultiplier == 0 )
			{
				scoreParams.Score.Multiplier = 1;
			}
			
			GetPlayerScores( currentPlayer ).Multiplier = scoreParams.Score.Multiplier;
		}
		
		public PlayerScores GetPlayerScores( PlayerNumber playerNumber )
		{
			return playerScores[ (int)playerNumber ];
		}
		
		public static byte[] SerializePlayerScores( object customobject )
		{
			PlayerScores playerScores = (PlayerScores)customobject;
			
			byte[] scoreBytes = Protocol.Serialize( playerScores.Scores );
			
			// Layout: a four-byte length of the serialized bag array, then those bytes. Player and
			// the totals are not written.
			byte[] valueBytes = new byte[scoreBytes.Length + 8];
			
			int offset = 0;
			
			Protocol.Serialize( scoreBytes.Length, valueBytes, ref offset );
			
			Array.Copy( scoreBytes, 0, valueBytes, offset, scoreBytes.Length );
			
			offset += scoreBytes.Length;
			
			return valueBytes;
		}
		
		public static object DeserializePlayerScores( byte[] objectBytes )
		{
			// Always starts from a two-slot PlayerScores and returns it unchanged when the buffer
			// is null, is shorter than the length header, or states a length that runs past the
			// data.
			PlayerScores customobject = new PlayerScores( 2 );
			
			int offset = 0;
			
			if( objectBytes == null || objectBytes.Length < 4 )
			{
				return customobject;
			}
			
			int scoreLength;
			Protocol.Deserialize( out scoreLength, objectBytes, ref offset );
			
			if( scoreLength < 0 || scoreLength > objectBytes.Length - offset )
			{
				return customobject;
			}
			
			byte[] scoreBytes = new byte[scoreLength];
			
			Array.Copy( objectBytes, offset, scoreBytes, 0, scoreLength );
			
			offset += scoreBytes.Length;
			
			customobject.Scores = (PlayerScore[])Protocol.Deserialize( scoreBytes );
			
			return customobject;
		}
	}
}
