/*
 * Player, slot index, and a color or alpha that GamePanel applies to a round-slot sprite.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class UIBagColorValue
    {
        public UIBagColorValue()
        {
        }

        public int Player { get; set; }
        public int Index { get; set; }
        public Color Color { get; set; }
        public float Alpha { get; set; }
    }
}
