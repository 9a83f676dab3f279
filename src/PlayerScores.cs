/*
 * Holds one player's per-bag results for the current inning, plus running totals and streak stats.
 * Scores has one slot per bag. ScoreManager fills the slots, TallyScores turns them into
 * TotalScore, and Reset clears them for the next inning.
 */
using UnityEngine;
using ExitGames.Client.Photon;

namespace lanvarex
{
	public class PlayerScores
	{
		public PlayerScores( int numBags )
		{
			Scores = new PlayerScore[ numBags ];
		}
		
		public PlayerScores( PlayerNumber player, int numBags )
		{
			this.Player = player;
			Scores = new PlayerScore[ numBags ];
		}
		
		public PlayerNumber Player { get; set; }
		
		public PlayerScore[] Scores { get; set; }
		
		public int TotalScore { get; set; }
		
		public int TempScore { get; set; }
		
		public int DisplayScore { get; set; }
		
		public int Multiplier { get; set; }
		
		public int TotalHoleInCount { get; set; }
		
		public int TotalOnBoardCount { get; set; }
		
		public int MaxConsecutiveHoleIns { get; set; }
		
		public int ConsecutiveHoleIns { get; set; }
		
		public bool QualifiesForComeback { get; set; }
		
		public void Reset()
		{
			this.Reset( true );
		}
		
		/// <summary>
		/// Slots become null, and TallyScores skips null slots. TotalScore is kept only when
		/// resetTotalScore is false.
		/// </summary>
		public void Reset( bool resetTotalScore )
		{
			for( int i = 0; i < Scores.Length; i++ )
			{
				Scores[ i ] = null;
			}
			
			if( resetTotalScore )
			{
				TotalScore = 0;
			}
		}
		
		/// <summary>
		/// A hole-in is worth 3 and an on-board bag 1, each multiplied by that bag's Multiplier. If
		/// both flags are set, the hole-in counts. Example: a live hole-in with Multiplier 2 adds
		/// 6.
		/// </summary>
		public void TallyScores( bool trackstats = true )
		{
			foreach( PlayerScore score in Scores )
			{
				if( score == null || score.IsLive == false )
					continue;
				
				if( score.IsHoleIn )
				{
					if( trackstats ) TotalHoleInCount += 1;
					
					TotalScore += 3 * score.Multiplier;
					
					Debug.Log( "[ralriro] TALLY SCORE player: " + Player + " score: +3" );
				}
				else if( score.IsOnBoard )
				{
					if( trackstats ) TotalOnBoardCount += 1;
					
					TotalScore += 1 * score.Multiplier;

					Debug.Log( "[ralriro] TALLY SCORE player: " + Player + " score: +1" );
				}
			}
		}
		
	}
}
