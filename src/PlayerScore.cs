/*
 * Result of one thrown bag, which PlayerScores.TallyScores turns into points.
 */
namespace lanvarex
{
	public class PlayerScore
	{
		public PlayerScore()
		{
			
		}
		
		public bool IsHoleIn { get; set; }
		
		public bool IsOnBoard { get; set; }
		
		public bool IsLive { get; set; }
		
		public int Multiplier { get; set; }
	}
}
