/*
 * Carries an alert's text, display seconds, alpha and menu. AlertPanel reads only Message and
 * Seconds.
 */
namespace lanvarex.ui
{
    public class MessageValue
    {
        public string Message { get; set; }
        public float Alpha { get; set; }
        public float Seconds { get; set; }
        public MenuId Menu { get; set; }
    }
}
