using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Small helpers shared by the game's scripts.
    /// </summary>
    public static class RALRIROUtils
    {
        /// <summary>
        /// Logs with the "[ralriro]" prefix, tinted for the editor console.
        /// </summary>
        public static void Log(string message, RALRIROColor color)
        {
            Debug.Log("<color=" + color + ">[ralriro] " + message + "</color>");
        }
    }
}
