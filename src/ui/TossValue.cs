/*
 * Label text and sprite name that GamePanel shows for the current toss.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class TossValue
    {
        public TossValue()
        {
        }

        public string Label { get; set; }
        public string Sprite { get; set; }
    }
}
