/*
 * Two display names that GamePanel writes into its player name labels.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class PlayersValue
    {
        public PlayersValue()
        {
        }

        public string Player1 { get; set; }
        public string Player2 { get; set; }
    }

}
