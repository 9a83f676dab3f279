/*
 * Event data naming which social event the Facebook account raised.
 */
using System;
namespace lanvarex
{
    public class SocialEventArgs : EventArgs
    {
        public SocialEventArgs() { }
        public SocialEvent EventType { get; set; }
    }
}
