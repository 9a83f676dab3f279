/*
 * Inning number that GamePanel shows as two digits, such as 03.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class InningValue
    {
        public InningValue()
        {
        }

        public int Inning { get; set; }
    }

}
