/*
 * Carries the data of one incoming multiplayer network event. Which fields are filled depends on
 * EventType, and the manager's handler reads only the fields its case needs.
 */
namespace lanvarex
{
    /// Event args describing a multiplayer event.
    public class MultiPlayerEventArgs : System.EventArgs {
        public MultiPlayerEvent EventType { get; set; }
        public bool IsHoleIn { get; set; }
        public bool IsOnBoard { get; set; }
        public bool IsLive { get; set; }
        public float DistanceToTarget { get; set; }
        public PlayerNumber PlayerNumber { get; set; }
        public int BagIndex { get; set; }
        public int Index { get; set; }
        public bool IsLastTurn { get; set; }
        public bool WindIsLeft { get; set; }
        public string WindSpeed { get; set; }
    }
}
