/*
 * Carries saved bag slider values and a board name. CustomizePanel treats the BoardName "UPDATE"
 * as a refresh request.
 */
namespace lanvarex.ui
{
    public class CustomizeValue
    {
        public float Player1Color { get; set; }
        public float Player1Shade { get; set; }
        public float Player2Color { get; set; }
        public float Player2Shade { get; set; }
        public string BoardName { get; set; }
    }
}
