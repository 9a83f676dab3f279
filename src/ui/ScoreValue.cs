/*
 * Score for one round slot; GamePanel folds Index 4 to 7 into the second player's slots.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class ScoreValue
    {
        public ScoreValue()
        {
        }

        public int Player { get; set; }
        public int Index { get; set; }
        public int Score { get; set; }

    }

}
