// Stand-in for CodeStage Anti-Cheat's ObscuredPrefs: the values are kept plainly in PlayerPrefs under the same keys.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    }
}
