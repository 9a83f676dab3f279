/*
 * Holds one settable end-game text value and nothing else.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class EndGameValue
    {
        public EndGameValue()
        {
        }

        public string EndGame { get; set; }

    }

}
