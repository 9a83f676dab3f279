/*
 * Carries the game type and callback for a health check or login.
 */
using System;
namespace lanvarex
{
    public class ServiceStateParams : GameStateParams
    {
        public ServiceStateParams() { }
        public GameType GameType { get; set; }
        public Action Action { get; set; }
    }
}
