/*
 * Holds end-of-game metrics as ready-made strings, which EndGamePanel copies straight into its
 * labels.
 */
namespace lanvarex.ui
{
    public class EndGameMetricsValues
    {
        public string Score { get; set; }
        public string Innings { get; set; }
        public string InTheHole { get; set; }
        public string OnTheBoard { get; set; }
        public string HoleIns { get; set; }
        public string Winning { get; set; }
    }
}
